/*
 * Maps service types to ServiceTypes by Id. Each type parents its limits through ServiceTypeId and
 * requires one payroll code.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ServiceTypeMap : EntityTypeConfiguration<ServiceTypeEntity>
    {
        public ServiceTypeMap()
        {
            HasKey(p => p.Id);
            ToTable("ServiceTypes");

            HasMany(p => p.Limits)
                .WithRequired(p => p.ServiceType)
                .HasForeignKey(p => p.ServiceTypeId);

            // Many service types may share a payroll code, and PayrollCodeId must always be set.
            HasRequired(p => p.PayrollCode)
                .WithMany()
                .HasForeignKey(p => p.PayrollCodeId);
        }
    }
}

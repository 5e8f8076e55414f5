/*
 * Maps appointment types to the AppointmentTypes table; each requires a colour and a payroll code,
 * so both foreign key columns are non-nullable.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class AppointmentTypeMap : EntityTypeConfiguration<AppointmentTypeEntity>
    {
        public AppointmentTypeMap()
        {
            this.HasKey(p => p.Id);

            this.ToTable("AppointmentTypes");

            this.HasRequired(m => m.AppointmentColor).WithMany().HasForeignKey(p => p.AppointmentColorId);
            this.HasRequired(m => m.PayrollCode).WithMany().HasForeignKey(p => p.PayrollCodeId);
        }
    }
}

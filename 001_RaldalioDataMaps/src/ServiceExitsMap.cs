/*
 * Maps service exits to the ServiceExits table, keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ServiceExitsMap : EntityTypeConfiguration<ServiceExitEntity>
    {
        public ServiceExitsMap()
        {
            ToTable("ServiceExits");
            HasKey(p => p.Id);
            // Each exit requires a user through UserId, and users keep no collection of exits.
            HasRequired(p=>p.User).WithMany().HasForeignKey(p => p.UserId);
        }
    }
}

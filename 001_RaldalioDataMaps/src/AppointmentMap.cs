/*
 * Maps appointments to the Appointments table and links each one to its required type, an optional
 * service line, client and staff member, and an optional pattern appointment whose Exceptions
 * collection holds it.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class AppointmentMap : EntityTypeConfiguration<AppointmentEntity>
    {
        public AppointmentMap()
        {
            this.HasKey(p => p.Id);

            this.ToTable("Appointments");

            // Duration is left out of the table, so it is never stored or queried.
            this.Ignore(p => p.Duration);

            this.HasRequired(m => m.AppointmentType).WithMany().HasForeignKey(p => p.AppointmentTypeId);
            this.HasOptional(m => m.ServiceLine).WithMany().HasForeignKey(p => p.ServiceLineId);
            // Cascade is off for client, staff and pattern, so deleting one of those rows does not
            // delete the appointments that point at it.
            this.HasOptional(m => m.Client).WithMany().HasForeignKey(p => p.ClientId).WillCascadeOnDelete(false);
            this.HasOptional(m => m.Staff).WithMany().HasForeignKey(p => p.StaffId).WillCascadeOnDelete(false);
            this.HasOptional(m => m.PatternAppointment).WithMany(e => e.Exceptions).HasForeignKey(p => p.PatternId).WillCascadeOnDelete(false);
        }
    }
}

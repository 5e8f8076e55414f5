/*
 * Maps unclaimed appointments to UnclaimedAppointments by Id, each optionally linked to a client
 * and a staff member.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class UnclaimedAppointmentMap : EntityTypeConfiguration<UnclaimedAppointmentEntity>
    {
        public UnclaimedAppointmentMap()
        {
            HasKey(p => p.Id);
            ToTable("UnclaimedAppointments");

            // ClientId is nullable, and turning cascade off means deleting a client never deletes
            // appointment rows; the staff link below behaves the same way.
            HasOptional(p => p.Client)
                .WithMany()
                .HasForeignKey(p => p.ClientId)
                .WillCascadeOnDelete(false);

            HasOptional(p => p.Staff)
                .WithMany()
                .HasForeignKey(p => p.StaffId)
                .WillCascadeOnDelete(false);
        }
    }
}

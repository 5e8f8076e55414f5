/*
 * Entity Framework mapping for the bottom level of the support-claim chain: report, then line,
 * then line claim, then appointment link. Deleting a support line cascades to its line claims, and
 * deleting those cascades to these rows.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class SupportClaimReportLineClaimAppointmentMap : EntityTypeConfiguration<SupportClaimReportLineClaimAppointmentEntity>
    {
        public SupportClaimReportLineClaimAppointmentMap()
        {
            this.ToTable("InvoiceReport_SupportClaimLineClaimAppointments");

            this.HasKey(p => p.Id);

            // Deleting a line claim removes its appointment rows, so no row is left without a
            // parent.
            this.HasRequired(p => p.LineClaim).WithMany(p => p.Appointments).HasForeignKey(p => p.LineClaimId).WillCascadeOnDelete(true);
            // The appointment has no collection back to these rows, and deleting an appointment
            // does not cascade to them.
            this.HasRequired(p => p.Appointment).WithMany().HasForeignKey(p => p.AppointmentId).WillCascadeOnDelete(false);
        }
    }
}

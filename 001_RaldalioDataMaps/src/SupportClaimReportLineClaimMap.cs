/*
 * Entity Framework mapping for the link rows between a support-claim line and a claim. These rows
 * are also parents of the appointment rows in SupportClaimReportLineClaimAppointmentMap.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class SupportClaimReportLineClaimMap : EntityTypeConfiguration<SupportClaimReportLineClaimEntity>
    {
        public SupportClaimReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_SupportClaimLineClaims");

            this.HasKey(p => p.Id);

            // Deleting a line removes its claim rows, and that delete goes on to remove their
            // appointment rows.
            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId).WillCascadeOnDelete(true);
            // Deleting a claim does not cascade to these rows.
            this.HasRequired(p => p.Claim).WithMany().HasForeignKey(p => p.ClaimId).WillCascadeOnDelete(false);
        }
    }
}

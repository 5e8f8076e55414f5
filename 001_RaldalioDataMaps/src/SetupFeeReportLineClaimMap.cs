/*
 * Entity Framework mapping for the link rows between a setup-fee line and a claim. Each row has
 * its own Id key.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class SetupFeeReportLineClaimMap : EntityTypeConfiguration<SetupFeeReportLineClaimEntity>
    {
        public SetupFeeReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_SetupFeeLineClaims");

            this.HasKey(p => p.Id);

            // Deleting a line removes its link rows.
            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId).WillCascadeOnDelete(true);
            // The claim has no collection back to these rows, and deleting a claim does not
            // cascade to them.
            this.HasRequired(p => p.Claim).WithMany().HasForeignKey(p => p.ClaimId).WillCascadeOnDelete(false);
        }
    }
}

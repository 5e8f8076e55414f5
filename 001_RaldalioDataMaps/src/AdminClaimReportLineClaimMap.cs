/*
 * Entity Framework mapping for the link rows between an admin-claim report line and a claim. Each
 * row has its own Id key and holds one line reference and one claim reference.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class AdminClaimReportLineClaimMap : EntityTypeConfiguration<AdminClaimReportLineClaimEntity>
    {
        public AdminClaimReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_AdminClaimLineClaims");

            this.HasKey(p => p.Id);

            // Deleting a line also deletes its link rows in the database, so a line can be removed
            // without clearing LineClaims first.
            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId).WillCascadeOnDelete(true);
            // The claim has no collection back to these rows, and deleting a claim does not
            // cascade to them.
            this.HasRequired(p => p.Claim).WithMany().HasForeignKey(p => p.ClaimId).WillCascadeOnDelete(false);
        }
    }
}

/*
 * Maps rows that tie a direct credit schedule report line to a claim; each row requires both a
 * line and a claim.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DirectCreditScheduleReportLineClaimMap : EntityTypeConfiguration<DirectCreditScheduleReportLineClaimEntity>
    {
        public DirectCreditScheduleReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_DirectCreditScheduleLineClaims");

            this.HasKey(p => p.Id);

            // Deleting a line deletes its claim rows, but deleting a claim does not cascade to
            // them.
            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId).WillCascadeOnDelete(true);
            this.HasRequired(p => p.Claim).WithMany().HasForeignKey(p => p.ClaimId).WillCascadeOnDelete(false);
        }
    }
}

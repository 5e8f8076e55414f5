/*
 * Entity Framework mapping for the link rows between an EGL invoice line and a claim. Both
 * references are required.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class EGLInvoiceReportLineClaimMap : EntityTypeConfiguration<EGLInvoiceReportLineClaimEntity>
    {
        public EGLInvoiceReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_EGLLineClaims");

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId);
            // Unlike the admin-claim link, the claim keeps its own collection of these rows,
            // EGLLineClaims.
            this.HasRequired(p => p.Claim).WithMany(c => c.EGLLineClaims).HasForeignKey(p => p.ClaimId);
        }
    }
}

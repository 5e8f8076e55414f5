/*
 * Entity Framework mapping for EGL invoice lines. Each line belongs to exactly one invoice report,
 * and it can reach claims through link rows in a separate table.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class EGLInvoiceReportLineMap : EntityTypeConfiguration<EGLInvoiceReportLineEntity>
    {
        public EGLInvoiceReportLineMap()
        {
            this.ToTable("InvoiceReport_EGLLines");

            this.HasKey(p => p.Id);
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.EGLLines).HasForeignKey(p => p.InvoiceReportId);

            // All three text columns are non-Unicode. InvId is capped at 50 characters, ClientName
            // at 100 and NHINumber at 20.
            this.Property(p => p.InvId).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.ClientName).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.NHINumber).HasMaxLength(20).IsUnicode(false);

            this.Property(p => p.IncludeInInvoice).IsRequired();
            // This is the same relationship as the one set from the link side in
            // EGLInvoiceReportLineClaimMap, so a change to one must be matched in the other.
            this.HasMany(p => p.LineClaims).WithRequired(p => p.Line).HasForeignKey(p => p.LineId);
        }
    }
}

/*
 * Entity Framework mapping for QUAVAVAN lines. Each line is keyed by Id and is required to point
 * at one invoice report through InvoiceReportId. It reaches claims through link rows configured in
 * QUAVAVANInvoiceReportLineClaimMap.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Maps a QUAVAVAN line to its own table under one invoice report.
    /// </summary>
    public class QUAVAVANInvoiceReportLineMap : EntityTypeConfiguration<QUAVAVANInvoiceReportLineEntity>
    {
        public QUAVAVANInvoiceReportLineMap()
        {
            this.ToTable("InvoiceReport_QUAVAVANLines");

            this.HasKey(p => p.Id);
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.QUAVAVANLines).HasForeignKey(p => p.InvoiceReportId);

            // All four text columns are non-Unicode. InvId and ServiceId are capped at 50
            // characters, Name at 100 and NHI at 20.
            this.Property(p => p.InvId).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Name).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.NHI).HasMaxLength(20).IsUnicode(false);
            this.Property(p => p.ServiceId).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.IncludeInInvoice).IsRequired();

            // This relationship is also declared from the link side, and the two declarations must
            // stay the same.
            this.HasMany(p => p.LineClaims).WithRequired(p => p.Line).HasForeignKey(p => p.LineId);
        }
    }
}

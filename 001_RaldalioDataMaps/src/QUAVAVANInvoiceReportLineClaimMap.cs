namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Link table between a QUAVAVAN line and a claim. One line may cover many claims.
    /// </summary>
    public class QUAVAVANInvoiceReportLineClaimMap : EntityTypeConfiguration<QUAVAVANInvoiceReportLineClaimEntity>
    {
        public QUAVAVANInvoiceReportLineClaimMap()
        {
            this.ToTable("InvoiceReport_QUAVAVANLineClaims");

            this.HasKey(p => p.Id);

            // Must match the LineClaims setup in QUAVAVANInvoiceReportLineMap.
            this.HasRequired(p => p.Line).WithMany(p => p.LineClaims).HasForeignKey(p => p.LineId);
            this.HasRequired(p => p.Claim).WithMany(c => c.QUAVAVANLineCLaims).HasForeignKey(p => p.ClaimId);
        }
    }
}

/*
 * Entity Framework mapping for setup-fee lines. Each line belongs to exactly one invoice report
 * and holds a name, service type, date range and amount.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class SetupFeeReportLineMap : EntityTypeConfiguration<SetupFeeReportLineEntity>
    {
        public SetupFeeReportLineMap()
        {
            this.ToTable("InvoiceReport_SetupFeeLines");

            this.HasKey(p => p.Id);
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.SetupFeeLines).HasForeignKey(p => p.InvoiceReportId);

            // FullName and ServiceType are each non-Unicode text of at most 100 characters.
            this.Property(p => p.FullName).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.ServiceType).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.Start).IsRequired();
            this.Property(p => p.End).IsRequired();
            this.Property(p => p.Amount).IsRequired();

            // This relationship is declared again from the line side. The cascade-on-delete
            // setting for it is made in SetupFeeReportLineClaimMap.
            this.HasMany(p => p.LineClaims).WithRequired(p => p.Line).HasForeignKey(p => p.LineId);
        }
    }
}

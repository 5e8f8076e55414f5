/*
 * Entity Framework mapping for admin-claim lines. Each line is stored in its own table and belongs
 * to exactly one invoice report. Its link rows to claims are configured in
 * AdminClaimReportLineClaimMap.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class AdminClaimReportLineMap : EntityTypeConfiguration<AdminClaimReportLineEntity>
    {
        public AdminClaimReportLineMap()
        {
            this.ToTable("InvoiceReport_AdminClaimLines");

            this.HasKey(p => p.Id);
            // InvoiceReportId is required, so a line cannot be saved without a parent report. The
            // report reaches its lines through AdminClaimLines.
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.AdminClaimLines).HasForeignKey(p => p.InvoiceReportId);

            // FullName is stored as non-Unicode text of at most 100 characters.
            this.Property(p => p.FullName).HasMaxLength(100).IsUnicode(false);
            // These amount, percentage, week and date columns are all marked required.
            this.Property(p => p.Amount).IsRequired();
            this.Property(p => p.AdminPercentage).IsRequired();
            this.Property(p => p.WeeklyAmount).IsRequired();
            this.Property(p => p.Weeks).IsRequired();
            this.Property(p => p.Start).IsRequired();
            this.Property(p => p.End).IsRequired();
        }
    }
}

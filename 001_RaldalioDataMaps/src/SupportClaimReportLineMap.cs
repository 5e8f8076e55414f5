/*
 * Entity Framework mapping for support-claim lines. Each line belongs to exactly one invoice
 * report and holds a person's name, a funding purpose, a date range, and a set of hour and cost
 * figures. These figures are all stored as required columns. Its claim and appointment links are
 * configured in SupportClaimReportLineClaimMap and SupportClaimReportLineClaimAppointmentMap.
 */
namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    public class SupportClaimReportLineMap : EntityTypeConfiguration<SupportClaimReportLineEntity>
    {
        public SupportClaimReportLineMap()
        {
            this.ToTable("InvoiceReport_SupportClaimLines");

            this.HasKey(p => p.Id);
            // A line cannot be saved without a parent report. The report lists its lines through
            // SupportClaimLines.
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.SupportClaimLines).HasForeignKey(p => p.InvoiceReportId);

            // FullName and FundingPurpose are each non-Unicode text of at most 100 characters.
            this.Property(p => p.FullName).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.FundingPurpose).HasMaxLength(100).IsUnicode(false);
            // The date range and the overall amount are required.
            this.Property(p => p.Start).IsRequired();
            this.Property(p => p.End).IsRequired();
            this.Property(p => p.Amount).IsRequired();
            // Sleepover, direct support, coordination and public holiday each have a pair of
            // columns, one for hours and one for cost. Mileage has a distance and a cost. All of
            // these are required.
            this.Property(p => p.SleepoverHours).IsRequired();
            this.Property(p => p.SleepoverCost).IsRequired();
            this.Property(p => p.DirectSupportHours).IsRequired();
            this.Property(p => p.DirectSupportCost).IsRequired();
            this.Property(p => p.Mileage).IsRequired();
            this.Property(p => p.MileageCost).IsRequired();
            // Consumables have only a cost column, with no quantity.
            this.Property(p => p.ConsumablesCost).IsRequired();
            this.Property(p => p.CoordinationHours).IsRequired();
            this.Property(p => p.CoordinationCost).IsRequired();
            this.Property(p => p.PublicHolidayHours).IsRequired();
            this.Property(p => p.PublicHolidayCost).IsRequired();
            // The setup fee and the week count are required as well.
            this.Property(p => p.SetupFee).IsRequired();
            this.Property(p => p.Weeks).IsRequired();
        }
    }
}

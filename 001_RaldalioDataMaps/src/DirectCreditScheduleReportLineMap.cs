/*
 * Maps each direct credit schedule line of an invoice report to its own table, caps every text
 * column, and links each line to its report and to its claim rows.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DirectCreditScheduleReportLineMap : EntityTypeConfiguration<DirectCreditScheduleReportLineEntity>
    {
        public DirectCreditScheduleReportLineMap()
        {
            this.ToTable("InvoiceReport_DirectCreditScheduleLines");

            this.HasKey(p => p.Id);

            // Each line must belong to one invoice report, and the report exposes it through
            // DirectCreditScheduleLines.
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.DirectCreditScheduleLines).HasForeignKey(p => p.InvoiceReportId);

            // IsUnicode(false) gives single-byte varchar columns, so values must fit within 100 or
            // 50 characters, or validation fails on save.
            this.Property(p => p.ClientName).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.ContractorName).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.DirectCredit).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.RenaissanceBankAccountNumber).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Particular).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Code).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Reference).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.ContractorBankAccountNumber).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.CICLCR).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.BlankColumn).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.BlankColumn2).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.BankAccountName).HasMaxLength(100).IsUnicode(false);

            // Marked required so that both columns are non-nullable in the schema.
            this.Property(p => p.Amount).IsRequired();
            this.Property(p => p.ProcessingDate).IsRequired();

            // Repeats, from the line side, the cascading line-to-claim-row relationship declared
            // in the claim-row mapping; the two declarations must stay identical.
            this.HasMany(p => p.LineClaims).WithRequired(p => p.Line).HasForeignKey(p => p.LineId).WillCascadeOnDelete(true);
        }
    }
}

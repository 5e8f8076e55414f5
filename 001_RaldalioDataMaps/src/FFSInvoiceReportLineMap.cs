namespace Raldalio.Data.Maps
{
    using Raldalio.Entity.Entity;
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Maps an FFS line to its own table under one invoice report.
    /// </summary>
    public class FFSInvoiceReportLineMap : EntityTypeConfiguration<FFSInvoiceReportLineEntity>
    {
        public FFSInvoiceReportLineMap()
        {
            this.ToTable("InvoiceReport_FFSLines");

            this.HasKey(p => p.Id);
            this.HasRequired(p => p.InvoiceReport).WithMany(p => p.FFSLines).HasForeignKey(p => p.InvoiceReportId);

            this.Property(p => p.InvId).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.Name).HasMaxLength(100).IsUnicode(false);
            this.Property(p => p.NHI).HasMaxLength(20).IsUnicode(false);
            this.Property(p => p.ServiceId).HasMaxLength(50).IsUnicode(false);
            this.Property(p => p.IncludeInInvoice).IsRequired();

            this.HasMany(p => p.LineAppointments).WithRequired(p => p.Line).HasForeignKey(p => p.LineId);
        }
    }
}

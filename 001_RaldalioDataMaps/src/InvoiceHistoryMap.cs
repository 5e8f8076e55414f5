using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class InvoiceHistoryMap : EntityTypeConfiguration<InvoiceHistoryEntity>
    {
        public InvoiceHistoryMap()
        {
            ToTable("InvoiceHistory");

            // Claims and appointments may exist without an invoicing run, so their keys to it are
            // nullable; the three invoice line sets must always point at one.
            HasMany(p => p.ServiceClaims).WithOptional().HasForeignKey(p => p.InvoiceHistoryId);
            HasMany(p => p.Appointments).WithOptional(p => p.InvoiceHistory).HasForeignKey(p => p.HistoryId);
            HasMany(p => p.QUAVAVANInvoiceHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);
            HasMany(p => p.FFSInvoiceHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);
            HasMany(p => p.EGLInvoiceHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);

            HasRequired(p => p.User).WithMany().HasForeignKey(p => p.UserId);
        }
    }
}

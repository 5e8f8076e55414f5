/*
 * Maps processed claim history records to the History table and links each to a user and to four
 * child collections.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class ProcessedClaimHistoryMap : EntityTypeConfiguration<ProcessedClaimsHistoryEntity>
    {
        public ProcessedClaimHistoryMap()
        {
            ToTable("History");

            // HistoryId is optional here, so a service claim can exist without a history record.
            HasMany(p => p.ServiceClaims).WithOptional(p => p.History).HasForeignKey(p => p.HistoryId);
            // Admin invoice, direct support and direct credit history rows must each belong to a
            // history record.
            HasMany(p => p.AdminInvoiceHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);
            HasMany(p => p.DirectSupportHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);
            HasMany(p => p.DirectCreditHistory).WithRequired(p => p.History).HasForeignKey(p => p.HistoryId);

            // Users keep no collection of history records.
            HasRequired(p => p.User).WithMany().HasForeignKey(p => p.UserId);
        }
    }
}

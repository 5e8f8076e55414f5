/*
 * Maps service line funding to ServiceFunding, keyed by ServiceLineId, so it shares its service
 * line's key. It owns admin percentages that link back through FundingId.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class ServiceLineFundingMap : EntityTypeConfiguration<ServiceLineFundingEntity>
    {
        public ServiceLineFundingMap()
        {
            ToTable("ServiceFunding");
            HasKey(p => p.ServiceLineId);

            HasMany(p => p.AdminPercentages)
                .WithRequired(p => p.Funding)
                .HasForeignKey(p => p.FundingId);
        }
    }
}

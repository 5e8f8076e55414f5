/*
 * Entity Framework mapping that stores DailyLivingDomainEntity in table DomainDailyLiving, keyed
 * by UserId, with its items.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DailyLivingDomainMap : EntityTypeConfiguration<DailyLivingDomainEntity>
    {
        public DailyLivingDomainMap()
        {
            ToTable("DomainDailyLiving");
            HasKey(p => p.UserId);


            // Each item needs exactly one parent domain, and its DomianId holds that domain's
            // UserId.
            HasMany(p => p.Items)
            .WithRequired(p => p.Domain)
            .HasForeignKey(p => p.DomianId);
        }
    }
    
}

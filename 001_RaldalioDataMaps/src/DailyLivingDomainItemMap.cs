/*
 * Maps DailyLivingDomainItemEntity to the DomainItemDailyLiving table, leaving the key and columns
 * to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DailyLivingDomainItemMap
        : EntityTypeConfiguration<DailyLivingDomainItemEntity>
    {
        public DailyLivingDomainItemMap()
        {
            ToTable("DomainItemDailyLiving");
        }
    }
}

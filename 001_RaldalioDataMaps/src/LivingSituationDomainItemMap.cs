/*
 * Maps LivingSituationDomainItemEntity to the DomainItemLivingSituation table, leaving the key and
 * columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class LivingSituationDomainItemMap
        : EntityTypeConfiguration<LivingSituationDomainItemEntity>
    {
        public LivingSituationDomainItemMap()
        {
            ToTable("DomainItemLivingSituation");
        }
    }
}

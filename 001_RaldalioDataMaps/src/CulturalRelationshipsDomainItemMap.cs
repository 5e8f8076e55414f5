/*
 * Maps CulturalRelationshipsDomainItemEntity to the DomainItemCulturalRelationships table, leaving
 * the key and columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class CulturalRelationshipsDomainItemMap
        : EntityTypeConfiguration<CulturalRelationshipsDomainItemEntity>
    {
        public CulturalRelationshipsDomainItemMap()
        {
            ToTable("DomainItemCulturalRelationships");
        }
    }
}

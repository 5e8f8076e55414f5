/*
 * Maps PhysicalHealthDomainItemEntity to the DomainItemPhysicalHealth table, leaving the key and
 * columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class PhysicalHealthDomainItemMap
        : EntityTypeConfiguration<PhysicalHealthDomainItemEntity>
    {
        public PhysicalHealthDomainItemMap()
        {
            ToTable("DomainItemPhysicalHealth");
        }
    }
}

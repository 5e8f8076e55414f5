/*
 * Entity Framework mapping that stores DomainSupportNeedsEntity in table DomainSupportNeeds; the
 * key and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DomainSupportNeedsMap : EntityTypeConfiguration<DomainSupportNeedsEntity>
    {
        public DomainSupportNeedsMap()
        {
            ToTable("DomainSupportNeeds");
        }
    }
}

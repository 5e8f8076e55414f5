/*
 * Maps CommunitySocialDomainItemEntity to the DomainItemCommunitySocial table, leaving the key and
 * columns to Entity Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class CommunitySocialDomainItemMap
        : EntityTypeConfiguration<CommunitySocialDomainItemEntity>
    {
        public CommunitySocialDomainItemMap()
        {
            ToTable("DomainItemCommunitySocial");
        }
    }
}

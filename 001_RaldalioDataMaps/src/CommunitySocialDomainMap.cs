/*
 * Entity Framework mapping that stores CommunitySocialDomainEntity in table DomainCommunitySocial,
 * keyed by UserId, with its items.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class CommunitySocialDomainMap : EntityTypeConfiguration<CommunitySocialDomainEntity>
    {
        public CommunitySocialDomainMap()
        {
            ToTable("DomainCommunitySocial");
            HasKey(p => p.UserId);


            // Each item needs exactly one parent domain, and its DomianId holds that domain's
            // UserId.
            HasMany(p => p.Items)
            .WithRequired(p => p.Domain)
            .HasForeignKey(p => p.DomianId);
        }
    }
}

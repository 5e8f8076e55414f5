/*
 * Entity Framework mapping that stores PhysicalHealthDomainEntity in table DomainPhysicalHealth,
 * keyed by UserId, with its items.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class PhysicalHealthDomainMap : EntityTypeConfiguration<PhysicalHealthDomainEntity>
    {
        public PhysicalHealthDomainMap()
        {
            ToTable("DomainPhysicalHealth");
            HasKey(p => p.UserId);


            // Each item needs exactly one parent domain, and its DomianId holds that domain's
            // UserId.
            HasMany(p => p.Items)
            .WithRequired(p => p.Domain)
            .HasForeignKey(p => p.DomianId);
        }
    }
}

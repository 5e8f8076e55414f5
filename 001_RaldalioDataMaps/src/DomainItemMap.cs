/*
 * Entity Framework mapping that stores DomainItemEntity in table DomainItem, with two child
 * collections: risks and support needs.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DomainItemMap : EntityTypeConfiguration<DomainItemEntity>
    {
        public DomainItemMap()
        {
            ToTable("DomainItem");

            // Each risk and each support need needs exactly one parent item, which it names by
            // DomainItemId.
            HasMany(p => p.Risks)
            .WithRequired(p => p.DomainItem)
            .HasForeignKey(p => p.DomainItemId);


            HasMany(p => p.SupportNeeds)
              .WithRequired(p => p.DomainItem)
              .HasForeignKey(p => p.DomainItemId);
        }
    }
}

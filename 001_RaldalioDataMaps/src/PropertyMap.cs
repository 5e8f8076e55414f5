/*
 * Maps properties to the property table, with an optional owner and many required history rows.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class PropertyMap : EntityTypeConfiguration<PropertyEntity>
    {
        public PropertyMap()
        {
            // Table & Column Mappings
            ToTable("property");

            // OwnerId may be null, so a property can have no owner.
            HasOptional(p => p.Owner).WithMany().HasForeignKey(p => p.OwnerId);

            HasMany(p => p.History).WithRequired(P => P.Property)
                .HasForeignKey(P => P.PropertyId);
        }
    }
}

/*
 * Entity Framework mapping that stores PropertyDesktopEntity in table propertydesktops; the key
 * and columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DesktopPropertyMap : EntityTypeConfiguration<PropertyDesktopEntity>
    {
        public DesktopPropertyMap()
        {
            ToTable("propertydesktops");
        }
    }
}

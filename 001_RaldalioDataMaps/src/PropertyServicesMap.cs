/*
 * Entity Framework mapping that stores PropertyServicesEntity in table propertyServices; the key
 * and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class PropertyServicesMap : EntityTypeConfiguration<PropertyServicesEntity>
    {
        public PropertyServicesMap()
        {
            ToTable("propertyServices");
        }
    }
}

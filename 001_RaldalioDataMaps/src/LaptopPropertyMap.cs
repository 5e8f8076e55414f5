/*
 * Entity Framework mapping that stores PropertyLaptopEntity in table propertylaptops; the key and
 * columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class LaptopPropertyMap : EntityTypeConfiguration<PropertyLaptopEntity>
    {
        public LaptopPropertyMap()
        {
            ToTable("propertylaptops");
        }
    }
}

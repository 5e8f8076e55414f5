/*
 * Entity Framework mapping that stores PropertyCarEntity in table propertycars; the key and
 * columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class CarPropertyMap : EntityTypeConfiguration<PropertyCarEntity>
    {
        public CarPropertyMap()
        {
            ToTable("propertycars");
        }
    }
}

/*
 * Entity Framework mapping that stores PropertyKeysEntity in table propertykeys; the key and
 * columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class KeysPropertyMap : EntityTypeConfiguration<PropertyKeysEntity>
    {
        public KeysPropertyMap()
        {
            ToTable("propertykeys");
        }
    }
}

/*
 * Entity Framework mapping that stores PropertyHopCardEntity in table propertyhopcards; the key
 * and columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class HopCardPropertyMap : EntityTypeConfiguration<PropertyHopCardEntity>
    {
        public HopCardPropertyMap()
        {
            ToTable("propertyhopcards");
        }
    }
}

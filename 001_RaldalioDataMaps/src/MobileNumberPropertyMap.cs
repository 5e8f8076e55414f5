/*
 * Entity Framework mapping that stores MobileNumberPropertyEntity in table propertymobilenumbers;
 * the key and columns follow EF conventions.
 */
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class MobileNumberPropertyMap : EntityTypeConfiguration<MobileNumberPropertyEntity>
    {
        public MobileNumberPropertyMap()
        {
            ToTable("propertymobilenumbers");
        }
    }
}

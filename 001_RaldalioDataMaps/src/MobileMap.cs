/*
 * Maps the mobile entity to the Mobiles table, with Id as its primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class MobileMap : EntityTypeConfiguration<MobileEntity>
    {
        public MobileMap()
        {
            HasKey(p => p.Id);
            ToTable("Mobiles");
        }
    }
}

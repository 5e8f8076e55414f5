/*
 * Maps house entities to the Houses table, relying on conventions for the rest.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class HouseMap : EntityTypeConfiguration<HouseEntity>
    {
        public HouseMap()
        {
            ToTable("Houses");
        }
    }
}

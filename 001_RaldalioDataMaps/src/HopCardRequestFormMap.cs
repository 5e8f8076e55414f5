/*
 * Maps hop card request forms to the FormsHopCardRequest table; everything else follows Entity
 * Framework conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    class HopCardRequestFormMap : EntityTypeConfiguration<HopCardRequestFormEntity>
    {
        public HopCardRequestFormMap()
        {
            ToTable("FormsHopCardRequest");
        }
    }
}

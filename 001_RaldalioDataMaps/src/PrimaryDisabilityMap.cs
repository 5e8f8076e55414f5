/*
 * Maps primary disability records to their table with UserId as the key, so there is at most one
 * record per user id.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class PrimaryDisabilityMap : EntityTypeConfiguration<PrimaryDisabilityEntity>
    {
        public PrimaryDisabilityMap()
        {
            ToTable("PrimaryDisabilties");
            HasKey(p => p.UserId);
        }
    }
}

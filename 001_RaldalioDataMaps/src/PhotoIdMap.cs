/*
 * Stores photo ID records in PhotoIds, keyed by UserId, so each user id has at most one row.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class PhotoIdMap : EntityTypeConfiguration<PhotoIdEntity>
    {
        public PhotoIdMap()
        {
            ToTable("PhotoIds");
            HasKey(p => p.UserId);
        }
    }
}

/*
 * Entity Framework mapping that stores DirectSupportClaimHistoryEntity in table
 * historydirectsupport; the key and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DirectSupportClaimHistoryMap : EntityTypeConfiguration<DirectSupportClaimHistoryEntity>
    {
        public DirectSupportClaimHistoryMap()
        {
            ToTable("historydirectsupport");
        }
    }
}

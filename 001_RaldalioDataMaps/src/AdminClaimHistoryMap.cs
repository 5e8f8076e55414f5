/*
 * Entity Framework mapping that stores AdminClaimHistoryEntity in table historyadmin; the key and
 * columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class AdminClaimHistoryMap : EntityTypeConfiguration<AdminClaimHistoryEntity>
    {
        public AdminClaimHistoryMap()
        {
            ToTable("historyadmin");
        }
    }
}

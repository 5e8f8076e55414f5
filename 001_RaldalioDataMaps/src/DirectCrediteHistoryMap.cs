/*
 * Entity Framework mapping that stores DirectCreditHistoryEntity in table historydirectcredit; the
 * key and columns follow EF conventions.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity.ModelConfiguration;

namespace Raldalio.Data.Maps
{
    public class DirectCrediteHistoryMap : EntityTypeConfiguration<DirectCreditHistoryEntity>
    {
        public DirectCrediteHistoryMap()
        {
            ToTable("historydirectcredit");
        }
    }
}

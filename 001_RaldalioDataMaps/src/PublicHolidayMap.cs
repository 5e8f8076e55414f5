/*
 * Maps public holiday records to the PublicHolidays table, with Id as the primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class PublicHolidayMap : EntityTypeConfiguration<PublicHolidayEntity>
    {
        public PublicHolidayMap()
        {
            HasKey(p => p.Id);
            ToTable("PublicHolidays");
        }
    }
}

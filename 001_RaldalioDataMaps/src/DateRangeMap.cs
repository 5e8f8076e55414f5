/*
 * Maps date range entities to the DateRanges table, with Id as the primary key.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    class DateRangeMap : EntityTypeConfiguration<DateRangeEntity>
    {
        public DateRangeMap()
        {
            HasKey(p=>p.Id);
            ToTable("DateRanges");
        }
    }
}

/*
 * Maps time periods onto TimePeriods; no key is set, so EF conventions choose it.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    public class TimePeriodMap : EntityTypeConfiguration<TimePeriodEntity>
    {
        public TimePeriodMap()
        {
            ToTable("TimePeriods");
        }
    }
}

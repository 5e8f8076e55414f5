using System;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Entity
{
    public class DateRangeEntity
    {
        public DateRangeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public DateRangeType Type { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int? Week { get; set; }
    }
}

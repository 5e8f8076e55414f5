using System;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Entity
{
    public class PublicHolidayEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public bool IsMondayized { get; set; }

        public PublicHolidayType Type { get; set; }

        /// <summary>
        /// A recurring holiday falls on the same day and month every year.
        /// </summary>
        public bool IsRecurring { get; set; }
    }
}

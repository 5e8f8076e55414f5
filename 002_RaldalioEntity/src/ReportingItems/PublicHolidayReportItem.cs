using System;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for the public holidays report
    /// </summary>
    public class PublicHolidayReportItem
    { 
        /// <summary>
        /// Name of the public holiday
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Date of the holiday
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Date of the holiday that has been mondayized if it falls on a weekend
        /// </summary>
        public DateTime MondayizedDate { get; set; }
    }
}

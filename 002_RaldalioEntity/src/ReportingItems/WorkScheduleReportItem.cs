using System;
using System.ComponentModel;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for work schedule report
    /// </summary>
    public class WorkScheduleReportItem
    {
        /// <summary>
        /// Employee ID
        /// </summary>
        [DisplayName("Employee ID")]
        public string EmployeeId { get; set; }

        /// <summary>
        /// Item date
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Day of week
        /// </summary>
        public string WorkingDay { get; set; }

        /// <summary>
        /// Amount of hours
        /// </summary>
        public double ScheduledHours { get; set; }
    }
}

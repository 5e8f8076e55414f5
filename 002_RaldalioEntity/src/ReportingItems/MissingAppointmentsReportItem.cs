using System;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for data of missing appointments
    /// </summary>
    public class MissingAppointmentsReportItem
    {
        /// <summary>
        /// Id of the appointment
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Full name of the staff
        /// </summary>
        public string StaffName { get; set; }

        /// <summary>
        /// Full name of the client
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// Start of the appointment
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// End of the appointment
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// Day of the week the apppointment occurs
        /// </summary>
        public DayOfWeek DayOfWeek { get; set; }
    }
}

using System;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item entity for staff report
    /// </summary>
    public class StaffReportItem
    {
        /// <summary>
        /// Staff member's name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Police check reference number
        /// </summary>
        public string PoliceCheckReferenceNumber { get; set; }

        /// <summary>
        /// Police check status
        /// </summary>
        public Shared.Enums.General.PoliceCheckStatus PoliceCheckStatus { get; set; }

        /// <summary>
        /// Immigration status
        /// </summary>
        public Shared.Enums.User.ImmigrationStatus ImmigrationStatus { get; set; }

        /// <summary>
        /// Visa Expiry date
        /// </summary>
        public DateTime VisaExpiryDate { get; set; }

        /// <summary>
        /// Hopcard number
        /// </summary>
        public string HopcardNumber { get; set; }

        /// <summary>
        /// Hopcard issue date
        /// </summary>
        public DateTime HopcardIssueDate { get; set; }
        
        /// <summary>
        /// Hopcard return date
        /// </summary>
        public DateTime HopcardReturnDate { get; set; }

        /// <summary>
        /// Cell phone plan join date
        /// </summary>
        public DateTime PhonePlanDateJoined { get; set; }

        /// <summary>
        /// Cell phone plan exit date
        /// </summary>
        public DateTime PhonePlanDateExited { get; set; }
    }
}

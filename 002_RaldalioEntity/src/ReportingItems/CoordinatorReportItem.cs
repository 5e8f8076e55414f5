using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Service;
using Raldalio.Entity.Items;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item data for coordinator records
    /// </summary>
    [DataContract]
    public class CoordinatorReportItem
    {
        /// <summary>
        /// Full name
        /// </summary>
        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// User ID
        /// </summary>
        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// Name of this service type
        /// </summary>
        [DataMember]
        public string ServiceType { get; set; }

        /// <summary>
        /// Unique service line ID
        /// </summary>
        [DataMember]
        public int ServiceLineId { get; set; }

        /// <summary>
        /// Hours planned this service line
        /// </summary>
        [DataMember]
        public double PlannedHours { get; set; }

        /// <summary>
        /// Hours total booked in appointments
        /// </summary>
        [DataMember]
        public double RosteredHours { get; set; }

        /// <summary>
        /// Percentage of RH/PH
        /// </summary>
        [DataMember]
        public double Percentage { get; set; }

        /// <summary>
        /// Status of the service line, new or old
        /// </summary>
        [DataMember]
        public ServiceLineStatus Status { get; set; }

        /// <summary>
        /// Last visit date
        /// </summary>
        [DataMember]
        public DateTime LastVisit { get; set; }

        /// <summary>
        /// Last note entered by coordinator
        /// </summary>
        [DataMember]
        public DateTime LastNote { get; set; }

        /// <summary>
        /// Whether checkbox "working on goals" is checked
        /// </summary>
        [DataMember]
        public bool WorkingOnGoals { get; set; }

        /// <summary>
        /// Whether checkbox "client incident" is checked
        /// </summary>
        [DataMember]
        public bool ClientIncident { get; set; }

        /// <summary>
        /// Date service ending
        /// </summary>
        [DataMember]
        public DateTime ServiceEnding { get; set; }

        /// <summary>
        /// Last date a plan created
        /// </summary>
        [DataMember]
        public DateTime LastPlan { get; set; }

        /// <summary>
        /// Last date a supervision created
        /// </summary>
        [DataMember]
        public DateTime LastSupervision { get; set; }

        /// <summary>
        /// Whether this staff needs supervision/planning
        /// </summary>
        [DataMember]
        public bool IsStaff { get; set; }

        /// <summary>
        /// Type of review coordinator requires
        /// </summary>
        [DataMember]
        public StaffReviewType ReviewType { get; set; }

        /// <summary>
        /// Date of latest plan/supervison of said staff
        /// </summary>
        [DataMember]
        public DateTime ReviewDate { get; set; }

        /// <summary>
        /// Period around selected date this report is generated for
        /// </summary>
        [DataMember]
        public TimePeriod Period { get; set; }

        /// <summary>
        /// OpenIncidents
        /// </summary>
        [DataMember]
        public int OpenIncidents { get; set; }

        /// <summary>
        /// ClosedIncidents
        /// </summary>
        [DataMember]
        public int ClosedIncidents { get; set; }
    }
}

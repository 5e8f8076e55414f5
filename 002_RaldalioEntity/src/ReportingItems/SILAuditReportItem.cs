using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item class for SILAudit report
    /// </summary>
    [DataContract]
    public class SILAuditReportItem
    {
        /// <summary>
        /// Name of the client whose data this is
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// NHI Number of the client whose data this is
        /// </summary>
        [DataMember]
        public string NHINumber { get; set; }

        /// <summary>
        /// Service code for the Service Line
        /// </summary>
        [DataMember]
        public string ServiceCode { get; set; }

        /// <summary>
        /// Planned hours for SILs
        /// </summary>
        [DataMember]
        public float PlannedHours { get; set; }

        /// <summary>
        /// Total hours worked by staff for the service line
        /// </summary>
        [DataMember]
        public float TimesheetHours { get; set; }

        /// <summary>
        /// Hours claimed for said SL
        /// </summary>
        [DataMember]
        public float ClaimedHours { get; set; }

        /// <summary>
        /// Hours different between timesheet and claimed
        /// </summary>
        [DataMember]
        public float Difference { get; set; }

        /// <summary>
        /// Service Start date
        /// </summary>
        [DataMember]
        public DateTime ServiceStart { get; set; }

        /// <summary>
        /// Service End date
        /// </summary>
        [DataMember]
        public DateTime ServiceEnd { get; set; }

        /// <summary>
        /// Whether this had Over Hours Appointments
        /// </summary>
        [DataMember]
        public bool OverHours { get; set; }

        /// <summary>
        /// Expired SL
        /// </summary>
        [DataMember]
        public bool ExpiredService { get; set; }

        /// <summary>
        /// Default ctor
        /// </summary>
        public SILAuditReportItem()
        {
            
        }

        /// <summary>
        /// Copy ctor for lines that had checks applied (overhours)
        /// </summary>
        /// <param name="item"></param>
        public SILAuditReportItem(SILAuditReportItem item)
        {
            // This copies every field except ExpiredService, so a copy always starts with
            // ExpiredService false and has to be set again if it matters. Strings are shared,
            // which is harmless because they cannot change.
            ClientName = item.ClientName;
            NHINumber = item.NHINumber;
            ServiceCode = item.ServiceCode;
            ClaimedHours = item.ClaimedHours;
            ServiceStart = item.ServiceStart;
            ServiceEnd = item.ServiceEnd;
            PlannedHours = item.PlannedHours;
            // OverHours is carried across from the source, so a copy made after the over-hours
            // check keeps that result until the caller changes it.
            OverHours = item.OverHours;
            TimesheetHours = item.TimesheetHours;
            // Difference is copied as it stands, not worked out again from TimesheetHours and
            // ClaimedHours. If either of those is edited on the copy, update Difference as well.
            Difference = item.Difference;
        }
    }
}

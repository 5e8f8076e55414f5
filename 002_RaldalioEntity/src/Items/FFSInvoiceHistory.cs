/*
 * History record of one FFS invoice line, tied to a ProcessedClaimsHistory by HistoryId. It holds
 * invoice and line ids, name, NHI, service id, volume, service span, line total, weekly planned
 * and timesheet hours, and a check flag. GetHistory produces a detached copy of these values.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class FFSInvoiceHistory
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int HistoryId { get; set; }

        [DataMember]
        public ProcessedClaimsHistory History { get; set; }

        [DataMember]
        public string InvId { get; set; }

        [DataMember]
        public int LineId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NHI { get; set; }

        [DataMember]
        public string ServiceId { get; set; }

        [DataMember]
        public double Volume { get; set; }

        [DataMember]
        public DateTime ServiceStart { get; set; }

        [DataMember]
        public DateTime ServiceEnd { get; set; }

        [DataMember]
        public double LineTotal { get; set; }

        [DataMember]
        public double WeeklyPlanned { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so this value is left out of serialization and is lost
        /// across the wire.
        /// </summary>
        public double PreviouslyInvoiced { get; set; }

        [DataMember]
        public double TimesheetHours { get; set; }

        [DataMember]
        public bool RequiresCheck { get; set; }

        /// <summary>
        /// Copies the listed fields into a new instance. Id stays 0, History stays null and
        /// PreviouslyInvoiced stays 0, so the copy keeps HistoryId but no loaded parent or database
        /// identity.
        /// </summary>
        public FFSInvoiceHistory GetHistory()
        {
            return new FFSInvoiceHistory
            {
                InvId = InvId,
                LineId = LineId,
                LineTotal = LineTotal,
                Name = Name,
                Volume = Volume,
                ServiceStart = ServiceStart,
                ServiceEnd = ServiceEnd,
                NHI = NHI,
                ServiceId = ServiceId,
                HistoryId = HistoryId,
                TimesheetHours = TimesheetHours,
                RequiresCheck = RequiresCheck,
                WeeklyPlanned = WeeklyPlanned
            };
        }
    }
}

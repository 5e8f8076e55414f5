using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for FFS invoicing report
    /// </summary>
    [DataContract]
    public class FFSInvoicingReportItem
    {
        /// <summary>
        /// InvId
        /// </summary>
        [DataMember]
        public string InvId { get; set; }

        /// <summary>
        /// LineId
        /// </summary>
        [DataMember]
        public int LineId { get; set; }

        /// <summary>
        /// Client Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// NHI
        /// </summary>
        [DataMember]
        public string NHI { get; set; }

        /// <summary>
        /// ServiceId
        /// </summary>
        [DataMember]
        public string ServiceId { get; set; }

        /// <summary>
        /// Volume
        /// </summary>
        [DataMember]
        public double Volume { get; set; }

        /// <summary>
        /// ServiceStart
        /// </summary>
        [DataMember]
        public DateTime ServiceStart { get; set; }

        /// <summary>
        /// ServiceEnd
        /// </summary>
        [DataMember]
        public DateTime ServiceEnd { get; set; }

        /// <summary>
        /// LineTotal
        /// </summary>
        [DataMember]
        public double LineTotal { get; set; }

        /// <summary>
        /// PreviouslyInvoiced
        /// </summary>
        [DataMember]
        public double PreviouslyInvoiced { get; set; }

        /// <summary>
        /// WeeklyPlanned
        /// </summary>
        [DataMember]
        public double WeeklyPlanned { get; set; }

        /// <summary>
        /// Hours recorded in appointments of staff working on this line
        /// </summary>
        [DataMember]
        public double TimesheetHours { get; set; }

        /// <summary>
        /// Whether line requires check
        /// </summary>
        [DataMember]
        public bool RequiresCheck { get; set; }

        /// <summary>
        /// Requires check message
        /// </summary>
        [DataMember]
        public string RequiresCheckTooltip { get; set; }

        /// <summary>
        /// List of appointments affecting this checkline
        /// </summary>
        [DataMember]
        public List<int> AppointmentIds { get; set; } = new List<int>();

        /// <summary>
        /// Should we include this line in the invoice
        /// </summary>
        [DataMember]
        public bool IncludeInInvoice { get; set; } = true;

        /// <summary>
        /// Id of the client report has been generated for
        /// </summary>
        [DataMember]
        public int ClientId { get; set; }

        /// <summary>
        /// DocId of service report has been generated for
        /// </summary>
        [DataMember]
        public int ServiceDocumentId { get; set; }

        /// <summary>
        /// Minimal ctor
        /// </summary>
        public FFSInvoicingReportItem()
        {

        }

        /// <summary>
        /// Copy ctor will be useful when creating copies of check information for cancelled days/hours/supersessions etc.
        /// </summary>
        /// <param name="item"></param>
        public FFSInvoicingReportItem(FFSInvoicingReportItem item)
        {
            // This copies every field, so a copy of a check line can be edited without changing
            // the original. Strings are shared, which is safe because they cannot change.
            InvId = item.InvId;
            LineId = item.LineId;
            Name = item.Name;
            NHI = item.NHI;
            ServiceId = item.ServiceId;
            Volume = item.Volume;
            ServiceStart = item.ServiceStart;
            ServiceEnd = item.ServiceEnd;
            LineTotal = item.LineTotal;
            WeeklyPlanned = item.WeeklyPlanned;
            TimesheetHours = item.TimesheetHours;
            RequiresCheck = item.RequiresCheck;
            PreviouslyInvoiced = item.PreviouslyInvoiced;
            RequiresCheckTooltip = item.RequiresCheckTooltip;
            // AppointmentIds gets a new list so that adding or removing ids on the copy leaves the
            // source untouched. A source whose AppointmentIds was set to null makes this throw
            // ArgumentNullException.
            AppointmentIds = new List<int>(item.AppointmentIds);
            // IncludeInInvoice is copied rather than left at its default of true, so a line
            // already left out of the invoice stays left out in the copy.
            IncludeInInvoice = item.IncludeInInvoice;
            ClientId = item.ClientId;
            ServiceDocumentId = item.ServiceDocumentId;
        }
    }
}

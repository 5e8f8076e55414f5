using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One FFS line of an invoice report. It links to the appointments it covers rather than to
    /// claims.
    /// </summary>
    public class FFSInvoiceReportLineEntity
    {
        public FFSInvoiceReportLineEntity()
        {
            LineAppointments = new List<FFSInvoiceReportLineAppointmentEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public string InvId { get; set; }

        /// <summary>
        /// The line number within the invoice, not a key.
        /// </summary>
        public int LineId { get; set; }

        public string Name { get; set; }

        public string NHI { get; set; }

        public string ServiceId { get; set; }

        public double Volume { get; set; }

        public DateTime ServiceStart { get; set; }

        public DateTime ServiceEnd { get; set; }

        public double LineTotal { get; set; }

        public double WeeklyPlanned { get; set; }

        public double TimesheetHours { get; set; }

        public bool RequiresCheck { get; set; }

        public bool IncludeInInvoice { get; set; }

        public virtual ICollection<FFSInvoiceReportLineAppointmentEntity> LineAppointments { get; set; }
    }
}

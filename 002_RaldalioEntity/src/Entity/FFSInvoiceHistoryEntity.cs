using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One FFS invoice line within an invoicing run.
    /// </summary>
    public class FFSInvoiceHistoryEntity
    {
        public int Id { get; set; }

        public int HistoryId { get; set; }

        public virtual InvoiceHistoryEntity History { get; set; }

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
    }
}

using System;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One QUAVAVAN invoice line within an invoicing run.
    /// </summary>
    public class QUAVAVANInvoiceHistoryEntity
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

        /// <summary>
        /// Spelled ServiceID here, unlike ServiceId on the FFS history.
        /// </summary>
        public string ServiceID { get; set; }

        public double Volume { get; set; }

        public DateTime ServiceStart { get; set; }

        public DateTime ServiceEnd { get; set; }

        public double LineTotal { get; set; }
    }
}

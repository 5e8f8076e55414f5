using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One QUAVAVAN line of an invoice report, for one service document of one client.
    /// </summary>
    public class QUAVAVANInvoiceReportLineEntity
    {
        public QUAVAVANInvoiceReportLineEntity()
        {
            LineClaims = new List<QUAVAVANInvoiceReportLineClaimEntity>();
        }

        public int Id { get; set; }

        public int InvoiceReportId { get; set; }

        public virtual InvoiceReportEntity InvoiceReport { get; set; }

        public int ClientId { get; set; }

        public int ServiceDocumentId { get; set; }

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

        public bool IncludeInInvoice { get; set; }

        public virtual ICollection<QUAVAVANInvoiceReportLineClaimEntity> LineClaims { get; set; }
    }
}

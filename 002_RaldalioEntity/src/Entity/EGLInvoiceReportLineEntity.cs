using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One EGL line of an invoice report, for one service document of one client.
    /// </summary>
    public class EGLInvoiceReportLineEntity
    {
        public EGLInvoiceReportLineEntity()
        {
            LineClaims = new List<EGLInvoiceReportLineClaimEntity>();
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

        public string ClientName { get; set; }

        public string NHINumber { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public double Amount { get; set; }

        public bool IncludeInInvoice { get; set; }

        public virtual ICollection<EGLInvoiceReportLineClaimEntity> LineClaims { get; set; }
    }
}

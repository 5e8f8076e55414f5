using Raldalio.Entity.Items;
using System.Collections.Generic;

namespace Raldalio.Entity.ReportingItems.Invoicing
{
    /// <summary>
    /// Although the file is named for QUAVAVAN, this type holds EGL invoice lines and the run log. It
    /// is not a data contract, and Items is not set, so it stays null until filled.
    /// </summary>
    public class EGLInvoicingReportResult
    {
        /// <summary>
        /// Invoice lines
        /// </summary>
        public List<EGLInvoiceReportLine> Items { get; set; }

        /// <summary>
        /// Log of invoicing (just for informative purposes)
        /// </summary>
        public string Log { get; set; }
    }
}

using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Result of FFS generation
    /// </summary>
    [DataContract]
    public class FFSInvoicingReportResult
    {        
        /// <summary>
        /// Invoice lines
        /// </summary>
        [DataMember]
        public List<FFSInvoiceReportLine> Items { get; set; }

        /// <summary>
        /// Report header
        /// </summary>
        [DataMember]
        public FFSHeaderReportItem Header { get; set; }

        /// <summary>
        /// Log of invoicing (just for informative purposes)
        /// </summary>
        [DataMember]
        public string Log { get; set; }
    }
}

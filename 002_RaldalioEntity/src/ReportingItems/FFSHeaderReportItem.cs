using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item for FFSInvoicingReportItem header
    /// </summary>
    [DataContract]
    public class FFSHeaderReportItem
    {
        /// <summary>
        /// Invoice ID
        /// </summary>
        [DataMember]
        public string InvId { get; set; }

        /// <summary>
        /// Provider ID
        /// </summary>
        [DataMember]
        public string Provider { get; set; }

        /// <summary>
        /// Date of invoice generation
        /// </summary>
        [DataMember]
        public DateTime InvDate { get; set; }

        /// <summary>
        /// InvoiceBegin
        /// </summary>
        [DataMember]
        public DateTime InvBegin { get; set; }

        /// <summary>
        /// InvoiceEnd
        /// </summary>
        [DataMember]
        public DateTime InvEnd { get; set; }

        /// <summary>
        /// Invoice total
        /// </summary>
        [DataMember]
        public double InvTotal { get; set; }

        /// <summary>
        /// GST
        /// </summary>
        [DataMember]
        public double GST { get; set; }

        /// <summary>
        /// Total
        /// </summary>
        [DataMember]
        public double Total { get; set; }
    }
}

/*
 * Data-contract result bundling the invoice header, its lines and a text log.
 */
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class QUAVAVANInvoicingReportResult
	{
		/// <summary>
		/// Lines use QUAVAVANInvoiceReportLine, not QUAVAVANInvoicingReportItem.
		/// </summary>
		[DataMember]
		public List<QUAVAVANInvoiceReportLine> Items { get; set; }
		[DataMember]
		public QUAVAVANHeaderReportItem Header { get; set; }
		[DataMember]
		public String Log { get; set; }
	}
}

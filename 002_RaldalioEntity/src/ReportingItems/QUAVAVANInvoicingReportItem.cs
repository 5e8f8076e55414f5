/*
 * Data-contract invoice line tying an invoice id and line number to a person, a service, its
 * volume, period and line total.
 */
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class QUAVAVANInvoicingReportItem
	{
		[DataMember]
		public String InvId { get; set; }
		[DataMember]
		public Int32 LineId { get; set; }
		[DataMember]
		public String NHI { get; set; }
		[DataMember]
		public String ServiceId { get; set; }
		[DataMember]
		public float Volume { get; set; }
		[DataMember]
		public DateTime ServiceStart { get; set; }
		[DataMember]
		public DateTime ServiceEnd { get; set; }
		[DataMember]
		public float LineTotal { get; set; }
		[DataMember]
		public String Name { get; set; }
		/// <summary>
		/// ClientId and ServiceDocumentId link the line back to its client and service document.
		/// </summary>
		[DataMember]
		public Int32 ClientId { get; set; }

		[DataMember]
		public Int32 ServiceDocumentId { get; set; }

		/// <summary>
		/// Serialized together with the line, so every claim in the list becomes part of the
		/// contract payload.
		/// </summary>
		[DataMember]
		public List<ServiceClaim> Claims { get; set; }
	}
}

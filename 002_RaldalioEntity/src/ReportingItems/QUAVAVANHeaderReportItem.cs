/*
 * Data-contract invoice header holding an id, a provider, the invoice date, a billing period and
 * totals.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class QUAVAVANHeaderReportItem
	{
		[DataMember]
		public String InvId { get; set; }
		[DataMember]
		public String Provider { get; set; }
		[DataMember]
		public DateTime InvDate { get; set; }
		[DataMember]
		public DateTime InvBegin { get; set; }
		[DataMember]
		public DateTime InvEnd { get; set; }
		/// <summary>
		/// InvTotal, GST and Total are stored separately. No relation between them is enforced
		/// here.
		/// </summary>
		[DataMember]
		public Double InvTotal { get; set; }
		[DataMember]
		public Double GST { get; set; }
		[DataMember]
		public Double Total { get; set; }
	}
}

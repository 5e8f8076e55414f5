/*
 * Data-contract row for one direct-credit payment journal line: two account numbers, a last name,
 * an amount and a job number.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class DirectCreditPaymentJournalReportItem
	{
		[DataMember]
		public Int32 ChequeAccount { get; set; }
		[DataMember]
		public Int32 AllocationAccountNo { get; set; }
		[DataMember]
		public String LastName { get; set; }
		[DataMember]
		public float Amount { get; set; }
		[DataMember]
		public String JobNo { get; set; }
	}
}

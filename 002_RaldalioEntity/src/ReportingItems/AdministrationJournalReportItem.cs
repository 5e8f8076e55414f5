/*
 * Data-contract row for one administration journal line, carrying account, amount, GST and memo
 * fields.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class AdministrationJournalReportItem
	{
		[DataMember]
		public String JournalNumber { get; set; }
		[DataMember]
		public DateTime Date { get; set; }
		[DataMember]
		public String Memo { get; set; }
		/// <summary>
		/// GSTReporting, Inclusive, IsCredit and IsYearEndAdjustment are strings rather than
		/// booleans, so each serializes as whatever text the producer sets. Amount and GSTAmount
		/// are single-precision floats.
		/// </summary>
		[DataMember]
		public String GSTReporting { get; set; }
		[DataMember]
		public String Inclusive { get; set; }
		[DataMember]
		public Int32 AccountNumber { get; set; }
		[DataMember]
		public String IsCredit { get; set; }
		[DataMember]
		public float Amount { get; set; }
		[DataMember]
		public String Job { get; set; }
		[DataMember]
		public String GSTCode { get; set; }
		[DataMember]
		public float GSTAmount { get; set; }
		[DataMember]
		public String AllocationMemo { get; set; }
		[DataMember]
		public String Category { get; set; }
		[DataMember]
		public String IsYearEndAdjustment { get; set; }
	}
}

/*
 * Data-contract row for one direct support journal line. It has the same members and types as
 * AdministrationJournalReportItem.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class DirectSupportJournalReportItem
	{
		[DataMember]
		public String JournalNumber { get; set; }
		[DataMember]
		public DateTime Date { get; set; }
		[DataMember]
		public String Memo { get; set; }
		[DataMember]
		public String GSTReporting { get; set; }
		[DataMember]
		public String Inclusive { get; set; }
		[DataMember]
		public Int32 AccountNumber { get; set; }
		/// <summary>
		/// IsCredit, like Inclusive and IsYearEndAdjustment, is text rather than a boolean.
		/// </summary>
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

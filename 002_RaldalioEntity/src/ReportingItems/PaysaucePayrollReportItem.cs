/*
 * Data-contract row for one payroll export line: a date, tax number, hours, rate, totals and
 * allowance codes.
 */
using Raldalio.Entity.Items;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class PaysaucePayrollReportItem
	{
		[DataMember]
		public DateTime Date { get; set; }
		/// <summary>
		/// Description only attaches the text "IRDno". The serialized member name stays IRDNO
		/// because DataMember sets no Name.
		/// </summary>
		[DataMember]
		[Description("IRDno")]
		public String IRDNO { get; set; }
		[DataMember]
		public String Factor { get; set; }
		[DataMember]
		public Double Total { get; set; }
		[DataMember]
		[Description("Allowance Code")]
		public String Allowance { get; set; }
		[DataMember]
		public String TH { get; set; }
		[DataMember]
		public Double BankHours { get; set; }
		[DataMember]
		public Double RatePHW { get; set; }

		[DataMember]
		public String RateCode { get; set; }
		[DataMember]
		public String Name { get; set; }

		/// <summary>
		/// PayrollCode holds text, while Code holds the Items.PayrollCode object, so the two can
		/// differ.
		/// </summary>
		[DataMember]
		public String PayrollCode { get; set; }

		[DataMember]
		public Raldalio.Entity.Items.PayrollCode Code { get; set; }

		/// <summary>
		/// Nullable, so a line need not refer to any expense.
		/// </summary>
		[DataMember]
		public int? ExpenseId { get; set; }
	}
}

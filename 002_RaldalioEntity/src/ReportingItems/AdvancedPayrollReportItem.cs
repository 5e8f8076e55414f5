/*
 * Data-contract row for one payroll export line. The DisplayName attributes give the column header
 * text for each flat field.
 */
using Raldalio.Entity.Items;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class AdvancedPayrollReportItem
	{
		[DataMember]
		[DisplayName("Ext. employee ID")]
		public String EmployeeId { get; set; }
		[DataMember]
		[DisplayName("Ext. employee name")]
		public String EmployeeName { get; set; }
		[DataMember]
		[DisplayName("Ext. pay item ID")]
		public String PayItemId { get; set; }
		[DataMember]
		[DisplayName("Ext. pay item description")]
		public String PayItemDescription { get; set; }
		[DataMember]
		[DisplayName("Ext. sub account")]
		public String SubAccount { get; set; }
		[DataMember]
		[DisplayName("Timesheet date")]
		public DateTime TimeSheetDate { get; set; }
		[DataMember]
		[DisplayName("Quantity")]
		public Double Quantity { get; set; }
		[DataMember]
		[DisplayName("Amount")]
		public Double Amount { get; set; }

		/// <summary>
		/// Unlike the members above it, this carries a whole PayrollCode object and has no
		/// DisplayName, so no header text is defined for it.
		/// </summary>
		[DataMember]
		public PayrollCode PayrollCode { get; set; }
	}
}

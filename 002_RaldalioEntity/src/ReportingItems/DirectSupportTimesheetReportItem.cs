/*
 * Data-contract timesheet row of a staff member's appointment type, date, start and end times,
 * duration and mileage.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class DirectSupportTimesheetReportItem
	{
		[DataMember]
		public String StaffName { get; set; }
		[DataMember]
		public String AppointmentType { get; set; }

		[DataMember]
		public DateTime Date { get; set; }

		[DataMember]
		public TimeSpan StartTime { get; set; }

		[DataMember]
		public TimeSpan EndTime { get; set; }

		/// <summary>
		/// Duration is stored as given, not derived here from StartTime and EndTime.
		/// </summary>
		[DataMember]
		public float Duration { get; set; }

		[DataMember]
		public float Mileage { get; set; }
	}
}

/*
 * Data-contract row holding a staff name, a client name and a date, with StartTime and EndTime
 * kept as separate TimeSpan values.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class AcceptingReportItem
	{
		[DataMember]
		public Int32 Id { get; set; }

		[DataMember]
		public String StaffName { get; set; }
		[DataMember]
		public String ClientName { get; set; }
		[DataMember]
		public DateTime Date { get; set; }
		[DataMember]
		public TimeSpan StartTime { get; set; }
		[DataMember]
		public TimeSpan EndTime { get; set; }
	}
}

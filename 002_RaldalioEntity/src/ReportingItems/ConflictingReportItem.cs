/*
 * Plain row pairing a person's name with an appointment id, its date and start and end times,
 * without contract attributes.
 */
using System;

namespace Raldalio.Entity.ReportingItems
{
	public class ConflictingReportItem
	{
		public String FullName { get; set; }
		public Int32 AppointmentId { get; set; }
		public DateTime Date { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
	}
}

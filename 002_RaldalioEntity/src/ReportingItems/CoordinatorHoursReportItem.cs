/*
 * Data-contract row of coordination hours per client and coordinator, set against planned
 * coordination.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class CoordinatorHoursReportItem
	{
		[DataMember]
		public String ClientName { get; set; }
		[DataMember]
		public String Coordinator { get; set; }
		[DataMember]
		public float OtherCoordinationHours { get; set; }
		[DataMember]
		public float TotalCoordinationHours { get; set; }
		[DataMember]
		public float PlannedCoordination { get; set; }
		/// <summary>
		/// Stored as supplied, not derived from the other fields.
		/// </summary>
		[DataMember]
		public float Difference { get; set; }
	}
}

/*
 * Data-contract row of planned and rostered coordination hours per client and coordinator, with
 * office, visit and support-review hour breakdowns.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class CoordinationHoursReportItem
	{
		[DataMember]
		public String ClientName { get; set; }
		[DataMember]
		public String Coordinator { get; set; }
		[DataMember]
		public float PlannedCoordination { get; set; }
		[DataMember]
		public float RosteredCoordination { get; set; }
		/// <summary>
		/// Stored as supplied. It is not computed here from PlannedCoordination and
		/// RosteredCoordination.
		/// </summary>
		[DataMember]
		public float Difference { get; set; }
		[DataMember]
		public float OfficeHours { get; set; }
		[DataMember]
		public float VisitHours { get; set; }
		[DataMember]
		public float CoordinatorSupportReview { get; set; }
		[DataMember]
		public float SLFSupportReview { get; set; }
	}
}

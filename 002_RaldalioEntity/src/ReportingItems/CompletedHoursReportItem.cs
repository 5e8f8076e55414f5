/*
 * Data-contract row comparing planned and rostered hours, both SLF and coordination, per client
 * and service type, with the service line's status and end date.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class CompletedHoursReportItem
	{
		[DataMember]
		public String ClientName { get; set; }
		[DataMember]
		public String Coordinator { get; set; }
		/// <summary>
		/// Nullable, so a row can carry a Coordinator name without an id.
		/// </summary>
		[DataMember]
		public Int32? CoordinatorId { get; set; }
		[DataMember]
		public String ServiceType { get; set; }
		[DataMember]
		public ServiceLineStatus Status { get; set; }
		[DataMember]
		public DateTime EndDate { get; set; }

		[DataMember]
		public Double SLFPlanned { get; set; }
		[DataMember]
		public Double CoordinationPlanned { get; set; }
		[DataMember]
		public Double TotalPlanned { get; set; }
		[DataMember]
		public Double SLFRostered { get; set; }
		[DataMember]
		public Double CoordinationRostered { get; set; }
		[DataMember]
		public Double TotalRostered { get; set; }
		/// <summary>
		/// UnusedHours, Percentage and the totals are stored as given. Nothing here derives them
		/// from the planned and rostered figures, so the producer must keep them consistent.
		/// </summary>
		[DataMember]
		public Double UnusedHours { get; set; }
		[DataMember]
		public Double Percentage { get; set; }

	}
}

/*
 * Data-contract row linking a client, coordinator and goal to its completion text and GoalStatus.
 */
using Raldalio.Shared.Enums.MyPlan;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class GoalCompletionReportItem
	{
		[DataMember]
		public String Client { get; set; }
		[DataMember]
		public String Coordinator { get; set; }
		[DataMember]
		public String Goal { get; set; }
		/// <summary>
		/// Completed is free text, while Status is the typed GoalStatus enum.
		/// </summary>
		[DataMember]
		public String Completed { get; set; }
		[DataMember]
		public GoalStatus Status { get; set; }
	}
}

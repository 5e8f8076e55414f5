/*
 * Data-contract row describing one person's funding: a bank account, a bulk funding type and the
 * rates applied, then totals of funding and administration, spent and remaining amounts, and
 * weekly figures.
 */
using Raldalio.Shared.Enums.Service;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class FundingReportItem
	{
		[DataMember]
		public String FullName { get; set; }
		[DataMember]
		public String BankAccount { get; set; }
		[DataMember]
		public BulkFundingType BulkFundingType { get; set; }

		/// <summary>
		/// Percentage, fee and rate fields are single-precision floats filled in by the producer.
		/// This class applies none of them to any amount.
		/// </summary>
		[DataMember]
		public float AdminPercentage { get; set; }
		[DataMember]
		public float SetupFee { get; set; }
		[DataMember]
		public float SleepoverRate { get; set; }
		[DataMember]
		public float DirectSupportRate { get; set; }
		[DataMember]
		public float MileageRate { get; set; }
		[DataMember]
		public float MaxMileageRate { get; set; }
		[DataMember]
		public float ConsumablesRate { get; set; }
		[DataMember]
		public float PublicHolidayRate { get; set; }
		[DataMember]
		public float CoordinationIncluded { get; set; }
		[DataMember]
		public float CoordinationRate { get; set; }
		[DataMember]
		public float Accrual { get; set; }

		[DataMember]
		public String Notes { get; set; }
		/// <summary>
		/// Totals, spent, left and weekly figures are stored independently. Nothing here keeps
		/// FundingLeft equal to TotalFunding minus FundingSpent, so the producer must keep them
		/// consistent.
		/// </summary>
		[DataMember]
		public float TotalFunding { get; set; }
		[DataMember]
		public float TotalAdministration { get; set; }
		[DataMember]
		public float FundingSpent { get; set; }
		[DataMember]
		public float FundingLeft { get; set; }
		[DataMember]
		public float WeeklyAvailable { get; set; }

		[DataMember]
		public float WeeklySpent { get; set; }
	}
}

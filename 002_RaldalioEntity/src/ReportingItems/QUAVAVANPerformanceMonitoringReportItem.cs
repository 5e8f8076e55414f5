/*
 * Data-contract summary for performance monitoring: an author and a MinDate to MaxDate range, then
 * client counts with matching percentages for support agreements, progress, funding types,
 * complaints, surveys and Maori involvement.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
	[DataContract]
	public class QUAVAVANPerformanceMonitoringReportItem
	{
		[DataMember]
		public String Author { get; set; }

		[DataMember]
		public DateTime MinDate { get; set; }

		[DataMember]
		public DateTime MaxDate { get; set; }

		[DataMember]
		public Int32 ClientTotal { get; set; }

		[DataMember]
		public Int32 NewSupportAgreementsTotal { get; set; }

		/// <summary>
		/// The Double percentages can hold fractions, so 2 of 3 clients can be stored as 66.67.
		/// </summary>
		[DataMember]
		public Double ReviewedSupportAgreementsPercentage { get; set; }

		[DataMember]
		public Double ClientsMakingProgressPercentage { get; set; }

		[DataMember]
		public Int32 DirectFundholdingTotal { get; set; }
		[DataMember]
		public Double DirectFundholdingPercentage { get; set; }

		[DataMember]
		public Int32 FacilitatedBuyingTotal { get; set; }
		[DataMember]
		public Double FacilitatedBuyingPercentage { get; set; }

		[DataMember]
		public Int32 FlexibleSupportTotal { get; set; }
		[DataMember]
		public Double FlexibleSupportPercentage { get; set; }

		[DataMember]
		public Int32 ComplaintsTotal { get; set; }
		/// <summary>
		/// These percentages are Int32, so they hold whole numbers only. Assigning a Double needs
		/// an explicit cast, which discards the fraction, so 66.67 becomes 66.
		/// </summary>
		[DataMember]
		public Int32 ResolvedComplaintsPercentage { get; set; }

		[DataMember]
		public Int32 SatisfactionSurveysTotal { get; set; }
		[DataMember]
		public Int32 SatisfactionSurveysPercentage { get; set; }

		[DataMember]
		public Int32 SatisfiedSurveysTotal { get; set; }
		[DataMember]
		public Int32 SatisfiedSurveysPercentage { get; set; }

		[DataMember]
		public Int32 MaoriTotal { get; set; }
		/// <summary>
		/// Double like the earlier percentages, unlike the Int32 complaint and survey percentages.
		/// </summary>
		[DataMember]
		public Double InvoledMaoriPercentage { get; set; }
	}
}

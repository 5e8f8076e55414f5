/*
 * Represents a dated document on a ServiceLine, holding in one row the fields for several kinds of
 * document, from allocation figures to exit reasons and the closed date. DocumentType also changes
 * how ToString formats the period. WeeksLeft and ServicePeriod derive display values from the
 * stored dates.
 */
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
	[Serializable, DataContract]
	public class ServiceDocument
	{
		public ServiceDocument()
		{
			// DataContractSerializer does not run constructors, so these empty lists exist only
			// for objects created with new; deserialized copies hold only what the payload
			// carried.
			Claims = new List<ServiceClaim>();
            Documents = new List<ServiceDocumentDocument>();
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public int ServiceLineId { get; set; }
		[DataMember]
		public ServiceLine ServiceLine { get; set; }
		[DataMember]
		public DocumentType DocumentType { get; set; }
		[DataMember]
		public string Notes { get; set; }
		[DataMember]
		public DateTime StartDate { get; set; }
		[DataMember]
		public DateTime EndDate { get; set; }
		[DataMember]
		public DateTime ReceiveDate { get; set; }
		[DataMember]
		public DateTime PlanSubmittedDate { get; set; }
		[DataMember]
		public DateTime EffectiveDate { get; set; }
		[DataMember]
		public DateTime ProcessedDate { get; set; }
		[DataMember]
		public float WeeklyHours { get; set; }
		[DataMember]
		public float AnnualAllocation { get; set; }
		[DataMember]
		public float CoordinationHours { get; set; }
		[DataMember]
		public int? Band { get; set; }
		[DataMember]
		public int? DisabilityType { get; set; }
		[DataMember]
		public decimal DailyRate { get; set; }
		[DataMember]
		public string PurchaseUnitCode { get; set; }
		[DataMember]
		public ReasonForExit Reasons { get; set; }
		[DataMember]
		public string OutcomesAchieved { get; set; }
		[DataMember]
		public DateTime ExitLetterSent { get; set; }
		[DataMember]
		public DateTime? ClosedDate { get; set; }
		[DataMember]
		public bool Served { get; set; }
		[DataMember]
		public int TimesServedThisMonth { get; set; }
		[DataMember]
		public int MaxTimesServed { get; set; }
		[DataMember]
		public ICollection<ServiceClaim> Claims { get; set; }
        [DataMember]
        public List<ServiceDocumentDocument> Documents { get; set; }

        /// <summary>
        /// Same text as ToString, exposed as a property.
        /// </summary>
        public string ServicePeriod
		{
			get
			{
				return this.ToString();
			}
		}

		public double WeeksLeft
		{
			get
			{
				// Counts from the later of ProcessedDate and EffectiveDate and rounds part weeks
				// up: 10 days left gives 10/7 ≈ 1.43, so 2. activeDate keeps its time of day while
				// EndDate is truncated, so a noon activeDate leaves 9.5 days. Past EndDate the
				// result is zero or negative: −3 days gives 0, −10 days gives −1.
				DateTime activeDate = ProcessedDate > EffectiveDate ? ProcessedDate : EffectiveDate;
				return Math.Ceiling((EndDate.Date - activeDate).TotalDays / 7);
			}
		}

		public override string ToString()
		{
			// Exit documents show EndDate alone; every other type shows "start - end" in the
			// current culture's short date format.
			if (DocumentType == DocumentType.Exit)
				return this.EndDate.ToShortDateString();

			return this.StartDate.ToShortDateString() + " - " + this.EndDate.ToShortDateString();
		}
	}
}

using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One document of a service line (a plan, a review, an exit, …) covering StartDate to
    /// EndDate, with the claims made against it and the files filed with it.
    /// </summary>
    public class ServiceDocumentEntity
    {
        public ServiceDocumentEntity()
        {
            Claims = new List<ServiceClaimEntity>();
            Documents = new List<ServiceDocumentDocumentEntity>();
        }

        public int Id { get; set; }

        public int ServiceLineId { get; set; }

        public virtual ServiceLineEntity ServiceLine { get; set; }

        public DocumentType DocumentType { get; set; }

        public string Notes { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime ReceiveDate { get; set; }

        public DateTime PlanSubmittedDate { get; set; }

        public DateTime EffectiveDate { get; set; }

        public DateTime ProcessedDate { get; set; }

        public float WeeklyHours { get; set; }

        public float AnnualAllocation { get; set; }

        public float CoordinationHours { get; set; }

        /// <summary>
        /// Only set on an exit document.
        /// </summary>
        public ReasonForExit Reasons { get; set; }

        public string OutcomesAchieved { get; set; }

        public DateTime ExitLetterSent { get; set; }

        public DateTime? ClosedDate { get; set; }

        public bool Served { get; set; }

        public int TimesServedThisMonth { get; set; }

        public int MaxTimesServed { get; set; }

        public virtual ICollection<ServiceClaimEntity> Claims { get; set; }

        public virtual ICollection<ServiceDocumentDocumentEntity> Documents { get; set; }

        /// <summary>
        /// The period the document covers, e.g. "1/07/2024 - 30/06/2025"; an exit document gives
        /// only its end date.
        /// </summary>
        public override string ToString()
        {
            if (DocumentType == DocumentType.Exit)
                return EndDate.ToShortDateString();
            return StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString();
        }
    }
}

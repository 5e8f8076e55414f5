using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// One service of a client, from Start to End, with its documents and funding. An End of
    /// DateTime.MinValue means no end is set yet.
    /// </summary>
    [Serializable, DataContract]
    public class ServiceLine
    {
        public ServiceLine()
        {
            Documents = new List<ServiceDocument>();
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public int ServiceTypeId { get; set; }

        [DataMember]
        public ServiceType ServiceType { get; set; }

        [DataMember]
        public int NASCId { get; set; }

        [DataMember]
        public NASC NASC { get; set; }

        [DataMember]
        public string NascCoordinator { get; set; }

        [DataMember]
        public string NascEmail { get; set; }

        [DataMember]
        public ServiceLineStatus Status { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public DateTime ReferralDate { get; set; }

        [DataMember]
        public DateTime LastPlanSubmitted { get; set; }

        [DataMember]
        public DateTime ExitProcessedDate { get; set; }

        [DataMember]
        public float CurrentHours { get; set; }

        [DataMember]
        public float CurrentCoordinationHours { get; set; }

        [DataMember]
        public List<ServiceDocument> Documents { get; set; }

        [DataMember]
        public ServiceLineFunding Funding { get; set; }

        /// <summary>
        /// True while today falls inside the line; the status is not read.
        /// </summary>
        public bool Active()
        {
            return InActiveDate(DateTime.Now);
        }

        /// <summary>
        /// True when the day of date falls from Start to End, both days included; an unset End
        /// leaves the line open.
        /// </summary>
        public bool InActiveDate(DateTime date)
        {
            return Start.Date <= date.Date && (End == DateTime.MinValue || date.Date <= End.Date);
        }

        /// <summary>
        /// The document in force on the day of date: of the documents whose StartDate..EndDate
        /// holds that day, the one received last. Exit and termination documents only end a line
        /// and are never current. Null when none holds the day.
        /// </summary>
        public ServiceDocument GetCurrentServiceDocument(DateTime date)
        {
            return PeriodDocuments().Where(p => p.StartDate.Date <= date.Date && date.Date <= p.EndDate.Date)
                                    .OrderByDescending(p => p.ReceiveDate).FirstOrDefault();
        }

        /// <summary>
        /// The document that ends last, exit and termination documents left out; null when there
        /// is none.
        /// </summary>
        public ServiceDocument GetLastServiceDocument()
        {
            return PeriodDocuments().OrderByDescending(p => p.EndDate).ThenByDescending(p => p.ReceiveDate).FirstOrDefault();
        }

        /// <summary>
        /// The allocation of the line's funding documents less every claim made against its
        /// documents; documents or claims not loaded count as none.
        /// </summary>
        public double GetRemainingFunding()
        {
            if (Documents == null)
                return 0;

            double allocated = Documents.Where(p => p.DocumentType == DocumentType.Funding).Sum(p => (double)p.AnnualAllocation);
            double claimed = Documents.Where(p => p.Claims != null).SelectMany(p => p.Claims).Sum(p => p.Amount);
            return allocated - claimed;
        }

        private IEnumerable<ServiceDocument> PeriodDocuments()
        {
            return (Documents ?? new List<ServiceDocument>()).Where(p => p.DocumentType != DocumentType.Exit && p.DocumentType != DocumentType.Termination);
        }
    }
}

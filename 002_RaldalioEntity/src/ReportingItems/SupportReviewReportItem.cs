using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Reporting item entity holding a single record of Review + last/next date
    /// </summary>
    [DataContract]
    public class SupportReviewReportItem
    {
        /// <summary>
        /// Staff name
        /// </summary>
        [DataMember]
        public string StaffName { get; set; }

        /// <summary>
        /// Client name
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// Last review date
        /// </summary>
        [DataMember]
        public DateTime? LastReviewDate { get; set; }

        /// <summary>
        /// Next review date
        /// </summary>
        [DataMember]
        public DateTime? NextReviewDate { get; set; }

        /// <summary>
        /// Name of the coordinator
        /// </summary>
        [DataMember]
        public string Coordinator { get; set; }
    }
}

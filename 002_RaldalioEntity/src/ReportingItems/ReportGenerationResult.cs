using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Information about a client skipped during report generation
    /// </summary>
    [DataContract]
    public class SkippedClientInfo
    {        
        /// <summary>
        /// Client Id
        /// </summary>
        [DataMember]
        public int ClientId { get; set; }

        /// <summary>
        /// Client Full Name
        /// </summary>
        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// Reason why client was skipped
        /// </summary>
        [DataMember]
        public Shared.Enums.Service.ReportSkipReason Reason { get; set; }
    }

    /// <summary>
    /// Pairs the claims worked out for one client with an optional reason to skip. Claims starts as
    /// an empty list, so callers can add to it or count it without a null check.
    /// </summary>
    public class ClaimCalculationResult<TClaim>
    {
        public List<TClaim> Claims { get; set; } = new List<TClaim>();

        /// <summary>
        /// Null means nothing was skipped. When it is set, Claims may still hold entries, so check
        /// this value rather than relying on an empty list.
        /// </summary>
        public Shared.Enums.Service.ReportSkipReason? SkipReason { get; set; }
    }

    /// <summary>
    /// Entity meant to be the return value of a service report
    /// </summary>
    /// <typeparam name="T">The type of item contained in those reports</typeparam>
    [DataContract]
    public class ReportGenerationResult<T>
    {
        /// <summary>
        /// Constructor for report gen result
        /// </summary>
        public ReportGenerationResult()
        {
            // Both lists are created here so that a report with nothing to return hands back empty
            // lists, not null. A data contract deserializer does not run this constructor, so a
            // received result may still have null lists.
            Items = new List<T>();
            SkippedClients = new List<SkippedClientInfo>();
        }

        /// <summary>
        /// Items returned by a report
        /// </summary>
        [DataMember]
        public List<T> Items { get; set; }

        /// <summary>
        /// Any skipped clients
        /// </summary>
        [DataMember]
        public List<SkippedClientInfo> SkippedClients { get; set; }

        /// <summary>
        /// Log returned, contains all the weird stuff that you might want to see at some point
        /// </summary>
        [DataMember]
        public string Log { get; set; }
    }
}

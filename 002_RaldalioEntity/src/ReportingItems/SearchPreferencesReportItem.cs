using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Parameters of a search preference lookup
    /// </summary>
    [DataContract]
    public class SearchPreferenceParametersItem
    {
        /// <summary>
        /// Client Id
        /// </summary>
        [DataMember]
        public int ClientId { get; set; }

        /// <summary>
        /// Date for availability lookup
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// TimeSpan for availability lookup
        /// </summary>
        [DataMember]
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// TimeSpan for availability lookup
        /// </summary>
        [DataMember]
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Zone for lookup
        /// </summary>
        [DataMember]
        public SearchZone Zone { get; set; }

        /// <summary>
        /// Gender search lookup
        /// </summary>
        [DataMember]
        public SearchGender Gender { get; set; }

        /// <summary>
        /// Ethnic search lookup
        /// </summary>
        [DataMember]
        public SearchEthnicity Ethnicity { get; set; }
    }

    /// <summary>
    /// Report item for a single searchPreference -> service line -> staff entry
    /// </summary>
    [DataContract]
    public class SearchPreferencesReportItem
    {        
        /// <summary>
        /// Full name of the staff - probably the main point of using this entry
        /// </summary>
        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// Gender of the staff
        /// </summary>
        [DataMember]
        public Gender Gender { get; set; }

        /// <summary>
        /// Zone the staff belongs to
        /// </summary>
        [DataMember]
        public Zone Zone { get; set; }

        /// <summary>
        /// Whether said staff had availability overlaps
        /// </summary>
        [DataMember]
        public bool Overlapped { get; set; }

        /// <summary>
        /// whether staff was unavailable
        /// </summary>
        [DataMember]
        public bool Unavailable { get; set; }

        /// <summary>
        /// Whether staff knows the client
        /// </summary>
        [DataMember]
        public bool KnowsClient { get; set; }
    }

    /// <summary>
    /// This class is internal and has no members, so it adds nothing to the contract; use
    /// SearchPreferencesReportItem for report rows.
    /// </summary>
    [DataContract]
    internal class SerachPreferenceReportItem
    {
    }
}

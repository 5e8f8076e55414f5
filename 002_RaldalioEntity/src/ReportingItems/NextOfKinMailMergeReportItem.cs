using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Report item of NextOfKin mail merge report
    /// </summary>
    [DataContract]
    public class NextOfKinMailMergeReportItem
    {
        /// <summary>
        /// Name of the client this data belongs to
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// First name of nok
        /// </summary>
        [DataMember]
        public string FirstName { get; set; }

        /// <summary>
        /// Last name of nok
        /// </summary>
        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Relationship of nok
        /// </summary>
        [DataMember]
        public string Relationship { get; set; }

        /// <summary>
        /// Email of nok
        /// </summary>
        [DataMember]
        public string email { get; set; }

        /// <summary>
        /// Type of contact for nok
        /// </summary>
        [DataMember]
        public ContactOrder ContactType { get; set; }
    }
}

/*
 * Serializable record of one support need on a domain item, saying who gives the support, how, and
 * for how many hours.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items {
    [Serializable]
    [DataContract]
    public class DomainSupportNeeds {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int DomainItemId { get; set; }

        [DataMember]
        public string WhoWillSupportYou { get; set; }
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string HowWillYouBeSupported { get; set; }

        /// <summary>
        /// A float, so fractional hours such as 1.5 are allowed.
        /// </summary>
        [DataMember]
        public float HourRequired { get; set; }
    }
}

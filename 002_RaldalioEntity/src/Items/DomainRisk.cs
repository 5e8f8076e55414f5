/*
 * Serializable record of one risk on a domain item, with probability and severity ratings and text
 * on its triggers, the symptoms to watch for, support guidance and emergency procedures.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items {
    [Serializable]
    [DataContract]
    public class DomainRisk {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Holds the owning DomainItem's Id. Nothing here sets it, so it is 0 until assigned.
        /// </summary>
        [DataMember]
        public int DomainItemId { get; set; }

        [DataMember]
        public string WhatIsTheRisk { get; set; }

        [DataMember]
        public string EmergencyProcudures { get; set; }

        [DataMember]
        public RiskProbability RiskProbability { get; set; }

        [DataMember]
        public RiskSeverity RiskSeverity { get; set; }

        [DataMember]
        public string Trigger { get; set; }
        [DataMember]
        public string SymptomsToWatchFor { get; set; }

        [DataMember]
        public string SupportGuidance { get; set; }
    }
}

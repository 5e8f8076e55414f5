/*
 * Holds one risk recorded against a domain item: what the risk is, its triggers, symptoms,
 * emergency procedures and support guidance, and its probability and severity as enums.
 */
using Raldalio.Shared.Enums.NeedsAndRisk;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    public class DomainRiskEntity
    {
        public DomainRiskEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int DomainItemId { get; set; }

        /// <summary>
        /// DomainItem has no DataMember, so serializing a risk stops at DomainItemId instead of
        /// following the reference back to the item whose Risks list holds it.
        /// </summary>
        public DomainItemEntity DomainItem { get; set; }

        [DataMember]
        public string WhatIsTheRisk { get; set; }

        [DataMember]
        public string EmergencyProcudures { get; set; }

        [DataMember]
        public string Trigger { get; set; }

        [DataMember]
        public string SymptomsToWatchFor { get; set; }

        [DataMember]
        public string SupportGuidance { get; set; }

        [DataMember]
        public RiskProbability RiskProbability { get; set; }

        [DataMember]
        public RiskSeverity RiskSeverity { get; set; }
    }
}

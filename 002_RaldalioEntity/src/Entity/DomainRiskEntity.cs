using Raldalio.Shared.Enums.NeedsAndRisk;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One risk attached to a single domain item through DomainItemId. Probability and severity are
    /// set independently.
    /// </summary>
    [DataContract]
    public class DomainRiskEntity
    {
        public DomainRiskEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public int DomainItemId { get; set; }

        public DomainItemEntity DomainItem { get; set; }

        public string WhatIsTheRisk { get; set; }

        /// <summary>
        /// Keep the spelling, because other code binds to this exact property name.
        /// </summary>
        public string EmergencyProcudures { get; set; }

        public string Trigger { get; set; }

        public string SymptomsToWatchFor { get; set; }

        public string SupportGuidance { get; set; }

        public RiskProbability RiskProbability { get; set; }

        public RiskSeverity RiskSeverity { get; set; }
    }
}

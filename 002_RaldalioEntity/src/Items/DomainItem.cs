/*
 * Serializable records for a person's domain items, each holding risks, support needs, a domain
 * category, support level and type, and background text. Four derived items add their own
 * category-specific Type and a DomianId copied from the owning domain object's UserId. Their
 * two-argument constructors build a ready item with empty lists, empty background, and DomainTypes
 * fixed to the subclass's category, so the tag and the runtime type agree. Data contracts carry
 * the records when they are serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.NeedsAndRisk;

namespace Raldalio.Entity.Items {
    /// <summary>
    /// IsReference = true makes the DataContractSerializer write each shared instance once and
    /// refer back to it, so an item reached from several places comes back as one object. The
    /// KnownType list lets a member declared as DomainItem carry any registered subclass.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ChoiceControlDomainItem))]
    [KnownType(typeof(CommunitySocialDomainItem))]
    [KnownType(typeof(CulturalRelationshipsDomainItem))]
    [KnownType(typeof(DailyLivingDomainItem))]
    [KnownType(typeof(EmotionalBehaviourWellbeingDomainItem))]
    [KnownType(typeof(EmploymentDomainItem))]
    [KnownType(typeof(LivingSituationDomainItem))]
    [KnownType(typeof(PhysicalHealthDomainItem))]
    public class DomainItem {
        /// <summary>
        /// Starts both collections empty so callers can add without null checks. The
        /// DataContractSerializer does not run constructors, so after deserialization a list
        /// missing from the payload stays null.
        /// </summary>
        public DomainItem() {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public List<DomainRisk> Risks { get; set; }

        [DataMember]
        public List<DomainSupportNeeds> SupportNeeds { get; set; }

        /// <summary>
        /// Category tag, which the two-argument subclass constructors set to their own category so
        /// it can be read without a type check.
        /// </summary>
        [DataMember]
        public DomainType DomainTypes { get; set; }

        [DataMember]
        public LevelOfSupport LevelOfSupport { get; set; }

        [DataMember]
        public TypeOfSupport TypeOfSupport { get; set; }

        /// <summary>
        /// Left null by parameterless construction but set to an empty string by the two-argument
        /// constructors.
        /// </summary>
        [DataMember]
        public string Background { get; set; }

    }

    [Serializable]
    [DataContract]
    public class EmotionalBehaviourWellbeingDomainItem : DomainItem {
        public EmotionalBehaviourWellbeingDomainItem() {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
        }
        /// <summary>
        /// Builds a new item of one type under the given domain. Reading domain.UserId means a null
        /// domain throws. LevelOfSupport and TypeOfSupport stay at their enum defaults.
        /// </summary>
        public EmotionalBehaviourWellbeingDomainItem(EmotionalBehaviourWellbeingDomain domain, EmotionalBehaviourWellbeingType type) {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
            Type = type;
            DomainTypes = DomainType.EmotionalBehaviourWellbeing;
            Background = string.Empty;
            // DomianId takes the domain's UserId value.
            DomianId = domain.UserId;
        }
        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public EmotionalBehaviourWellbeingType Type { get; set; }
    }

    [Serializable]
    [DataContract]
    public class EmploymentDomainItem : DomainItem {
        public EmploymentDomainItem() {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
        }
        /// <summary>
        /// Same pattern as the other two-argument constructors, tagging the item EmploymentDomain.
        /// </summary>
        public EmploymentDomainItem(EmploymentDomain domain, EmploymentDomainType type) {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
            Type = type;
            DomainTypes = DomainType.EmploymentDomain;
            Background = string.Empty;
            DomianId = domain.UserId;
        }
        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public EmploymentDomainType Type { get; set; }
    }

    [Serializable]
    [DataContract]
    public class LivingSituationDomainItem : DomainItem {
        public LivingSituationDomainItem() {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
        }
        public LivingSituationDomainItem(LivingSituationDomain domain, LivingSituationType type) {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
            Type = type;
            DomainTypes = DomainType.LivingSituationDomain;
            Background = string.Empty;
            DomianId = domain.UserId;
        }
        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public LivingSituationType Type { get; set; }
    }

    [Serializable]
    [DataContract]
    public class PhysicalHealthDomainItem : DomainItem {
        public PhysicalHealthDomainItem() {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
        }
        public PhysicalHealthDomainItem(PhysicalHealthDomain domain, PhysicalHealthType type) {
            Risks = new List<DomainRisk>();
            SupportNeeds = new List<DomainSupportNeeds>();
            Type = type;
            DomainTypes = DomainType.PhysicalHealth;
            Background = string.Empty;
            DomianId = domain.UserId;
        }
        [DataMember]
        public int DomianId { get; set; }

        [DataMember]
        public PhysicalHealthType Type { get; set; }
    }
}

/*
 * Base class for the eight domain item kinds named in its KnownType attributes; each item holds an
 * Id, lists of risks and support needs, level and type of support, and background text. KnownType
 * lets DataContractSerializer accept any of those subclasses where a DomainItemEntity is declared.
 */
using Raldalio.Shared.Enums.NeedsAndRisk;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [KnownType(typeof(ChoiceControlDomainItemEntity))]
    [KnownType(typeof(CommunitySocialDomainItemEntity))]
    [KnownType(typeof(CulturalRelationshipsDomainItemEntity))]
    [KnownType(typeof(DailyLivingDomainItemEntity))]
    [KnownType(typeof(EmotionalBehaviourWellbeingDomainItemEntity))]
    [KnownType(typeof(EmploymentDomainItemEntity))]
    [KnownType(typeof(LivingSituationDomainItemEntity))]
    [KnownType(typeof(PhysicalHealthDomainItemEntity))]
    [DataContract]
    public abstract class DomainItemEntity
    {
        /// <summary>
        /// Starting both lists empty lets code such as MyLifeEntity.HasRisks read Risks.Count on a
        /// newly constructed item without a null check.
        /// </summary>
        public DomainItemEntity()
        {
            Risks = new List<DomainRiskEntity>();
            SupportNeeds = new List<DomainSupportNeedsEntity>();
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public List<DomainRiskEntity> Risks { get; set; }

        [DataMember]
        public List<DomainSupportNeedsEntity> SupportNeeds { get; set; }

        /// <summary>
        /// DomainTypes has no DataMember, so it is left out when the item is serialized.
        /// </summary>
        public DomainType DomainTypes { get; set; }

        [DataMember]
        public LevelOfSupport LevelOfSupport { get; set; }

        [DataMember]
        public TypeOfSupport TypeOfSupport { get; set; }

        [DataMember]
        public string Background { get; set; }
    }
}

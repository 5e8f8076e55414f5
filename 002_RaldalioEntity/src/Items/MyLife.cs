using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Root of one person's life assessment; each area links back to it through its MyLife
    /// property, so IsReference keeps the cycle from looping the serializer.
    /// </summary>
    [Serializable, DataContract(IsReference = true)]
    public class MyLife
    {
        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public ChoiceControlDomain ChoiceControlDomain { get; set; }

        [DataMember]
        public CommunitySocialDomain CommunitySocialDomain { get; set; }

        [DataMember]
        public CulturalRelationshipsDomain CulturalRelationshipsDomain { get; set; }

        [DataMember]
        public DailyLivingDomain DailyLivingDomain { get; set; }

        [DataMember]
        public EmotionalBehaviourWellbeingDomain EmotionalBehaviourWellbeingDomain { get; set; }

        [DataMember]
        public EmploymentDomain EmploymentDomain { get; set; }

        [DataMember]
        public LivingSituationDomain LivingSituationDomain { get; set; }

        [DataMember]
        public PhysicalHealthDomain PhysicalHealthDomain { get; set; }
    }
}

/*
 * Holds the emotional, behaviour and wellbeing section of a MyLife record, keyed by UserId, with
 * Strengths and Outcomes text and the section's items; Clone returns
 * EntityHelper.ShallowCopyEntity's copy.
 */
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class EmotionalBehaviourWellbeingDomainEntity
    {
        public EmotionalBehaviourWellbeingDomainEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual MyLifeEntity MyLife { get; set; }

        public string Strengths { get; set; }

        public string Outcomes { get; set; }

        public List<EmotionalBehaviourWellbeingDomainItemEntity> Items { get; set; }
    }
}

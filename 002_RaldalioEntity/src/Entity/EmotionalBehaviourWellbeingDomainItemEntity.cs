/*
 * Domain item for the emotional, behaviour and wellbeing section; DomianId and Domain point to the
 * owning section and Type classifies the item within it.
 */
using System;

namespace Raldalio.Entity.Entity
{
    public class EmotionalBehaviourWellbeingDomainItemEntity : DomainItemEntity
    {
        /// <summary>
        /// Returns EntityHelper.ShallowCopyEntity's copy typed as this subclass rather than the
        /// base.
        /// </summary>
        public EmotionalBehaviourWellbeingDomainItemEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int DomianId { get; set; }

        public EmotionalBehaviourWellbeingDomainEntity Domain { get; set; }

        public Raldalio.Shared.Enums.NeedsAndRisk.EmotionalBehaviourWellbeingType Type { get; set; }
    }
}

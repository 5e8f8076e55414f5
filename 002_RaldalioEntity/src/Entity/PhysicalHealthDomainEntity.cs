/*
 * Holds the physical-health section of a MyLife record, keyed by UserId, with free-text Strengths
 * and Outcomes and the section's items; Clone returns EntityHelper.ShallowCopyEntity's copy.
 */
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class PhysicalHealthDomainEntity
    {
        public PhysicalHealthDomainEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual MyLifeEntity MyLife { get; set; }

        public string Strengths { get; set; }

        public string Outcomes { get; set; }

        public List<PhysicalHealthDomainItemEntity> Items { get; set; }
    }
}

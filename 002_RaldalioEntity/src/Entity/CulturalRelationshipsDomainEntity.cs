/*
 * Holds the cultural and relationships section of a MyLife record, keyed by UserId, with Strengths
 * and Outcomes text, the InvolvedWithFamliy flag and the section's items; Clone returns
 * EntityHelper.ShallowCopyEntity's copy.
 */
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class CulturalRelationshipsDomainEntity
    {
        public CulturalRelationshipsDomainEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual MyLifeEntity MyLife { get; set; }

        public string Strengths { get; set; }

        public string Outcomes { get; set; }

        public bool InvolvedWithFamliy { get; set; }

        public List<CulturalRelationshipsDomainItemEntity> Items { get; set; }
    }
}

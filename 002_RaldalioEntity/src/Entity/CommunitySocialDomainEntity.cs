/*
 * Holds the community and social section of a MyLife record, keyed by UserId: Strengths and
 * Outcomes text, the communityParticipation flag, a ParticipationStatus enum that nothing here
 * ties to that flag, and the section's items.
 */
using Raldalio.Shared.Enums.NeedsAndRisk;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class CommunitySocialDomainEntity
    {
        /// <summary>
        /// Returns the result of EntityHelper.ShallowCopyEntity, typed as this class.
        /// </summary>
        public CommunitySocialDomainEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual MyLifeEntity MyLife { get; set; }

        public string Strengths { get; set; }

        public string Outcomes { get; set; }

        public bool communityParticipation { get; set; }

        public MyLifeCommunityParticipation ParticipationStatus { get; set; }

        public List<CommunitySocialDomainItemEntity> Items { get; set; }
    }
}

/*
 * Holds the employment section of a MyLife record, keyed by UserId: Strengths and Outcomes text,
 * two flag-and-status pairs for working and studying whose enums nothing here ties to their flags,
 * and the section's items.
 */
using Raldalio.Shared.Enums.NeedsAndRisk;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class EmploymentDomainEntity
    {
        /// <summary>
        /// Returns the result of EntityHelper.ShallowCopyEntity, typed as this class.
        /// </summary>
        public EmploymentDomainEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual MyLifeEntity MyLife { get; set; }

        public string Strengths { get; set; }

        public string Outcomes { get; set; }

        public bool CurrentlyWorking { get; set; }

        public MyLifeEmploymentStatus EmploymentStatus { get; set; }

        public bool CurrentlyStudying { get; set; }

        public MyLifeStudyStatus StudyStatus { get; set; }

        public List<EmploymentDomainItemEntity> Items { get; set; }
    }
}

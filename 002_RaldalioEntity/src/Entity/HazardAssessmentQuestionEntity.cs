using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    public class HazardAssessmentQuestionEntity
    {
        public HazardAssessmentQuestionEntity()
        {
            Assessments = new List<HazardAssessmentEntity>();
        }

        public HazardAssessmentQuestionEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Question { get; set; }

        /// <summary>
        /// An expanding question asks for a longer answer as well (ExpandedAnswer).
        /// </summary>
        public bool Expand { get; set; }

        /// <summary>
        /// An archived question stays in the table so answers that use it still resolve.
        /// </summary>
        public bool Archive { get; set; }

        public virtual ICollection<HazardAssessmentEntity> Assessments { get; set; }
    }
}

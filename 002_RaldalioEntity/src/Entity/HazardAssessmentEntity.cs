using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// The hazard assessment of one client, keyed by the user's Id: the questions asked and the
    /// answers given.
    /// </summary>
    public class HazardAssessmentEntity
    {
        public HazardAssessmentEntity()
        {
            Questions = new List<HazardAssessmentQuestionEntity>();
            Answers = new List<HazardAssessmentAnswerEntity>();
        }

        public HazardAssessmentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        public virtual ICollection<HazardAssessmentQuestionEntity> Questions { get; set; }

        public virtual ICollection<HazardAssessmentAnswerEntity> Answers { get; set; }
    }
}

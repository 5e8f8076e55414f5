using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One answer to one question of a hazard assessment.
    /// </summary>
    public class HazardAssessmentAnswerEntity
    {
        public HazardAssessmentAnswerEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        /// <summary>
        /// The key of the assessment, which is its client's UserId.
        /// </summary>
        public int HazardAssessmentId { get; set; }

        [ForeignKey("HazardAssessmentId")]
        public virtual HazardAssessmentEntity HazardAssessment { get; set; }

        public int QuestionId { get; set; }

        public virtual HazardAssessmentQuestionEntity Question { get; set; }

        public string Answer { get; set; }

        public string ExpandedAnswer { get; set; }

        public int UpdatedById { get; set; }

        public virtual UserEntity UpdatedBy { get; set; }

        public DateTime LastUpdated { get; set; }
    }
}

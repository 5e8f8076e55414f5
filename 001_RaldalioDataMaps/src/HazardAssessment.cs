/*
 * Maps hazard assessments, their questions and the answers given. Assessments and questions are
 * linked many-to-many through a separate join table, and each answer is tied to one question and
 * to the user who updated it.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    internal class HazardAssessmentAnswerMap : EntityTypeConfiguration<HazardAssessmentAnswerEntity>
    {
        public HazardAssessmentAnswerMap()
        {
            this.ToTable("hazardassessmentanswers");

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Question)
                .WithMany()
                .HasForeignKey(p => p.QuestionId);

            // UpdatedBy is required, so an answer cannot be saved without a non-null UpdatedById.
            this.HasRequired(p => p.UpdatedBy)
                .WithMany()
                .HasForeignKey(p => p.UpdatedById);
        }
    }

    internal class HazardAssessmentQuestionsMap : EntityTypeConfiguration<HazardAssessmentQuestionEntity>
    {
        public HazardAssessmentQuestionsMap()
        {
            this.ToTable("hazardassessmentquestions");

            this.HasKey(p => p.Id);
        }
    }

    internal class HazardAssessmentMap : EntityTypeConfiguration<HazardAssessmentEntity>
    {
        public HazardAssessmentMap()
        {
            this.ToTable("hazardassessments");

            // Keying on UserId allows at most one assessment per user id value.
            this.HasKey(p => p.UserId);

            this.HasMany(p => p.Questions)
                .WithMany(p => p.Assessments)
                .Map(p =>
                {
                    // In the join table, AssessmentRefId holds the assessment key and
                    // QuestionRefId holds the question key.
                    p.MapLeftKey("AssessmentRefId");
                    p.MapRightKey("QuestionRefId");
                    p.ToTable("hazardassessmentquestionsmap");
                });
        }
    }
}

/*
 * Exposes hazard assessments, with their questions and answers, as a WCF service, mapping between
 * contract types and Entity Framework entities through Mapper. Each method opens and disposes its
 * own context, so no state carries over between calls. Assessments are looked up by UserId: an
 * update deletes the stored one and inserts the new one, and GetHazardAssessment saves a blank
 * assessment when none exists. Question and answer updates insert when Id is 0, otherwise
 * overwrite the row, and audit with a snapshot taken before saving.
 */
namespace Raldalio.WCF.Services
{
    using Extensions;
    using Raldalio.Data;
    using Raldalio.Entity;
    using Raldalio.Entity.Entity;
    using Raldalio.Entity.Items;
    using Raldalio.Shared.Enums.General;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Activation;

    /// <summary>
    /// PerCall gives each request a fresh instance, and IncludeExceptionDetailInFaults sends server
    /// exception details back to the client inside faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    [AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    public class HazardAssessmentService : Contracts.IHazardAssessmentContract
    {
        /// <summary>
        /// Replaces the user's assessment rather than editing it: the stored row is marked deleted,
        /// a newly mapped copy is added, and one SaveChanges commits both together with the audit
        /// entry.
        /// </summary>
        public void UpdateHazardAssessment(HazardAssessment item, int auditUserId)
        {
            using (var dbContext = DbContextFactory.Create())
            {
                // User is included so the clone passed to the audit carries the related user.
                var orig = (from n in dbContext.HazardAssessments.Include(p => p.User)
                            where n.UserId == item.UserId
                            select n).FirstOrDefault();

                if (orig != null)
                    dbContext.Entry(orig).State = EntityState.Modified;

                // This second state assignment overrides Modified, so the tracked row ends up
                // deleted.
                if (orig != null)
                    dbContext.Entry(orig).State = EntityState.Deleted;

                if (item != null)
                {
                    dbContext.HazardAssessments.Add(Mapper.MapHazardAssessment(item));
                }

                // The snapshot of orig is the audit's before value; item is mapped again for the
                // after value, separate from the entity added above.
                AuditTrail.Audit(dbContext, auditUserId, null, null, item.UserId, AuditObject.utblAssessmentHazards, Shared.Enums.General.AuditType.Update, orig?.Clone(), Mapper.MapHazardAssessment(item));
                dbContext.SaveChanges();
            }
        }

        public HazardAssessment GetHazardAssessment(int userId)
        {
            HazardAssessment item = null;

            using (var dbContext = DbContextFactory.Create())
            {
                // Questions and Answers are eagerly included because the mapped result is used
                // after the context is disposed, when lazy loading is no longer possible.
                item = Mapper.MapHazardAssessment((from n in dbContext.HazardAssessments.Include(p => p.Questions).Include(p => p.Answers)
                                                   where n.UserId == userId
                                                   select n
                                                  ).SingleOrDefault());

                // With no stored assessment, a blank one is built from the user row and saved
                // through UpdateHazardAssessment, which opens its own context. The userId doubles
                // as the audit user, and the unsaved-in-this-context item is what gets returned.
                if (item == null)
                {
                    var user = Mapper.MapUser((from n in dbContext.Users
                                               where n.Id == userId
                                               select n
                                              ).SingleOrDefault());
                    item = new HazardAssessment { UserId = userId, User = user };
                    UpdateHazardAssessment(item, userId);
                }
            }

            return item;
        }

        /// <summary>
        /// Returns the question's Id, which for a new question is the key generated on insert.
        /// </summary>
        public int UpdateHazardAssessmentQuestion(HazardAssessmentQuestion question, int auditUserId)
        {
            var entity = Mapper.MapHazardAssessment(question);

            using (var dbContext = DbContextFactory.Create())
            {
                // An Id of 0 means new: SaveChanges runs before the audit so entity.Id already
                // holds the database key, e.g. 0 becomes the generated value that is then audited
                // and returned.
                if (entity.Id == 0)
                {
                    dbContext.HazardAssessmentQuestions.Add(entity);
                    dbContext.SaveChanges();
                    AuditTrail.Audit(dbContext, auditUserId, null, null, entity.Id, AuditObject.Hazards, AuditType.New);
                }
                else
                {

                    // AsNoTracking keeps this snapshot out of the context, so attaching entity
                    // with the same key below does not clash with an already tracked copy.
                    var orig = (from n in dbContext.HazardAssessmentQuestions.AsNoTracking()
                                where n.Id == entity.Id
                                select n).SingleOrDefault().Clone();

                    // Setting Modified on the detached entity attaches it and marks every scalar
                    // property changed, so the whole row is overwritten with the client's values.
                    dbContext.Entry(entity).State = EntityState.Modified;
                    dbContext.SaveChanges();
                    AuditTrail.Audit(dbContext, auditUserId, null, null, entity.Id, AuditObject.Hazards, AuditType.Update, orig, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Same insert-or-overwrite flow as questions, but each saved answer is stamped with the
        /// time and the updating user first.
        /// </summary>
        public int UpdateHazardAssessmentAnswer(HazardAssessmentAnswer answer, int auditUserId)
        {
            var entity = Mapper.MapHazardAssessment(answer);

            using (var dbContext = DbContextFactory.Create())
            {
                // The user row for auditUserId supplies UpdatedById, so the stamp matches the id
                // used in the audit entry.
                var auditUser = (from n in dbContext.Users
                                 where n.Id == auditUserId
                                 select n).SingleOrDefault();
                // DateTime.Now records server local time, not UTC.
                entity.LastUpdated = System.DateTime.Now;
                entity.UpdatedById = auditUser.Id;

                if (entity.Id == 0)
                {
                    dbContext.HazardAssessmentAnswers.Add(entity);
                    dbContext.SaveChanges();
                    AuditTrail.Audit(dbContext, auditUserId, null, null, entity.Id, AuditObject.Hazards, AuditType.New);
                }
                else
                {

                    var orig = (from n in dbContext.HazardAssessmentAnswers.AsNoTracking()
                                where n.Id == entity.Id
                                select n).SingleOrDefault().Clone();

                    dbContext.Entry(entity).State = EntityState.Modified;
                    dbContext.SaveChanges();
                    AuditTrail.Audit(dbContext, auditUserId, null, null, entity.Id, AuditObject.Hazards, AuditType.Update, orig, entity);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// ToList materializes the rows before Select, so Mapper runs in memory instead of being
        /// translated into SQL.
        /// </summary>
        public List<HazardAssessmentQuestion> GetHazardAssessmentQuestions()
        {
            var result = new List<HazardAssessmentQuestion>();

            using (var dbContext = DbContextFactory.Create())
            {
                var questions = dbContext.HazardAssessmentQuestions;
                if (questions != null)
                    result =
                        questions.ToList().Select(p => Mapper.MapHazardAssessment(p)).ToList();

            }
            return result;
        }
        
        public List<HazardAssessmentAnswer> GetHazardAssessmentAnswers(int assessmentId)
        {
            var result = new List<HazardAssessmentAnswer>();

            using (var dbContext = DbContextFactory.Create())
            {
                // UpdatedBy is included so the mapper can read the updating user after the context
                // closes.
                var answers = (from n in dbContext.HazardAssessmentAnswers.Include(p => p.UpdatedBy)
                               where n.HazardAssessmentId == assessmentId
                               select n);
                if (answers != null)
                    result =
                        answers.ToList().Select(p => Mapper.MapHazardAssessment(p)).ToList();

            }
            return result;
        }

        /// <summary>
        /// Returns every stored assessment without related questions or answers.
        /// </summary>
        public List<HazardAssessment> GetAllHazardAssessments()
        {
            var result = new List<HazardAssessment>();

            using (var dbContext = DbContextFactory.Create())
            {
                var assessments = dbContext.HazardAssessments;
                if (assessments != null)
                    result =
                        assessments.ToList().Select(p => Mapper.MapHazardAssessment(p)).ToList();
            }

            return result;
        }

        /// <summary>
        /// Filters by UserId; UpdateHazardAssessment keeps at most one row per user, so this list
        /// normally holds zero or one item.
        /// </summary>
        public List<HazardAssessment> GetHazardAssessments(int userId)
        {
            var result = new List<HazardAssessment>();

            using (var dbContext = DbContextFactory.Create())
            {
                var assessments = from p in dbContext.HazardAssessments
                                  where p.UserId == userId
                                  select p;
                if (assessments != null)
                    result = assessments.ToList().Select(p => Mapper.MapHazardAssessment(p)).ToList();

            }
            return result;
        }

        /// <summary>
        /// Syncs the stored assessment's question collection with the incoming one, matching
        /// questions by Id.
        /// </summary>
        private void UpdateQuestions(HazardAssessment assessment)
        {
            using (var dbContext = DbContextFactory.Create())
            {
                var existingAssessment = (from a in dbContext.HazardAssessments.Include(p => p.Questions)
                                          where a.UserId == assessment.UserId
                                          select a).FirstOrDefault();

                List<HazardAssessmentQuestionEntity> updatedQuestions =
                    assessment.Questions.ToList().Select(p => Mapper.MapHazardAssessment(p)).ToList();
                // Except with the Id selector yields stored questions missing from the incoming
                // list (to remove) and incoming ones missing from the stored list (to add).
                List<HazardAssessmentQuestionEntity> questionsToRemove =
                    existingAssessment.Questions.Except(updatedQuestions, dis => dis.Id).ToList();
                List<HazardAssessmentQuestionEntity> questionsToAdd =
                    updatedQuestions.Except(existingAssessment.Questions, dis => dis.Id).ToList();

                // Removal only takes questions out of this assessment's collection; the change is
                // written by SaveChanges below.
                questionsToRemove.ForEach(c => existingAssessment.Questions.Remove(c));

                foreach (var question in questionsToAdd)
                {
                    // Attaching a detached question lets it be linked to the assessment as an
                    // existing row instead of being queued for insertion as a new one.
                    if (dbContext.Entry(question).State == EntityState.Detached)
                        dbContext.HazardAssessmentQuestions.Attach(question);
                    existingAssessment.Questions.Add(question);
                }

                dbContext.SaveChanges();
            }
        }

    }
}

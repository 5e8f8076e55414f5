using System;
using System.Data.Entity;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class HazardAssessmentServiceTests
    {
        public HazardAssessmentServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        // A user row for the services to point at (users come from another service).
        internal static int NewUser(string userId, string first = "Test")
        {
            using (var db = TestDatabase.Create())
            {
                var user = new UserEntity { UserId = userId, FirstName = first, LastName = userId, Role = new RoleEntity { Value = "Staff", RoleType = RoleType.Client, Rank = 1 } };
                db.Users.Add(user);
                db.SaveChanges();
                return user.Id;
            }
        }

        [Fact]
        public void QuestionsAreAddedEditedAndAudited()
        {
            var staff = NewUser("HA1");
            var service = new HazardAssessmentService();
            var id = service.UpdateHazardAssessmentQuestion(new HazardAssessmentQuestion { Question = "Dogs HA1?", Expand = true }, staff);
            Assert.Equal(id, service.UpdateHazardAssessmentQuestion(new HazardAssessmentQuestion { Id = id, Question = "Dogs on site HA1?", Archive = true }, staff));

            var question = service.GetHazardAssessmentQuestions().Single(q => q.Id == id);
            Assert.Equal("Dogs on site HA1?", question.Question);
            Assert.True(question.Archive);
            Assert.False(question.Expand);
            using (var db = TestDatabase.Create())
            {
                var audits = db.Audits.Include(a => a.AuditEdits).Where(a => a.UserId == staff && a.ObjectId == id && a.AuditObject == AuditObject.Hazards).ToList();
                Assert.Equal(new[] { AuditType.New, AuditType.Update }, audits.Select(a => a.AuditType).OrderBy(t => t).ToArray());
                Assert.Contains(audits.Single(a => a.AuditType == AuditType.Update).AuditEdits, e => e.PropertyName == "Question" && e.OldValue == "Dogs HA1?");
            }
        }

        [Fact]
        public void AssessmentIsMadeOnFirstReadAndKeepsItsAnswers()
        {
            var staff = NewUser("HA2S");
            var client = NewUser("HA2C");
            var service = new HazardAssessmentService();
            var question = service.UpdateHazardAssessmentQuestion(new HazardAssessmentQuestion { Question = "Stairs HA2?" }, staff);

            var made = service.GetHazardAssessment(client);
            Assert.Equal(client, made.UserId);
            Assert.Equal("HA2C", made.User.UserId);

            var before = DateTime.Now.AddSeconds(-1);
            var answer = service.UpdateHazardAssessmentAnswer(new HazardAssessmentAnswer { HazardAssessmentId = client, QuestionId = question, Answer = "Yes" }, staff);
            service.UpdateHazardAssessmentAnswer(new HazardAssessmentAnswer { Id = answer, HazardAssessmentId = client, QuestionId = question, Answer = "Yes", ExpandedAnswer = "Steep" }, staff);
            service.UpdateHazardAssessment(new HazardAssessment { UserId = client }, staff);

            var saved = service.GetHazardAssessmentAnswers(client).Single();
            Assert.Equal("Steep", saved.ExpandedAnswer);
            Assert.Equal(staff, saved.UpdatedBy.Id);
            Assert.True(saved.LastUpdated >= before);
            Assert.Equal(answer, service.GetHazardAssessment(client).Answers.Single().Id);
            Assert.Equal(answer, service.GetHazardAssessments(client).Single().Answers.Single().Id);
            Assert.Contains(service.GetAllHazardAssessments(), a => a.UserId == client);
        }
    }
}

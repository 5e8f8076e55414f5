using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.ServiceAgreement;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class ServiceAgreementServiceTests
    {
        public ServiceAgreementServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        // Service lines of one user, each with its LastPlanSubmitted, on one service type.
        static List<int> NewLines(int user, params DateTime[] lastPlans)
        {
            using (var db = TestDatabase.Create())
            {
                var type = new ServiceTypeEntity { Name = "SA", InvoicingType = InvoicingType.Individual, PayrollCode = new PayrollCodeEntity { Name = "SA" } };
                var nasc = new NASCEntity { Name = "SA", Funder = new FunderEntity { Name = "SA" } };
                var lines = lastPlans.Select(d => new ServiceLineEntity { UserId = user, ServiceType = type, NASC = nasc, Start = DateTime.Today, End = DateTime.Today, ReferralDate = DateTime.Today, LastPlanSubmitted = d, ExitProcessedDate = DateTime.MinValue }).ToList();
                db.ServiceLines.AddRange(lines);
                db.SaveChanges();
                return lines.Select(l => l.Id).ToList();
            }
        }

        [Fact]
        public void TemplatesAreOrderedEditedAndDeleted()
        {
            var staff = HazardAssessmentServiceTests.NewUser("SA1");
            var client = HazardAssessmentServiceTests.NewUser("SA1C");
            int typeId;
            using (var db = TestDatabase.Create())
                typeId = db.ServiceLines.Find(NewLines(client, DateTime.MinValue)[0]).ServiceTypeId;
            var service = new ServiceAgreementService();
            var first = service.UpdateTitleTemplate(new ServiceAgreementTitleTemplate { Title = "SA1 support", ServiceTypeId = typeId }, staff);
            var second = service.UpdateTitleTemplate(new ServiceAgreementTitleTemplate { Title = "SA1 spare", ServiceTypeId = typeId }, staff);
            var orders = service.GetTitleTemplates().Where(t => t.ServiceTypeId == typeId).ToDictionary(t => t.Id, t => t.Order);
            Assert.Equal(orders[first] + 1, orders[second]);
            var body = service.UpdateBodyTemplate(new ServiceAgreementBodyTemplate { TitleId = first, Name = "Hours", Value = "10 hours" }, staff);
            var spare = service.UpdateBodyTemplate(new ServiceAgreementBodyTemplate { TitleId = second, Name = "Spare", Value = "x" }, staff);
            service.UpdateBodyTemplate(new ServiceAgreementBodyTemplate { Id = body, TitleId = first, Name = "Hours", Value = "12 hours" }, staff);
            service.UpdateTitleTemplate(new ServiceAgreementTitleTemplate { Id = first, Title = "SA1 your support", ServiceTypeId = typeId, Order = 1, Compulsary = true }, staff);
            service.DeleteBodyTemplate(spare, staff);

            var titles = service.GetTitleTemplates().Where(t => t.ServiceTypeId == typeId).ToList();
            Assert.True(titles.Single(t => t.Id == first).Compulsary);
            Assert.Equal("12 hours", titles.Single(t => t.Id == first).Body.Single().Value);
            Assert.Empty(titles.Single(t => t.Id == second).Body);
            Assert.Equal("12 hours", service.GetBodyTemplate(body).Value);
            Assert.DoesNotContain(service.GetBodyTemplates(), b => b.Id == spare);
            service.DeleteTitleTemplate(second, staff);
            Assert.Equal(new[] { first }, service.GetTitleTemplates().Where(t => t.ServiceTypeId == typeId).Select(t => t.Id));
        }

        [Fact]
        public void AgreementIsSubmittedSignedAndItsSignatureDownloaded()
        {
            var staff = HazardAssessmentServiceTests.NewUser("SA2S", "Aroha");
            var client = HazardAssessmentServiceTests.NewUser("SA2C");
            var lines = NewLines(client, DateTime.MinValue, DateTime.MinValue, new DateTime(2025, 5, 5));
            var service = new ServiceAgreementService();
            var agreement = new ServiceAgreement { UserId = client, AuthorId = staff, ServiceLineId = lines[0], Status = ServiceAgreementStatus.Accepted, DateCreated = DateTime.Today };
            agreement.Body.Add(new ServiceAgreementBody { Title = "Support", Body = "10 hours" });
            agreement.Body.Add(new ServiceAgreementBody { Title = "Complaints", Body = "Call us" });
            agreement.Id = service.UpdateServiceAgreement(agreement, staff);
            var bodies = service.GetCompletedServiceAgreements(client).Single().Body;
            Assert.Equal(2, bodies.Count);

            agreement.Status = ServiceAgreementStatus.Complete;
            agreement.Submitted = true;
            agreement.ServiceLine = new ServiceLine { LastPlanSubmitted = new DateTime(2026, 12, 10) };
            agreement.Body = new List<ServiceAgreementBody> { bodies[0], new ServiceAgreementBody { ServiceAgreementId = agreement.Id, Title = "Signing", Body = "At home" } };
            agreement.Body[0].Body = "12 hours";
            service.UpdateServiceAgreement(agreement, staff);

            using (var db = TestDatabase.Create())
                Assert.Equal(new[] { new DateTime(2026, 12, 10), new DateTime(2026, 12, 10), new DateTime(2025, 5, 5) }, lines.Select(l => db.ServiceLines.Find(l).LastPlanSubmitted));
            var submitted = service.GetSubmittiedServiceAgreements().Single(a => a.Id == agreement.Id);
            Assert.Equal(new[] { "12 hours", "At home" }, submitted.Body.OrderBy(b => b.Id).Select(b => b.Body));
            Assert.DoesNotContain(service.GetSignedServiceAgreements(), a => a.Id == agreement.Id);

            var bytes = new byte[] { 1, 2, 3, 250 };
            var user = new User { CompanyName = "SA2 " + Guid.NewGuid(), UserType = UserType.Client };
            var signee = new ServiceAgreementSignee { ServiceAgreementId = agreement.Id, ServiceAgreement = new ServiceAgreement { User = user }, Name = "Mere", Relationship = "Self", Signature = new SigneeDocument { FileName = "sig.png", DocumentBytes = bytes } };
            var signeeId = service.UpdateServiceAgreementSignee(signee, staff);
            Assert.Equal("Self" + Environment.NewLine + "Logged in under user: Aroha SA2S", signee.Relationship);
            Assert.Equal(bytes, service.DownloadSignature(signeeId));
            Assert.Null(service.DownloadSignature(-1));

            // A second signature of the same name gets a counter; a missing file is an error.
            var other = service.UpdateServiceAgreementSignee(new ServiceAgreementSignee { ServiceAgreementId = agreement.Id, ServiceAgreement = new ServiceAgreement { User = user }, Name = "Tane", Signature = new SigneeDocument { FileName = "sig.png", DocumentBytes = new byte[] { 9 } } }, staff);
            string path;
            using (var db = TestDatabase.Create())
            {
                var signature = db.Signatures.Find(other);
                Assert.Equal("sig1.png", signature.FileName);
                path = signature.FilePath + signature.FileName;
            }
            File.Delete(path);
            Assert.Throws<FileNotFoundException>(() => service.DownloadSignature(other));
        }
    }
}

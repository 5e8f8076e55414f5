using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    // The exit counts are over all lines, so the two service-line classes never run at the same time.
    [CollectionDefinition("Service lines")]
    public class ServiceLineCollection { }

    /// <summary>
    /// People, a service type with one limit, lines and documents made the way the program makes them.
    /// </summary>
    internal static class Lines
    {
        public static readonly ServicesService Service = new ServicesService();

        public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

        public static int User(int? parentId = null, bool test = false)
        {
            using (var db = DbContextFactory.Create())
            {
                var user = new UserEntity { UserId = Tag(), FirstName = "F" + Tag(), LastName = "Line", IsTestUser = test, ParentId = parentId, Role = new RoleEntity { Value = "Client", RoleType = RoleType.Client } };
                db.Users.Add(user);
                db.SaveChanges();
                return user.Id;
            }
        }

        public static ServiceTypeEntity Type()
        {
            using (var db = DbContextFactory.Create())
            {
                var type = new ServiceTypeEntity { Name = "T" + Tag(), Code = Tag(), ProgramCode = "P" + Tag(), PayrollCode = new PayrollCodeEntity { Name = Tag() }, Limits = new List<LimitEntity> { new LimitEntity { MaxAmount = 500 } } };
                db.ServiceTypes.Add(type);
                if (!db.NASCs.Any())
                    db.NASCs.Add(new NASCEntity { Name = "NASC", Funder = new FunderEntity { Name = "Funder" } });
                db.SaveChanges();
                return type;
            }
        }

        // New, then (when asked) saved again with the status and dates given.
        public static int Line(int userId, int typeId, ServiceLineStatus status = ServiceLineStatus.New, DateTime end = default, DateTime lastPlan = default, DateTime exitProcessed = default)
        {
            int nasc;
            using (var db = DbContextFactory.Create())
                nasc = db.NASCs.First().Id;
            var line = new ServiceLine { UserId = userId, NASCId = nasc, ServiceType = new ServiceType { Id = typeId }, Status = status };
            line.Id = Service.UpdateServiceLine(line, userId);
            if (status == ServiceLineStatus.New)
                return line.Id;
            line.End = end;
            line.Start = DateTime.Today.AddYears(-2);
            line.LastPlanSubmitted = lastPlan;
            line.ExitProcessedDate = exitProcessed;
            return Service.UpdateServiceLine(line, userId);
        }

        public static int Doc(int lineId, DocumentType type, DateTime receive, DateTime end, ReasonForExit reasons = ReasonForExit.Uncommunicative)
        {
            return Service.UpdateServiceDocument(new ServiceDocument { ServiceLineId = lineId, DocumentType = type, ReceiveDate = receive, StartDate = receive.AddDays(7), EndDate = end, Reasons = reasons }, 1);
        }

        public static int Claim(int docId, int createdBy, DateTime date, bool processed = false)
        {
            using (var db = DbContextFactory.Create())
            {
                var claim = new ServiceClaimEntity { ServiceDocumentId = docId, CreatedById = createdBy, Date = date, ClaimStartDate = date, ClaimEndDate = date, DateProcessed = date, DatePaid = date, Processed = processed, Amount = 100, Notes = Tag() };
                db.ServiceClaims.Add(claim);
                db.SaveChanges();
                return claim.Id;
            }
        }

        public static void Attach(int docId)
        {
            using (var db = DbContextFactory.Create())
            {
                db.Documents.Add(new ServiceDocumentDocumentEntity { ServiceDocumentId = docId, FileName = "plan.pdf", Date = DateTime.Today });
                db.SaveChanges();
            }
        }

        // An appointment of staffId with clientId, on lineId or on none.
        public static void Appointment(int clientId, int staffId, int? lineId)
        {
            using (var db = DbContextFactory.Create())
            {
                var type = new AppointmentTypeEntity { Value = Tag(), AppointmentColor = new AppointmentColorEntity { Name = "Blue" }, PayrollCode = new PayrollCodeEntity { Name = Tag() } };
                db.Appointments.Add(new AppointmentEntity { ClientId = clientId, StaffId = staffId, ServiceLineId = lineId, AppointmentType = type, Start = DateTime.Today, End = DateTime.Today.AddHours(2), OriginalOccurenceStart = DateTime.MinValue, OriginalOccerenceEnd = DateTime.MinValue });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// A coordinator's client with one line for each dashboard rule (see the comments), plus exit
        /// lines written the synchronous way (Exit) and the asynchronous way (Termination).
        /// </summary>
        public static (int Coordinator, int Termination, int TerminationDoc) Dashboard()
        {
            var coordinator = User();
            var client = User(coordinator);
            var type = Type().Id;
            var today = DateTime.Today;
            Line(client, type, ServiceLineStatus.Active, today.AddDays(-1), today.AddMonths(-12)); // expiring plan, expired
            Line(client, type, ServiceLineStatus.Active, today.AddMonths(6));                      // no plan
            Line(client, type, ServiceLineStatus.Active, today, today.AddMonths(-2));              // ends today, recent plan
            Line(client, type, ServiceLineStatus.New, today.AddDays(-1));                          // not active
            Exit(client, type, DocumentType.Exit, ReasonForExit.Error, default);                   // counted by ServicesService
            Exit(client, type, DocumentType.Exit, ReasonForExit.Uncommunicative, default);
            Exit(client, type, DocumentType.Exit, ReasonForExit.Error, today);                     // exit processed
            Exit(client, type, DocumentType.Termination, ReasonForExit.Error, default);
            var termination = Exit(client, type, DocumentType.Termination, ReasonForExit.Uncommunicative, default, out var doc); // counted by AsyncServiceManager
            return (coordinator, termination, doc);
        }

        static int Exit(int client, int type, DocumentType docType, ReasonForExit reasons, DateTime processed) => Exit(client, type, docType, reasons, processed, out _);

        static int Exit(int client, int type, DocumentType docType, ReasonForExit reasons, DateTime processed, out int doc)
        {
            var line = Line(client, type, ServiceLineStatus.Terminated, DateTime.Today, default, processed);
            doc = Doc(line, docType, DateTime.Today.AddDays(-1), DateTime.Today, reasons);
            return line;
        }
    }

    [Collection("Service lines")]
    public class ServicesServiceTests
    {
        public ServicesServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public void ReadsLinesWithTheirTypeDocumentsClaimsAndFunding()
        {
            var client = Lines.User();
            var type = Lines.Type();
            var line = Lines.Line(client, type.Id);
            var plan = Lines.Doc(line, DocumentType.Plan, DateTime.Today.AddDays(-30), DateTime.Today.AddYears(1));
            Lines.Doc(line, DocumentType.Service, DateTime.Today.AddDays(-20), DateTime.Today.AddYears(1));
            Lines.Claim(plan, client, DateTime.Today);
            Lines.Attach(plan);

            var one = Lines.Service.GetServiceLine(line);
            Assert.Equal(type.Name, one.ServiceType.Name);
            Assert.Equal(45, one.Funding.CoordinationRate);
            Assert.Single(one.Documents.Single(d => d.Id == plan).Claims);

            // getFunding reads the type's limits too (they are not loaded lazily).
            Assert.Null(Lines.Service.GetServiceLines(client, true, false).Single().ServiceType.Limits);
            Assert.Equal(500, Lines.Service.GetServiceLines(client, true, true).Single().ServiceType.Limits.Single().MaxAmount);

            // Claims and files of each document in one query; a document or a line without them still comes.
            var documents = Lines.Service.GetServiceLinesWithDocuments(client, true, true).Single().Documents;
            Assert.Equal(2, documents.Count);
            Assert.Equal("plan.pdf", documents.Single(d => d.Id == plan).Documents.Single().FileName);
            Assert.Single(documents.Single(d => d.Id == plan).Claims);
            var bare = Lines.User();
            Lines.Line(bare, type.Id);
            Assert.Empty(Lines.Service.GetServiceLinesWithDocuments(bare, true, true).Single().Documents);
        }

        [Fact]
        public void ListsAllLinesAndRosterLines()
        {
            var type = Lines.Type().Id;
            var client = Lines.User();
            var gone = Lines.User();
            var line = Lines.Line(client, type);
            var goneLine = Lines.Line(gone, type);
            using (var db = DbContextFactory.Create())
            {
                db.Users.Single(u => u.Id == gone).TerminationDate = DateTime.Today.AddDays(-1);
                db.SaveChanges();
            }
            var current = Lines.Service.GetAllServiceLines(false, false, false).Select(l => l.Id).ToList();
            Assert.Contains(line, current);
            Assert.DoesNotContain(goneLine, current);
            Assert.Contains(goneLine, Lines.Service.GetAllServiceLines(true, false, false).Select(l => l.Id));

            // Staff reach lines through their appointments; an appointment on no line gives none.
            var staff = Lines.User();
            var other = Lines.User();
            Lines.Appointment(client, staff, line);
            Lines.Appointment(other, staff, null);
            Assert.Equal(line, Lines.Service.GetRosterServiceLines(staff).Single().Id);
            Assert.Empty(Lines.Service.GetRosterServiceLines(other));
        }

        [Fact]
        public void MaintainsLinesAndPlanDocuments()
        {
            var client = Lines.User();
            using (var db = DbContextFactory.Create())
            {
                db.Users.Single(u => u.Id == client).TerminationDate = DateTime.Today.AddDays(-3);
                db.SaveChanges();
            }
            var line = Lines.Line(client, Lines.Type().Id);
            var saved = Lines.Service.GetServiceLine(line);
            Assert.Equal(ServiceLineStatus.New, saved.Status);
            Assert.True(DateTime.Now - saved.Start < TimeSpan.FromMinutes(5));
            Assert.Equal(new[] { 45f, 270f, 350f }, new[] { saved.Funding.CoordinationRate, saved.Funding.SleepoverRate, saved.Funding.PHSleepoverRate });
            Assert.Equal(DateTime.MinValue, saved.User.TerminationDate);

            // The first plan sets the referral and the start; each new document moves the end.
            var plan = Lines.Doc(line, DocumentType.Plan, new DateTime(2026, 1, 5), new DateTime(2027, 1, 31));
            var service = Lines.Doc(line, DocumentType.Service, new DateTime(2026, 3, 1), new DateTime(2027, 6, 30));
            saved = Lines.Service.GetServiceLine(line);
            Assert.Equal(new DateTime(2026, 1, 5), saved.ReferralDate);
            Assert.Equal(new DateTime(2026, 1, 12), saved.Start);
            Assert.Equal(new DateTime(2027, 6, 30), saved.End);

            // Deleting the latest document goes back to the plan.
            Lines.Service.DeleteServiceDocument(service, client);
            saved = Lines.Service.GetServiceLine(line);
            Assert.Equal(ServiceLineStatus.Active, saved.Status);
            Assert.Equal(new DateTime(2027, 1, 31), saved.End);

            // Nothing that has children is deleted.
            Lines.Claim(plan, client, DateTime.Today);
            Assert.Equal("Has Claims, cannot delete", Assert.Throws<FaultException<FailedDeleteException>>(() => Lines.Service.DeleteServiceDocument(plan, client)).Reason.ToString());
            Assert.Throws<FaultException<FailedDeleteException>>(() => Lines.Service.DeleteServiceLine(line, client));
            Assert.Throws<FaultException<FailedDeleteException>>(() => Lines.Service.DeleteServiceLine(-1, client));

            var empty = Lines.Line(client, saved.ServiceTypeId);
            Lines.Service.DeleteServiceLine(empty, client);
            Assert.Null(Lines.Service.GetServiceLine(empty));
        }

        [Fact]
        public void CountsTheDashboard()
        {
            var exits = Lines.Service.GetProcessingExits();
            var coordinator = Lines.Dashboard().Coordinator;
            Assert.Equal(1, Lines.Service.GetExpiringPlans(coordinator));
            Assert.Equal(1, Lines.Service.GetNoPlans(coordinator));
            Assert.Equal(1, Lines.Service.GetExpiredServices(coordinator));
            Assert.Equal(exits + 1, Lines.Service.GetProcessingExits());
            Assert.Equal(0, Lines.Service.GetNoPlans(Lines.User()));
        }

        [Fact]
        public void ReadsClaimsByDateUserAndPending()
        {
            var type = Lines.Type().Id;
            var client = Lines.User();
            var tester = Lines.User(test: true);
            var doc = Lines.Doc(Lines.Line(client, type), DocumentType.Plan, DateTime.Today, DateTime.Today.AddYears(1));
            var testDoc = Lines.Doc(Lines.Line(tester, type), DocumentType.Plan, DateTime.Today, DateTime.Today.AddYears(1));
            var day = new DateTime(2025, 3, 3);
            var open = Lines.Claim(doc, client, day.AddHours(15));
            var paid = Lines.Claim(doc, client, day.AddDays(1), true);
            var test = Lines.Claim(testDoc, client, day);

            var byDate = Lines.Service.GetAllServiceClaimsByDate(day, day).Select(c => c.Id).ToList();
            Assert.Contains(open, byDate);
            Assert.DoesNotContain(paid, byDate);
            Assert.DoesNotContain(test, byDate);
            var pending = Lines.Service.GetPendingClaims().Select(c => c.Id).ToList();
            Assert.Contains(open, pending);
            Assert.DoesNotContain(paid, pending);
            Assert.DoesNotContain(test, pending);
            Assert.Equal(new[] { open, paid }, Lines.Service.GetServiceClaimsByUser(client).Select(c => c.Id).OrderBy(i => i));
            Assert.Equal(100, Lines.Service.GetServiceClaim(paid).Amount);
            Assert.Contains(test, Lines.Service.GetAllServiceClaims().Select(c => c.Id));
        }

        [Fact]
        public void UpsertsServiceTypesPayrollCodesAndLimits()
        {
            var code = new PayrollCode { Name = Lines.Tag(), Type = PayrollCodeType.TravelCosts };
            code.Id = Lines.Service.UpdatePayrollCode(code, 1);
            code.Name = "renamed " + code.Id;
            Lines.Service.UpdatePayrollCode(code, 1);
            Assert.Equal(code.Name, Lines.Service.GetPayrollCodes().Single(c => c.Id == code.Id).Name);

            var type = new ServiceType { Name = Lines.Tag(), ProgramCode = "P1", PayrollCodeId = code.Id };
            type.Id = Lines.Service.UpdateServiceType(type, 1);
            type.ProgramCode = "P2";
            Lines.Service.UpdateServiceType(type, 1);
            var listed = Lines.Service.GetServiceTypes().Single(t => t.Id == type.Id);
            Assert.Equal("P2", listed.ProgramCode);
            Assert.Equal(code.Name, listed.PayrollCode.Name);

            var limit = new Limit { ServiceTypeId = type.Id, MaxAmount = 10 };
            limit.Id = Lines.Service.UpdateServiceLimit(limit, 1);
            limit.MaxAmount = 20;
            Lines.Service.UpdateServiceLimit(limit, 1);
            Assert.Equal(20, Lines.Service.GetServiceLimits().Single(l => l.Id == limit.Id).MaxAmount);
            using (var db = DbContextFactory.Create())
                Assert.Null(db.Audits.Where(a => a.ObjectId == limit.Id && a.AuditObject == AuditObject.Limit).Select(a => a.ClientId).Max());
        }
    }
}

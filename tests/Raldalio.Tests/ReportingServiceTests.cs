using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>
    /// A roster of its own (names and ids carry its tag) in the 28-day pay period from 2030-10-07,
    /// reported on the way the program calls ReportingService.
    /// </summary>
    public class ReportingServiceTests
    {
        private static readonly DateTime Period = new DateTime(2030, 10, 7);
        private static readonly DateTime PeriodEnd = new DateTime(2030, 11, 3, 23, 59, 59);
        private readonly ReportingService _service = new ReportingService();
        private readonly ServicesService _lines = new ServicesService();
        private readonly Roster _r;

        public ReportingServiceTests()
        {
            TestDatabase.Create().Dispose();
            _r = new Roster();
        }

        private int Line(InvoicingType invoicing, float rate, float weeklyHours)
        {
            var type = _lines.UpdateServiceType(new ServiceType { Name = _r.Tag + invoicing, Code = "C" + _r.Tag, InvoicingType = invoicing, Rate = rate, PayrollCodeId = _r.Payroll }, _r.Coordinator);
            int nasc;
            using (var db = DbContextFactory.Create())
                nasc = db.NASCs.First().Id;
            var line = _lines.UpdateServiceLine(new ServiceLine { UserId = _r.Client, NASCId = nasc, ServiceType = new ServiceType { Id = type } }, _r.Coordinator);
            Plan(line, weeklyHours);
            return line;
        }

        private int Plan(int line, float weeklyHours) => _lines.UpdateServiceDocument(new ServiceDocument
        {
            ServiceLineId = line, DocumentType = DocumentType.Plan, StartDate = new DateTime(2030, 1, 1), EndDate = new DateTime(2031, 12, 31),
            ReceiveDate = new DateTime(2029, 12, 1), WeeklyHours = weeklyHours, CoordinationHours = 2, Claims = new List<ServiceClaim>(), Documents = new List<ServiceDocumentDocument>()
        }, _r.Coordinator);

        private static int Claim(int document, double amountExcludeGst, ClaimStatus status, DateTime paid)
        {
            using (var db = DbContextFactory.Create())
            {
                var claim = new ServiceClaimEntity { ServiceDocumentId = document, CreatedById = 1, Date = paid, ClaimStartDate = paid, ClaimEndDate = paid, DateProcessed = paid, DatePaid = paid, AmountExcludeGST = amountExcludeGst, Status = status };
                db.ServiceClaims.Add(claim);
                db.SaveChanges();
                return claim.Id;
            }
        }

        [Fact]
        public void RosterReportsCountTheHoursOfThePeriod()
        {
            var staffRole = _r.Tag + RoleType.Staff;
            using (var db = DbContextFactory.Create())
            {
                db.Roles.Single(p => p.Value == staffRole).RoleType |= RoleType.SupportWorker;
                db.SaveChanges();
            }
            Plan(_r.Line, 10);
            var support = _r.Type("Support", SubAppointmentType.Client | SubAppointmentType.ClientAccepted | SubAppointmentType.Support | SubAppointmentType.Other);
            var office = _r.Type("Office", SubAppointmentType.Client | SubAppointmentType.ClientAccepted | SubAppointmentType.Coordination | SubAppointmentType.Office);
            var contract = _r.Type("Contract", SubAppointmentType.StaffContract);
            _r.Add(_r.New(support, Period.AddDays(1).AddHours(9), 3, _r.Staff, _r.Client));
            _r.Add(_r.New(support, Period.AddDays(8).AddHours(9), 2, _r.Staff, _r.Client, status: AppointmentStatus.NoShow));
            _r.Add(_r.New(office, Period.AddDays(2).AddHours(10), 1, _r.Staff, _r.Client));
            var missing = _r.Add(_r.New(support, Period.AddDays(3).AddHours(13), 1, _r.Staff, _r.Client, line: false));
            _r.Add(_r.New(contract, Period.AddDays(9).AddHours(9), 4, _r.Staff, null, line: false));
            var clash = _r.Add(_r.New(contract, Period.AddDays(9).AddHours(11), 4, _r.Staff, null, line: false));
            new LookupService().AddPublicHoliday(new PublicHoliday { Name = _r.Tag, Date = new DateTime(2030, 10, 12), Type = PublicHolidayType.Custom, IsMondayized = true });

            var holiday = _service.PublicHolidayReport(Period, PeriodEnd).Single(p => p.Name == _r.Tag);
            Assert.Equal((new DateTime(2030, 10, 12), new DateTime(2030, 10, 14)), (holiday.Date, holiday.MondayizedDate));
            // The no-show is left off the timesheet.
            Assert.Equal(new[] { 1f, 1, 3, 4, 4 }, _service.TimeSheetReport(_r.Staff, Period, PeriodEnd).Select(p => p.Duration).OrderBy(p => p));

            var client = "Client" + _r.Tag + " ";
            var hours = _service.CompletedHoursReport(Period, PeriodEnd).Single(p => p.ClientName == client);
            Assert.Equal((32d, 8d, 5d, 1d, 34d, 15d), (hours.SLFPlanned, hours.CoordinationPlanned, hours.SLFRostered, hours.CoordinationRostered, hours.UnusedHours, hours.Percentage));
            var coordination = _service.CoordinationHoursReport(Period, PeriodEnd).Single(p => p.ClientName == client);
            Assert.Equal((8f, 1f, 7f, 1f), (coordination.PlannedCoordination, coordination.RosteredCoordination, coordination.Difference, coordination.OfficeHours));

            // Completed time of the Other types, a row per day and payroll code.
            var payroll = _service.PayrollReport(Period, PeriodEnd).Where(p => p.UserId == _r.Tag).ToList();
            Assert.Equal(new[] { (Period.AddDays(1), 3f), (Period.AddDays(3), 1f) }, payroll.Select(p => (p.Date, p.Hours)));
            Assert.All(payroll, p => Assert.Equal(_r.Tag, p.PayrollCode));

            var conflict = _service.ConflictReport().Single(p => p.FullName == "Staff" + _r.Tag + " ");
            Assert.Equal((clash, TimeSpan.FromHours(11), TimeSpan.FromHours(13)), (conflict.AppointmentId, conflict.StartTime, conflict.EndTime));
            var unlinked = _service.MissingAppointmentsReport(Period, PeriodEnd).Single(p => p.ClientName == client);
            Assert.Equal((missing, DayOfWeek.Thursday), (unlinked.Id, unlinked.DayOfWeek));
        }

        [Fact]
        public void PeopleReportsCoverEveryClientAndStaffMember()
        {
            Plan(_r.Line, 10);
            var review = _r.Type("Support Review", SubAppointmentType.Client, plainName: true);
            _r.Add(_r.New(review, DateTime.Today.AddDays(-3).AddHours(10), 1, _r.Staff, _r.Client));
            _r.Add(_r.New(review, DateTime.Today.AddDays(9).AddHours(10), 1, _r.Staff, _r.Client));
            _r.Add(_r.New(review, DateTime.Today.AddDays(4).AddHours(10), 1, _r.Staff, _r.Client));
            // A booking of the client alone (no staff member) pairs with no one.
            _r.Add(_r.New(_r.Type("Away", SubAppointmentType.NoStaffAppointments), DateTime.Today.AddHours(8), 1, null, _r.Client, line: false));
            var users = new UserService();
            users.UpdateGoal(new Goal { UserId = _r.Client, Value = "Cook " + _r.Tag, Status = GoalStatus.Completed, DateCompleted = new DateTime(2030, 10, 1), Steps = new List<GoalStep>() }, _r.Coordinator);
            users.UpdateGoal(new Goal { UserId = _r.Client, Value = "Bus " + _r.Tag, Status = GoalStatus.NotStarted, Steps = new List<GoalStep>() }, _r.Coordinator);
            var staffRole = _r.Tag + RoleType.Staff;
            using (var db = DbContextFactory.Create())
            {
                db.Users.Add(new UserEntity { UserId = _r.Tag, FirstName = "NoHR" + _r.Tag, RoleId = db.Roles.Single(p => p.Value == staffRole).Id });
                db.SaveChanges();
            }

            var client = "Client" + _r.Tag + " ";
            var reviews = _service.SupportReviewReport().Single(p => p.ClientName == client);
            Assert.Equal(("Coord" + _r.Tag + " ", DateTime.Today.AddDays(-3).AddHours(10), DateTime.Today.AddDays(4).AddHours(10)), (reviews.Coordinator, reviews.LastReviewDate, reviews.NextReviewDate));
            // No profile, address or primary disability: no age, zone or disability.
            var audit = _service.AuditReport().Single(p => p.ClientName == client);
            Assert.Equal(("", null, null), (audit.Age, audit.Zone, audit.Disability));
            var goals = _service.GoalCompletionReport().Where(p => p.Goal.EndsWith(_r.Tag)).OrderBy(p => p.Goal).ToList();
            Assert.Equal(new[] { ("Bus " + _r.Tag, "", GoalStatus.NotStarted), ("Cook " + _r.Tag, "01/10/2030", GoalStatus.Completed) }, goals.Select(p => (p.Goal, p.Completed, p.Status)));
            Assert.Equal(new[] { "NoHR" + _r.Tag + " ", "Staff" + _r.Tag + " " }, _service.StaffReport().Select(p => p.Name).Where(p => p.Contains(_r.Tag)).OrderBy(p => p));

            // The client's line planned 10 hours a week over the 4 weeks of the period.
            var weekly = _service.CoordinatorWeeklyReport(_r.Coordinator, Period.AddDays(13));
            Assert.Equal(new[] { (false, 40d), (true, 0d) }, weekly.Select(p => (p.IsStaff, p.PlannedHours)).OrderBy(p => p.Item1));

            var type = Lines.Type().Id;
            Lines.Line(_r.Client, type);
            var monitoring = _service.QUAVAVANPerformanceMonitoringReport(type, Period, PeriodEnd, _r.Tag);
            Assert.Equal((_r.Tag, 1, 1, 100d), (monitoring.Author, monitoring.ClientTotal, monitoring.FlexibleSupportTotal, monitoring.FlexibleSupportPercentage));
        }

        [Fact]
        public void InvoicingReportsBillPaidClaimsAndVisitsNotYetInvoiced()
        {
            var sil = Line(InvoicingType.MonthlySIL, 40, 1);
            var visit = _r.Type("Visit", SubAppointmentType.Client);
            int Visit(int day, double hours, AppointmentProcessingStatus status)
            {
                var appointment = _r.New(visit, Period.AddDays(day).AddHours(9), hours, _r.Staff, _r.Client);
                appointment.ServiceLineId = sil;
                appointment.ProcessingStatus = status;
                return _r.Add(appointment);
            }
            var ids = new[] { Visit(1, 3, AppointmentProcessingStatus.Active), Visit(8, 2.5, AppointmentProcessingStatus.Active) };
            Visit(15, 1, AppointmentProcessingStatus.Processed);

            // 5.5 hours to invoice at 40, one invoiced before, against a plan of 1 hour a week.
            var line = _service.SILInvoicingReport(PeriodEnd.AddDays(1), "S" + _r.Tag).Single(p => p.NHI == _r.Tag);
            Assert.Equal((Period, 5.5, 220d, 1d, 6.5, 4d, true), (line.ServiceStart, line.Volume, line.LineTotal, line.PreviouslyInvoiced, line.TimesheetHours, line.WeeklyPlanned, line.RequiresCheck));
            Assert.Equal(ids, line.AppointmentIds);
            Assert.Equal(AppointmentProcessingStatus.ReadyToInvoice, new AppointmentService().GetAppointment(ids[0]).ProcessingStatus);

            // Paid by the date given; 123.45 is 12.25 units at 25 a unit.
            var entitlements = Line(InvoicingType.Entitlements, 25, 4);
            int document;
            using (var db = DbContextFactory.Create())
                document = db.ServiceDocuments.Single(p => p.ServiceLineId == entitlements).Id;
            var paid = Claim(document, 123.45, ClaimStatus.Processed, new DateTime(2030, 10, 10));
            Claim(document, 50, ClaimStatus.AwaitingPay, new DateTime(2030, 10, 25));
            var entitlement = _service.QUAVAVANInvoicingReport(new DateTime(2030, 10, 20), "Q" + _r.Tag).Single(p => p.NHI == _r.Tag);
            Assert.Equal((12.25f, 306.25f, new DateTime(2030, 9, 23), _r.Client, document), (entitlement.Volume, entitlement.LineTotal, entitlement.ServiceStart, entitlement.ClientId, entitlement.ServiceDocumentId));
            Assert.Equal(new[] { paid }, entitlement.Claims.Select(p => p.Id));

            var egl = Line(InvoicingType.EGL, 0, 4);
            using (var db = DbContextFactory.Create())
                document = db.ServiceDocuments.Single(p => p.ServiceLineId == egl).Id;
            Claim(document, 200, ClaimStatus.AwaitingPay, DateTime.Today.AddDays(-9));
            Claim(document, 100, ClaimStatus.Processed, DateTime.Today.AddDays(-5));
            var enabling = _service.EGLInvoicingReport().Single(p => p.NHINumber == _r.Tag);
            Assert.Equal((300d, DateTime.Today.AddDays(-9), 2), (enabling.Amount, enabling.Start, enabling.Claims.Count));
        }
    }
}

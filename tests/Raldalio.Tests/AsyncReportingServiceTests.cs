using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>
    /// Invoicing runs, claim runs and saved invoice reports, the way the program calls
    /// AsyncReportingService; every client is filtered by its own id.
    /// </summary>
    public class AsyncReportingServiceTests
    {
        private static readonly DateTime Period = new DateTime(2030, 10, 7);
        private readonly AsyncReportingService _service = new AsyncReportingService();
        private readonly ServicesService _lines = new ServicesService();

        public AsyncReportingServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        private static int Line(Roster r, InvoicingType invoicing, float rate, float weeklyHours)
        {
            var lines = new ServicesService();
            var type = lines.UpdateServiceType(new ServiceType { Name = r.Tag + invoicing, Code = "C" + r.Tag, InvoicingType = invoicing, Rate = rate, PayrollCodeId = r.Payroll }, r.Coordinator);
            int nasc;
            using (var db = DbContextFactory.Create())
                nasc = db.NASCs.First().Id;
            var line = lines.UpdateServiceLine(new ServiceLine { UserId = r.Client, NASCId = nasc, ServiceType = new ServiceType { Id = type } }, r.Coordinator);
            lines.UpdateServiceDocument(new ServiceDocument
            {
                ServiceLineId = line, DocumentType = DocumentType.Plan, StartDate = new DateTime(2030, 1, 1), EndDate = new DateTime(2031, 12, 31),
                ReceiveDate = new DateTime(2029, 12, 1), WeeklyHours = weeklyHours, Claims = new List<ServiceClaim>(), Documents = new List<ServiceDocumentDocument>()
            }, r.Coordinator);
            using (var db = DbContextFactory.Create())
            {
                var entity = db.ServiceLines.Single(p => p.Id == line);
                entity.Start = new DateTime(2030, 1, 1);
                entity.End = new DateTime(2031, 12, 31);
                db.SaveChanges();
            }
            return line;
        }

        private static int Claim(int line, double amountExcludeGst, ClaimStatus status, DateTime paid)
        {
            using (var db = DbContextFactory.Create())
            {
                var claim = new ServiceClaimEntity { ServiceDocumentId = db.ServiceDocuments.Single(p => p.ServiceLineId == line).Id, CreatedById = 1, Date = paid, ClaimStartDate = paid, ClaimEndDate = paid, DateProcessed = paid, DatePaid = paid, AmountExcludeGST = amountExcludeGst, Status = status };
                db.ServiceClaims.Add(claim);
                db.SaveChanges();
                return claim.Id;
            }
        }

        // A roster whose client (and coordinator, the leader) is in a team named SIL.
        private static Roster SilClient()
        {
            var r = new Roster();
            using (var db = DbContextFactory.Create())
            {
                var team = new TeamEntity { Name = "SIL", LeaderId = r.Coordinator, Type = new TeamTypeEntity { Value = r.Tag } };
                team.Users.Add(db.Users.Single(p => p.Id == r.Client));
                team.Users.Add(db.Users.Single(p => p.Id == r.Coordinator));
                db.Teams.Add(team);
                db.SaveChanges();
            }
            return r;
        }

        private static int Visit(Roster r, int line, int day, double hours, AppointmentStatus status, AppointmentProcessingStatus processing)
        {
            var appointment = r.New(r.Type("Visit", SubAppointmentType.Client), Period.AddDays(day).AddHours(9), hours, r.Staff, r.Client, status: status);
            appointment.ServiceLineId = line;
            appointment.ProcessingStatus = processing;
            return r.Add(appointment);
        }

        [Fact]
        public void InvoicingRunsBillLockedHoursAndPaidClaims()
        {
            var r = SilClient();
            var sil = Line(r, InvoicingType.MonthlySIL, 40, 1);
            var locked = new[] { Visit(r, sil, 1, 3, AppointmentStatus.Locked, AppointmentProcessingStatus.Active), Visit(r, sil, 8, 2.5, AppointmentStatus.Locked, AppointmentProcessingStatus.Active) };
            Visit(r, sil, 15, 1, AppointmentStatus.Locked, AppointmentProcessingStatus.Processed);
            Visit(r, sil, 20, 0.5, AppointmentStatus.Completed, AppointmentProcessingStatus.Active);

            // 5.5 locked hours, capped at 4 planned less 1 invoiced; 3 + 1 is not the 7 on the timesheet.
            var ffs = _service.GetFFSInvoicingReportAsync(new DateTime(2030, 11, 5), "F" + r.Tag, new[] { r.Client }).Result;
            var line = ffs.Items.Single();
            Assert.Equal((Period, 5.5, 3d, 120d, 1d, 7d, 4d, true), (line.ServiceStart, line.RawVolume, line.Volume, line.LineTotal, line.PreviouslyInvoiced, line.TimesheetHours, line.WeeklyPlanned, line.RequiresCheck));
            Assert.Equal(locked, line.LineAppointments.Select(p => p.AppointmentId));
            Assert.Equal((120d, 18d, 138d, Period), (ffs.Header.InvTotal, ffs.Header.GST, ffs.Header.Total, ffs.Header.InvBegin));

            // Paid by the date given; 123.45 is 12.25 units at 25 a unit.
            var entitlements = Line(r, InvoicingType.Entitlements, 25, 4);
            var paid = Claim(entitlements, 123.45, ClaimStatus.Processed, new DateTime(2030, 10, 10));
            var quavavan = _service.GetQUAVAVANInvoicingReportAsync(new DateTime(2030, 10, 20), "Q" + r.Tag, new[] { r.Client }).Result;
            Assert.Equal((12.25, 306.25, paid), (quavavan.Items.Single().Volume, quavavan.Items.Single().LineTotal, quavavan.Items.Single().LineClaims.Single().ClaimId));
            Assert.Equal((306.25, 45.94, 352.19), (quavavan.Header.InvTotal, quavavan.Header.GST, quavavan.Header.Total));

            var egl = Line(r, InvoicingType.EGL, 0, 4);
            Claim(egl, 200, ClaimStatus.AwaitingPay, DateTime.Today.AddDays(-9));
            Claim(egl, 100, ClaimStatus.Processed, DateTime.Today.AddDays(-5));
            var enabling = _service.GetEGLInvoicingReportAsync(DateTime.Today, "E" + r.Tag, new[] { r.Client }).Result.Items.Single();
            Assert.Equal((300d, r.Client, "E" + r.Tag, 2), (enabling.Amount, enabling.ClientId, enabling.InvId, enabling.LineClaims.Count));
        }

        [Fact]
        public void HoursBeyondALinesPlanGoToTheClientsLineWithRoomInThePeriod()
        {
            var r = SilClient();
            var full = Line(r, InvoicingType.MonthlySIL, 40, 2);
            var spare = Line(r, InvoicingType.MonthlySIL, 30, 2);
            Visit(r, full, 1, 10, AppointmentStatus.Locked, AppointmentProcessingStatus.Active);
            Visit(r, spare, 2, 2, AppointmentStatus.Locked, AppointmentProcessingStatus.Active);

            // 8 planned hours each: 2 of the 10 move to the other line, and 8 + 4 match the timesheet.
            var lines = _service.GetFFSInvoicingReportAsync(new DateTime(2030, 11, 5), "F" + r.Tag, new[] { r.Client }).Result.Items;
            Assert.Equal(new[] { (8d, 320d, false), (4d, 120d, false) }, lines.OrderByDescending(p => p.Rate).Select(p => (p.Volume, p.LineTotal, p.RequiresCheck)));

            // Within the plan, hours on the timesheet that are not locked yet still flag the period.
            var under = SilClient();
            var planned = Line(under, InvoicingType.MonthlySIL, 40, 2);
            Visit(under, planned, 1, 1, AppointmentStatus.Locked, AppointmentProcessingStatus.Active);
            Visit(under, planned, 2, 1, AppointmentStatus.Completed, AppointmentProcessingStatus.Active);
            Assert.True(_service.GetFFSInvoicingReportAsync(new DateTime(2030, 11, 5), "F" + under.Tag, new[] { under.Client }).Result.Items.Single().RequiresCheck);
        }

        [Fact]
        public void ClaimRunsReturnClaimsAndSkippedClients()
        {
            var f = new Funded();
            var idle = new Funded();
            f.Appointment(1, 4, SubAppointmentType.Support, 0);
            Funded.Funding.UpdateAdminPercentage(new AdminPercentage { FundingId = f.Line, Percentage = 10 }, f.Coordinator);
            using (var db = DbContextFactory.Create())
            {
                db.ServiceLines.Include(p => p.Funding).Single(p => p.Id == f.Line).Funding.SetupFee = 150;
                db.SaveChanges();
            }
            var clients = new[] { f.Client, idle.Client };

            var support = _service.GetSupportClaimsAsync(f.Coordinator, clients).Result;
            Assert.Equal((f.Client, f.FundingDoc), (support.Items.Single().ClientId, support.Items.Single().ServiceDocumentId));
            Assert.Equal((idle.Client, ReportSkipReason.NoWeeklyTimesheetDocumentFailure), (support.SkippedClients.Single().ClientId, support.SkippedClients.Single().Reason));

            // No admin percentage, no admin fee.
            var admin = _service.GetAdminClaimsAsync(f.Coordinator, clients).Result;
            Assert.Equal((f.Client, idle.Client), (admin.Items.Single().ClientId, admin.SkippedClients.Single().ClientId));

            var setup = _service.GetSetupFeeClaimsAsync(f.Coordinator, clients).Result;
            Assert.Equal((f.Client, 150d, 150d), (setup.Items.Single().ClientId, setup.Items.Single().Amount, setup.Items.Single().ServiceClaimBreakdown.SetupFee));
            Assert.Equal(idle.Client, setup.SkippedClients.Single().ClientId);
        }

        [Fact]
        public void InvoiceReportsAreSavedReadBackAndStampTheirHistory()
        {
            var f = new Funded();
            var appointment = f.Appointment(1, 2, SubAppointmentType.Support, 0);
            var claim = Funded.Funding.UpdateServiceClaim(f.Claim(80, status: ClaimStatus.AwaitingPay), f.Coordinator);
            var report = new InvoiceReport
            {
                Name = "R" + f.Client, InvId = "I" + f.Client, UserId = f.Coordinator, InvTotal = 80,
                FFSLines = { new FFSInvoiceReportLine { ClientId = f.Client, Name = "FFS", ServiceStart = Period, ServiceEnd = Period, Volume = 2, LineAppointments = { new FFSInvoiceReportLineAppointment { AppointmentId = appointment } } } },
                QUAVAVANLines = { new QUAVAVANInvoiceReportLine { ClientId = f.Client, ServiceDocumentId = f.FundingDoc, ServiceStart = Period, ServiceEnd = Period, LineClaims = { new QUAVAVANInvoiceReportLineClaim { ClaimId = claim } } } },
                SetupFeeLines = { new SetupFeeReportLine { ClientId = f.Client, Start = Period, End = Period, Amount = 150, LineClaims = { new SetupFeeReportLineClaim { ClaimId = claim } } } },
                EGLLines = { new EGLInvoiceReportLine { ClientId = f.Client, ServiceDocumentId = f.FundingDoc, Start = Period, End = Period, Amount = 80, LineClaims = { new EGLInvoiceReportLineClaim { ClaimId = claim } } } }
            };
            var id = _service.UpdateInvoiceReportAsync(report).Result;
            Assert.Contains(_service.GetInvoiceReportSummariesAsync(HistoryType.None).Result, p => p.Id == id && p.FFSLines == null);

            var saved = _service.GetInvoiceReportByIdAsync(id).Result;
            Assert.Equal(("R" + f.Client, appointment, claim, claim), (saved.Name, saved.FFSLines.Single().LineAppointments.Single().AppointmentId, saved.QUAVAVANLines.Single().LineClaims.Single().Claim.Id, saved.SetupFeeLines.Single().LineClaims.Single().ClaimId));
            Assert.Null(_service.GetInvoiceReportByIdAsync(-1).Result);

            // Saving again updates the report and its lines in place.
            saved.Name = "Sent";
            saved.FFSLines.Single().IncludeInInvoice = true;
            Assert.Equal(id, _service.UpdateInvoiceReportAsync(saved).Result);
            var all = _service.GetAllInvoiceReportsAsync(HistoryType.None).Result.Single(p => p.Id == id);
            Assert.Equal(("Sent", true, 1), (all.Name, all.FFSLines.Single().IncludeInInvoice, all.SetupFeeLines.Count));
            var mine = _service.GetUserInvoicingAsync(f.Client).Result;
            Assert.Equal((1, 1, 1, 1), (mine.FFS.Count, mine.QUAVAVAN.Count, mine.SetupFees.Count, mine.EGL.Count));

            var history = _service.UpdateInvoiceHistoryAsync(new InvoiceHistory { Name = "H" + f.Client, UserId = f.Coordinator, ServiceClaims = new List<ServiceClaim>(), Appointments = new List<Appointment>(), QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistory>(), FFSInvoiceHistory = new List<FFSInvoiceHistory>(), EGLInvoiceHistory = new List<EGLInvoiceHistory>() }).Result;
            _service.InvoiceAppointmentsByIdAsync(history, new List<int> { appointment }).Wait();
            _service.InvoiceClaimsAsync(history, f.Coordinator, new List<int> { claim }).Wait();
            using (var db = DbContextFactory.Create())
            {
                var stamped = db.Appointments.Single(p => p.Id == appointment);
                Assert.Equal((history, AppointmentProcessingStatus.Processed), (stamped.HistoryId, stamped.ProcessingStatus));
                var invoiced = db.ServiceClaims.Single(p => p.Id == claim);
                Assert.Equal((history, ClaimInvoiceStatus.Invoiced), (invoiced.InvoiceHistoryId, invoiced.InvoiceStatus));
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Service;
using Raldalio.Utilities;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>
    /// A funded client: a coordinator's client with a line of a funded type, a plan and a funding
    /// document (52000 a year, eight weeks in), the line's rates, and the Renaissance contractor the
    /// claim runs pay (user 1393, the contractor the runs name).
    /// </summary>
    internal class Funded
    {
        public static readonly FundingService Funding = new FundingService();
        public static readonly AsyncFundingService Async = new AsyncFundingService();
        public int Coordinator, Client, Line, FundingDoc;
        public DateTime Start = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday).AddDays(-56);

        public static int User(RoleType role, int? parentId = null, string ird = null)
        {
            using (var db = DbContextFactory.Create())
            {
                var user = new UserEntity { UserId = Lines.Tag(), FirstName = "F" + Lines.Tag(), LastName = "Fund", ParentId = parentId, IRDNumber = ird, Role = new RoleEntity { Value = role.ToString(), RoleType = role } };
                db.Users.Add(user);
                db.SaveChanges();
                if (!db.Users.Any(p => p.Id == 1393))
                    db.Database.ExecuteSqlCommand("INSERT IGNORE INTO users (Id, UserId, FirstName, LastName, IsTestUser, IsRenaissanceContractor, UserType, RoleId, PreferredCommunicationType) VALUES (1393, @p0, 'Renaissance', 'Fund', 0, 1, 0, @p1, 0)", Lines.Tag(), user.RoleId);
                return user.Id;
            }
        }

        public Funded(AdminFrequency frequency = AdminFrequency.Yearly)
        {
            Coordinator = User(RoleType.Coordinator);
            Client = User(RoleType.Client, Coordinator);
            int nasc, type;
            using (var db = DbContextFactory.Create())
            {
                var entity = new ServiceTypeEntity { Name = "IF" + Lines.Tag(), Code = Lines.Tag(), ProgramCode = "P", UseFunding = true, CanAddClaims = true, InvoicingType = InvoicingType.Individual, AdminFrequency = frequency, PayrollCode = new PayrollCodeEntity { Name = Lines.Tag() } };
                db.ServiceTypes.Add(entity);
                if (!db.NASCs.Any())
                    db.NASCs.Add(new NASCEntity { Name = "NASC", Funder = new FunderEntity { Name = "Funder" } });
                db.SaveChanges();
                nasc = db.NASCs.First().Id;
                type = entity.Id;
            }
            Line = Lines.Service.UpdateServiceLine(new ServiceLine { UserId = Client, NASCId = nasc, ServiceType = new ServiceType { Id = type } }, Coordinator);
            Lines.Service.UpdateServiceDocument(new ServiceDocument { ServiceLineId = Line, DocumentType = DocumentType.Plan, ReceiveDate = Start.AddDays(-7), StartDate = Start, EndDate = Start.AddDays(364) }, Coordinator);
            FundingDoc = Lines.Service.UpdateServiceDocument(new ServiceDocument { ServiceLineId = Line, DocumentType = DocumentType.Funding, ReceiveDate = Start.AddDays(-3), StartDate = Start, EndDate = Start.AddDays(364), AnnualAllocation = 52000 }, Coordinator);
            Funding.UpdateServiceFunding(new ServiceLineFunding { ServiceLineId = Line, ConsumablesRate = 10, CoordinationIncluded = 1, CoordinationRate = 45, DirectSupportRate = 40, MileageRate = 0.8f, MaxMileageRate = 50, Accrual = 5 }, false, Coordinator);
        }

        public int Pay(int contractorId, PaymentInformationType type, bool ird = false, int id = 0) =>
            Funding.UpdatePaymentInformation(new PaymentInformation { Id = id, UserId = Client, ContractorId = contractorId, Type = type, PayIRD = ird, IRDPercentage = ird ? 20 : 0, Name = Lines.Tag() }, Coordinator);

        public ServiceClaim Claim(double amount, PaymentInformation info = null, FundingPurpose purpose = FundingPurpose.Support, ClaimStatus status = ClaimStatus.Pending, int? contractorId = null) =>
            new ServiceClaim { ServiceDocumentId = FundingDoc, Amount = amount, AmountExcludeGST = amount, PaymentInformation = info, PaymentInformationId = info?.Id, FundingPurpose = purpose, Status = status, CreatedById = Coordinator, ContractorId = contractorId, Date = DateTime.Now, DatePaid = DateTime.Now, ClaimStartDate = DateTime.Now, ClaimEndDate = DateTime.Now, ServiceClaimBreakdown = new ServiceClaimBreakdown() };

        public List<ServiceClaimEntity> Stored()
        {
            using (var db = DbContextFactory.Create())
                return db.ServiceClaims.Where(p => p.ServiceDocumentId == FundingDoc).OrderBy(p => p.Id).ToList();
        }

        // A completed appointment of the line, days after last week's Monday.
        public int Appointment(int day, int hours, SubAppointmentType kind, float mileage)
        {
            var start = Start.AddDays(49 + day).AddHours(9);
            using (var db = DbContextFactory.Create())
            {
                var type = new AppointmentTypeEntity { Value = Lines.Tag(), Type = SubAppointmentType.Careable | SubAppointmentType.Client | kind, AppointmentColor = new AppointmentColorEntity { Name = "Green" }, PayrollCode = new PayrollCodeEntity { Name = Lines.Tag() } };
                var appointment = new AppointmentEntity { ClientId = Client, StaffId = Coordinator, ServiceLineId = Line, AppointmentType = type, Status = AppointmentStatus.Completed, Mileage = mileage, Start = start, End = start.AddHours(hours), OriginalOccurenceStart = start, OriginalOccerenceEnd = start };
                db.Appointments.Add(appointment);
                db.SaveChanges();
                return appointment.Id;
            }
        }
    }

    public class FundingServiceTests
    {
        public FundingServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        static PaymentInformation Info(Funded f, int id) => Funded.Funding.GetPaymentInformation(f.Client).Single(p => p.Id == id);

        [Fact]
        public void ServiceClaimsAreSavedListedAndDeleted()
        {
            var f = new Funded();
            var contractor = Funded.User(RoleType.Contractor);
            var ird = f.Pay(contractor, PaymentInformationType.Default, true);
            var plain = f.Pay(contractor, PaymentInformationType.Additional);
            var renaissance = f.Pay(1393, PaymentInformationType.Additional);

            // Paying IRD splits the claim: 80 to the contractor and a separate 20 "IRD CLAIM".
            var split = Funded.Funding.UpdateServiceClaim(f.Claim(100, Info(f, ird)), f.Coordinator);
            var stored = f.Stored();
            Assert.Equal(80, stored.Single(p => p.Id == split).Amount);
            Assert.Equal(20, stored.Single(p => p.IRDClaim && p.Reference == "IRD CLAIM").Amount);

            // An external funding file claim adds the accrual (5%) as a paid credit to the Renaissance account.
            var external = Funded.Async.UpdateServiceClaimAsync(f.Claim(200, Info(f, plain), FundingPurpose.ExternalFundingFile), f.Coordinator).Result;
            var credit = f.Stored().Single(p => p.FundingPurpose == FundingPurpose.RemainingFundingCredit);
            Assert.Equal(10, credit.Amount);
            Assert.Equal(renaissance, credit.PaymentInformationId);
            Assert.Equal(ClaimStatus.AwaitingPay, credit.Status);
            Assert.Equal(new[] { 10.0 }, Funded.Funding.GetAccrualClaims(f.Client).Select(p => p.Amount));
            Assert.Single(Funded.Async.GetAccrualClaimsAsync(f.Client).Result);

            // A claim without payment information is saved too.
            var bare = Funded.Funding.UpdateServiceClaim(f.Claim(50), f.Coordinator);
            Assert.Equal(50, f.Stored().Single(p => p.Id == bare).Amount);

            Assert.Equal(5, Funded.Funding.GetAllServiceClaims().Count(p => p.ServiceDocumentId == f.FundingDoc));
            Assert.Equal(4, Funded.Funding.GetServiceClaimsByStatus(ClaimStatus.Pending).Count(p => p.ServiceDocumentId == f.FundingDoc));
            Assert.Equal(new[] { credit.Id }, Funded.Async.GetServiceClaimsByStatusAsync(ClaimStatus.AwaitingPay).Result.Where(p => p.ServiceDocumentId == f.FundingDoc).Select(p => p.Id));
            Assert.Equal(4, Funded.Async.GetPendingClaimsAsync().Result.Count(p => p.ServiceDocumentId == f.FundingDoc));
            Assert.Equal(200, Funded.Async.GetServiceClaimByIdAsync(external).Result.Amount);
            Assert.Equal(5, Funded.Async.GetServiceClaimsOverviewAsync(DateTime.Today, DateTime.Today).Result.Count(p => p.ServiceDocumentId == f.FundingDoc));

            var bulk = Funded.Async.UpdateServiceClaimsBulkAsync(new List<ServiceClaim> { f.Claim(11), f.Claim(22) }, f.Coordinator).Result;
            Assert.Equal(new[] { 11.0, 22.0 }, bulk.Select(p => p.Amount));
            Assert.All(bulk, p => Assert.Contains(f.Stored(), s => s.Id == p.Id));

            // Only pending or on-hold claims can be deleted.
            Assert.True(Funded.Funding.DeleteServiceClaim(new ServiceClaim { Id = bare }, f.Coordinator, f.Client));
            Assert.False(Funded.Funding.DeleteServiceClaim(new ServiceClaim { Id = credit.Id }, f.Coordinator, f.Client));
            Assert.True(Funded.Async.DeleteServiceClaimAsync(new ServiceClaim { Id = bulk[0].Id }, f.Coordinator, f.Client).Result);
            Assert.DoesNotContain(f.Stored(), p => p.Id == bare || p.Id == bulk[0].Id);
        }

        [Fact]
        public void FundingOfALineIsKeptAndMeasured()
        {
            var f = new Funded();
            var funding = Funded.Async.GetServiceLineFundingByIdAsync(f.Line).Result;
            Assert.Equal(40, funding.DirectSupportRate);
            Assert.Equal(5, funding.Accrual);

            var paid = Funded.Funding.UpdateServiceClaim(f.Claim(2000, status: ClaimStatus.AwaitingPay), f.Coordinator);
            Funded.Funding.UpdateServiceClaim(f.Claim(1000), f.Coordinator);
            Assert.Equal(49000, Funded.Async.GetFundingLeftAsync(f.FundingDoc, DateTime.Today).Result);
            Assert.Equal(51000, Funded.Async.GetFundingLeftAsync(f.FundingDoc, DateTime.Today, paid).Result);
            Assert.Equal(52000, Funded.Async.GetFundingLeftAsync(f.FundingDoc, DateTime.Today.AddDays(-1)).Result);

            // Overspending counts the paid support claims only.
            Assert.False(Funded.Funding.IsOverspending(f.FundingDoc));
            Funded.Funding.UpdateServiceClaim(f.Claim(50001, status: ClaimStatus.AwaitingPay), f.Coordinator);
            Assert.True(Funded.Funding.IsOverspending(f.FundingDoc));

            Assert.Equal(new[] { f.Line }, Funded.Async.GetFundingOverviewAsync(f.Coordinator).Result.Select(p => p.Id));
            Assert.Contains(Funded.Async.GetFundingOverviewAsync().Result, p => p.Id == f.Line);

            Assert.Empty(Funded.Funding.GetFundingDocuments(f.Line));
            Lines.Attach(f.FundingDoc);
            Assert.Equal("plan.pdf", Funded.Funding.GetFundingDocuments(f.Line).Single().FileName);
        }

        [Fact]
        public void ContractorsAreLinkedToClients()
        {
            var f = new Funded();
            var second = Funded.User(RoleType.Client, f.Coordinator);
            var ird = Lines.Tag();
            var contractor = Funded.User(RoleType.Contractor, null, ird);
            Funded.Async.UpdateContractorClientsAsync(new User { Id = contractor, Clients = Funded.Funding.GetAllClientContractors().Where(p => p.Id == f.Client || p.Id == second).ToList() }).Wait();

            Assert.Equal(new[] { f.Client, second }, Funded.Funding.GetContractorClients(contractor).Select(p => p.Id).OrderBy(p => p));
            Assert.Equal(new[] { f.Client, second }, Funded.Async.GetContractorClientIdsAsync(contractor).Result.OrderBy(p => p));
            Assert.Equal(new[] { contractor }, Funded.Funding.GetClientContractors(f.Client).Select(p => p.Id));
            // The coordinator of both clients sees their contractor once.
            Assert.Equal(new[] { contractor }, Funded.Funding.GetContractorsByParentId(f.Coordinator).Select(p => p.Id));
            Assert.Equal(contractor, Funded.Funding.GetContractorByIRD(ird).Id);
            Assert.Contains(Funded.Funding.GetAllClientContractors(), p => p.Id == second);
            Assert.Contains(Funded.Async.GetContractorsOverviewAsync().Result, p => p.Id == contractor && p.Clients.Count == 2);

            Funded.Funding.UpdateServiceClaim(f.Claim(5, contractorId: contractor), f.Coordinator);
            var latest = Funded.Funding.UpdateServiceClaim(f.Claim(6, contractorId: contractor), f.Coordinator);
            Assert.Equal(new[] { 5.0, 6.0 }, Funded.Funding.GetClaimsByContractor(contractor).Select(p => p.Amount).OrderBy(p => p));
            Assert.Equal(latest, Funded.Funding.GetLatestClaimByContractor().Single(p => p.ContractorId == contractor).Id);
        }

        [Fact]
        public void PaymentInformationKeepsOneDefault()
        {
            var f = new Funded();
            var contractor = Funded.User(RoleType.Contractor);
            var first = f.Pay(contractor, PaymentInformationType.Default);
            var renaissance = f.Pay(1393, PaymentInformationType.Additional);
            var second = Funded.Async.UpdatePaymentInformationAsync(new PaymentInformation { UserId = f.Client, ContractorId = contractor, Type = PaymentInformationType.Default }, f.Coordinator).Result;

            Assert.Equal(second, Funded.Funding.GetDefaultPaymentInformation(f.Client).Id);
            Assert.Equal(PaymentInformationType.Additional, Funded.Async.GetPaymentInformationByIdAsync(first).Result.Type);
            // Promoting an existing one demotes the default again.
            f.Pay(contractor, PaymentInformationType.Default, id: first);
            Assert.Equal(first, Funded.Async.GetDefaultPaymentInformationAsync(f.Client).Result.Id);
            Assert.Equal(1, Funded.Async.GetPaymentInformationAsync(f.Client).Result.Count(p => p.Type == PaymentInformationType.Default));
            Assert.Equal(3, Funded.Funding.GetPaymentInformation(f.Client).Count);
            Assert.Equal(3, Funded.Funding.GetAllPaymentInformation().Count(p => p.UserId == f.Client));
            Assert.Equal(3, Funded.Async.GetPaymentInformationOverviewAsync().Result.Count(p => p.UserId == f.Client));
            Assert.Equal(renaissance, Funded.Async.GetRenaissancePaymentInformationIdByUserId(f.Client).Result);
        }

        [Fact]
        public void SupportAndAdminClaimRunsAreCalculatedAndProcessed()
        {
            var f = new Funded();
            Funded.Funding.UpdateAdminPercentage(new AdminPercentage { FundingId = f.Line, Percentage = 10 }, f.Coordinator);
            f.Pay(1393, PaymentInformationType.Default);
            var support = new[] { f.Appointment(1, 4, SubAppointmentType.Support, 10), f.Appointment(2, 4, SubAppointmentType.Support, 10), f.Appointment(3, 4, SubAppointmentType.Support, 10) };
            var coordination = f.Appointment(4, 2, SubAppointmentType.Coordination, 0);

            // 1 week: consumables 10 + 1 chargeable coordination hour 45 + 12 support hours 480 + 30 km 24.
            var claim = Funded.Funding.CalculateSupportClaims(f.Coordinator).Single(p => p.ServiceDocumentId == f.FundingDoc);
            Assert.Equal(559, claim.Amount);
            Assert.False(claim.NotEnoughFunding);
            Assert.Equal(4, claim.AppointmentIds.Count);

            Funded.Funding.ProcessSupportClaims(new List<ServiceClaim> { claim }, support.Select(p => (int?)p).ToList(), f.Coordinator);
            Assert.Equal(ClaimStatus.AwaitingPay, f.Stored().Single().Status);
            using (var db = DbContextFactory.Create())
            {
                Assert.All(db.Appointments.Where(p => support.Contains(p.Id)), p => Assert.Equal(AppointmentProcessingStatus.Processed, p.ProcessingStatus));
                Assert.Equal(AppointmentProcessingStatus.NotProcessed, db.Appointments.Single(p => p.Id == coordination).ProcessingStatus);
            }

            // Yearly admin: 52000 / 52 weeks at 10% is 100 a week, from the document's start to last Sunday.
            var weeks = DateRangeUtilties.GetWeeksFromDateRange(f.Start, DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Sunday)).Count();
            var admin = Funded.Funding.CalculateAdminClaims(f.Coordinator).Single(p => p.ServiceDocumentId == f.FundingDoc);
            Assert.Equal(100 * weeks, admin.Amount, 2);
            Funded.Funding.ProcessAdminClaims(new List<ServiceClaim> { admin }, f.Coordinator);
            Assert.Equal(100 * weeks, f.Stored().Single(p => p.AdministrationFee).Amount, 2);
            Assert.DoesNotContain(Funded.Funding.CalculateAdminClaims(f.Coordinator), p => p.ServiceDocumentId == f.FundingDoc);

            // A new percentage closes the open one the second before it starts.
            var first = Funded.Async.GetServiceLineFundingByIdAsync(f.Line).Result.AdminPercentages.Single();
            Assert.Equal(DateTime.Today.AddYears(1000), first.EndDate);
            var next = Funded.Async.UpdateAdminPercentageAsync(new AdminPercentage { FundingId = f.Line, Percentage = 12, StartDate = DateTime.Today.AddDays(30), EndDate = DateTime.MaxValue }, f.Coordinator).Result;
            Assert.Equal(DateTime.Today.AddDays(30).AddSeconds(-1), Funded.Async.GetAdminPercentageByIdAsync(first.Id).Result.EndDate);
            Assert.Equal(12, Funded.Async.GetAdminPercentageByIdAsync(next).Result.Percentage);

            // Weekly admin's first run: 10% of the whole 52000, nothing before the effective date.
            var weekly = new Funded(AdminFrequency.Weekly);
            Funded.Funding.UpdateAdminPercentage(new AdminPercentage { FundingId = weekly.Line, Percentage = 10 }, weekly.Coordinator);
            weekly.Pay(1393, PaymentInformationType.Default);
            Assert.Equal(5200, Funded.Funding.CalculateAdminClaims(weekly.Coordinator).Single(p => p.ServiceDocumentId == weekly.FundingDoc).Amount, 2);
        }

        [Fact]
        public void InvoicingHistoryAndFinancialSettingsAreKept()
        {
            var f = new Funded();
            var history = Funded.Funding.UpdateInvoiceHistory(new InvoiceHistory { Name = "Inv", UserId = f.Coordinator, ServiceClaims = new List<ServiceClaim>(), Appointments = new List<Appointment>(), QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistory>(), FFSInvoiceHistory = new List<FFSInvoiceHistory>(), EGLInvoiceHistory = new List<EGLInvoiceHistory>() });
            Funded.Funding.UpdateInvoiceHistory(new InvoiceHistory { Id = history, Name = "Inv sent", Date = DateTime.Today, UserId = f.Coordinator, ServiceClaims = new List<ServiceClaim>(), Appointments = new List<Appointment>(), QUAVAVANInvoiceHistory = new List<QUAVAVANInvoiceHistory>(), FFSInvoiceHistory = new List<FFSInvoiceHistory>(), EGLInvoiceHistory = new List<EGLInvoiceHistory>() });

            var appointment = f.Appointment(1, 2, SubAppointmentType.Support, 0);
            using (var db = DbContextFactory.Create())
            {
                db.Appointments.Single(p => p.Id == appointment).ProcessingStatus = AppointmentProcessingStatus.Pending;
                db.SaveChanges();
            }
            Funded.Funding.InvoiceAppointments(history);

            var contractor = Funded.User(RoleType.Contractor);
            var info = Info(f, f.Pay(contractor, PaymentInformationType.Default, true));
            var processed = f.Claim(100, info);
            processed.InvoiceStatus = ClaimInvoiceStatus.Processed;
            var claim = Funded.Funding.UpdateServiceClaim(processed, f.Coordinator);
            Funded.Funding.InvoiceClaims(history, f.Coordinator);

            using (var db = DbContextFactory.Create())
            {
                var invoiced = db.Appointments.Single(p => p.Id == appointment);
                Assert.Equal(AppointmentProcessingStatus.Processed, invoiced.ProcessingStatus);
                Assert.Equal(history, invoiced.HistoryId);
            }
            Assert.All(f.Stored(), p => Assert.Equal(ClaimInvoiceStatus.Invoiced, p.InvoiceStatus));
            var read = Funded.Funding.GetInvoiceHistory().Single(p => p.Id == history);
            Assert.Equal("Inv sent", read.Name);
            Assert.Equal(2, read.ServiceClaims.Count);
            // The IRD part has no claim audit of its own, so it reads as a duplicate; the claim does not.
            var duplicates = Funded.Funding.GetDuplicateClaims().Where(p => p.ServiceDocumentId == f.FundingDoc).ToList();
            Assert.True(duplicates.Single().IRDClaim);

            var run = Funded.Funding.UpdateProcessedClaimsHistory(Run(0, "Run"));
            Funded.Funding.UpdateProcessedClaimsHistory(Run(run, "Run checked"));
            Assert.Equal("Run checked", Funded.Funding.GetProcessedClaimsHistory().Single(p => p.Id == run).Name);
            Funded.Async.UpdateProcessedClaimsHistoryAsync(Run(run, "Run async")).Wait();
            Assert.Equal("Run async", Funded.Funding.GetProcessedClaimsHistory().Single(p => p.Id == run).Name);

            var setting = Funded.Funding.UpdateFinancialInformation(new FinancialInformation { Name = "GST", Type = FinancialInformationType.None, Value = "1" }, f.Coordinator);
            Funded.Funding.UpdateFinancialInformation(new FinancialInformation { Id = setting, Name = "GST", Type = FinancialInformationType.None, Value = "2" }, f.Coordinator);
            Assert.Equal("2", Funded.Funding.GetFinancialInformation(FinancialInformationType.None).Value);

            ProcessedClaimsHistory Run(int id, string name) => new ProcessedClaimsHistory { Id = id, Name = name, Date = DateTime.Today, UserId = f.Coordinator, ServiceClaims = new List<ServiceClaim>(), AdminClaimsHistory = new List<AdminClaimHistory>(), DirectCreditHistory = new List<DirectCreditHistory>(), DirectSupportClaimsHistory = new List<DirectSupportClaimHistory>() };
        }
    }
}

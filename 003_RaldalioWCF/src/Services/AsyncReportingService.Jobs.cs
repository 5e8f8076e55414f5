using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Entity.ReportingItems.Invoicing;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Shared.Enums.Service;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        // The context the saved-report line loaders read; each operation sets it for its own use.
        private RaldalioDevDB _db;

        /// <summary>
        /// One line per client, service line and invoicing period holding locked appointments not
        /// yet invoiced, up to the invoice date; the volume of a client's lines in one period is
        /// shared out by AllocateVolumeWithinPeriod.
        /// </summary>
        private async Task<List<FFSInvoiceReportLine>> GenerateFFSReportAsync(DateTime invoiceDate, string invoiceId, StringBuilder log, IEnumerable<int> clientIdsFilter)
        {
            var result = new List<FFSInvoiceReportLine>();
            List<TimePeriodEntity> allTimePeriods;
            using (var context = DbContextFactory.Create())
            {
                allTimePeriods = await context.TimePeriods.ToListAsync();
            }
            IServiceContract services = new ServicesService();
            foreach (var user in (await GetSILInvoicingUsersAsync(invoiceDate)).Where(p => clientIdsFilter == null || clientIdsFilter.Contains(p.Id)))
            {
                var serviceLines = services.GetServiceLines(user.Id, true, false).Where(p => p.ServiceType.InvoicingType == InvoicingType.MonthlySIL).ToList();
                if (serviceLines.Count == 0)
                {
                    log.AppendLine($"{user.FullName}: no SIL service line");
                    continue;
                }
                var appointments = await GetAppointmentsForServiceLinesAsync(serviceLines.Select(p => p.Id).ToList(), serviceLines.Min(p => p.Start), invoiceDate);
                var periodLines = new List<(int PeriodId, FFSInvoiceReportLine Line)>();
                foreach (var serviceLine in serviceLines)
                {
                    var lineAppointments = appointments.Where(p => p.ServiceLineId == serviceLine.Id).ToList();
                    var invoiced = lineAppointments.Where(p => p.ProcessingStatus == AppointmentProcessingStatus.Processed).ToList();
                    var open = lineAppointments.Except(invoiced).ToList();
                    foreach (var period in GetInvoicingPeriodsForServiceLine(serviceLine.Id, invoiceDate, open, allTimePeriods))
                    {
                        var weeks = IntersectingWeeks(DateRangeUtilties.GetWeeksFromDateRange(period.Start, period.End), serviceLine.Start, serviceLine.End).ToList();
                        periodLines.Add((period.Id, new FFSInvoiceReportLine
                        {
                            InvId = invoiceId,
                            Name = user.FullName,
                            NHI = user.UserId,
                            ServiceId = serviceLine.ServiceType.Code,
                            ServiceStart = serviceLine.Start > period.Start ? serviceLine.Start : period.Start,
                            ServiceEnd = serviceLine.End < period.End ? serviceLine.End : period.End,
                            Rate = serviceLine.ServiceType.Rate,
                            RawVolume = SumLockedHours(open, period.Start, period.End),
                            TimesheetHours = SumAllHours(lineAppointments, period.Start, period.End),
                            PreviouslyInvoiced = SumAllHours(invoiced, period.Start, period.End),
                            WeeklyPlanned = MathUtilities.Round2(weeks.Sum(w => serviceLine.GetCurrentServiceDocument(w.Start)?.WeeklyHours ?? 0)),
                            ClientId = user.Id,
                            ServiceDocumentId = serviceLine.GetCurrentServiceDocument(period.Start)?.Id ?? 0,
                            IncludeInInvoice = true,
                            LineAppointments = open.Where(p => p.Status == AppointmentStatus.Locked && Overlaps(p.Start, p.End, period.Start, period.End))
                                .Select(p => new FFSInvoiceReportLineAppointment { AppointmentId = p.Id }).ToList()
                        }));
                    }
                }
                foreach (var period in periodLines.GroupBy(p => p.PeriodId))
                {
                    AllocateVolumeWithinPeriod(period.Select(p => p.Line).ToList());
                }
                result.AddRange(periodLines.Select(p => p.Line));
            }
            int lineId = 1;
            result.ForEach(p => p.LineId = lineId++);
            return result;
        }

        public async Task<QUAVAVANInvoicingReportResult> GetQUAVAVANInvoicingReportAsync(DateTime date, string invoiceId, IEnumerable<int> clientIdsFilter = null)
        {
            var items = await Task.Run(() => new ReportingService().QUAVAVANInvoicingReport(date, invoiceId));
            var lines = items.Where(p => clientIdsFilter == null || clientIdsFilter.Contains(p.ClientId)).Select(p => new QUAVAVANInvoiceReportLine
            {
                ClientId = p.ClientId,
                ServiceDocumentId = p.ServiceDocumentId,
                Name = p.Name,
                InvId = p.InvId,
                LineId = p.LineId,
                NHI = p.NHI,
                ServiceId = p.ServiceId,
                Volume = p.Volume,
                ServiceStart = p.ServiceStart,
                ServiceEnd = p.ServiceEnd,
                LineTotal = p.LineTotal,
                IncludeInInvoice = true,
                LineClaims = p.Claims.Select(c => new QUAVAVANInvoiceReportLineClaim { ClaimId = c.Id, Claim = c }).ToList()
            }).ToList();

            double total = lines.Sum(p => p.LineTotal);
            double gst = MathUtilities.Round2(total * 0.15);
            var cur = await GetCurrentPeriodEntityAsync(date);
            var header = new QUAVAVANHeaderReportItem
            {
                InvId = invoiceId,
                Provider = "Example Care Services Ltd",
                InvDate = DateTime.Now,
                InvBegin = lines.Any(p => p.Volume != 0) ? lines.Where(p => p.Volume != 0).Min(p => p.ServiceStart) : date,
                InvEnd = cur?.End ?? date,
                InvTotal = MathUtilities.Round2(total),
                GST = gst,
                Total = MathUtilities.Round2(total + gst)
            };
            return new QUAVAVANInvoicingReportResult { Items = lines, Header = header, Log = $"{lines.Count} lines" };
        }

        /// <summary>
        /// The EGL run takes no date: it bills claims paid up to now, and the invoice id names
        /// every line.
        /// </summary>
        public async Task<EGLInvoicingReportResult> GetEGLInvoicingReportAsync(DateTime date, string invoiceId, IEnumerable<int> clientIdsFilter = null)
        {
            var items = await Task.Run(() => new ReportingService().EGLInvoicingReport());
            var clientOf = ClientsOf(items.SelectMany(p => p.Claims));
            int lineId = 1;
            var lines = items.Select(p => new EGLInvoiceReportLine
            {
                ClientId = clientOf[p.Claims.First().ServiceDocumentId],
                ServiceDocumentId = p.Claims.First().ServiceDocumentId,
                InvId = invoiceId,
                ClientName = p.ClientName,
                NHINumber = p.NHINumber,
                Start = p.Start,
                End = p.End,
                Amount = p.Amount,
                IncludeInInvoice = true,
                LineClaims = p.Claims.Select(c => new EGLInvoiceReportLineClaim { ClaimId = c.Id, Claim = c }).ToList()
            }).Where(p => clientIdsFilter == null || clientIdsFilter.Contains(p.ClientId)).ToList();
            lines.ForEach(p => p.LineId = lineId++);
            return new EGLInvoicingReportResult { Items = lines, Log = $"{lines.Count} lines" };
        }

        public Task<ReportGenerationResult<ServiceClaim>> GetSupportClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null)
        {
            return Task.Run(() => ClaimRun(() => new FundingService().CalculateSupportClaims(auditUserId), clientIdsFilter));
        }

        public Task<ReportGenerationResult<ServiceClaim>> GetAdminClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null)
        {
            return Task.Run(() => ClaimRun(() => new FundingService().CalculateAdminClaims(auditUserId), clientIdsFilter));
        }

        public Task<ReportGenerationResult<ServiceClaim>> GetSetupFeeClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null)
        {
            return Task.Run(() => ClaimRun(() => CalculateSetupFeeClaims(auditUserId), clientIdsFilter));
        }

        /// <summary>
        /// One claim per funded service line with a setup fee that none of its documents has
        /// claimed yet, against the line's current (or last) funding document.
        /// </summary>
        private List<ServiceClaim> CalculateSetupFeeClaims(int auditUserId)
        {
            var result = new List<ServiceClaim>();
            IServiceContract services = new ServicesService();
            foreach (User user in new UserService().GetUsersWithFunding().Where(p => !p.IsTestUser))
            {
                foreach (ServiceLine serviceLine in services.GetServiceLines(user.Id, true, true).Where(p => p.ServiceType.UseFunding && p.ServiceType.CanAddClaims && p.Funding.SetupFee > 0))
                {
                    ServiceDocument document = serviceLine.GetCurrentServiceDocument(DateTime.Today) ?? serviceLine.GetLastServiceDocument();
                    if (document == null || serviceLine.Documents.SelectMany(p => p.Claims).Any(p => p.ServiceClaimBreakdown?.SetupFee > 0))
                    {
                        continue;
                    }
                    result.Add(new ServiceClaim
                    {
                        CreatedById = auditUserId,
                        ClientId = user.Id,
                        ClientName = user.FullName,
                        Date = DateTime.Now,
                        ServiceDocumentId = document.Id,
                        ServiceType = serviceLine.ServiceType.ToString(),
                        ClaimStartDate = serviceLine.Start,
                        ClaimEndDate = serviceLine.Start,
                        FundingPurpose = FundingPurpose.Support,
                        Amount = MathUtilities.Round2(serviceLine.Funding.SetupFee),
                        AmountExcludeGST = MathUtilities.Round2(serviceLine.Funding.SetupFee),
                        AutoGenerated = true,
                        ServiceClaimBreakdown = new ServiceClaimBreakdown { SetupFee = MathUtilities.Round2(serviceLine.Funding.SetupFee) }
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Runs a claim calculation over all funded clients and keeps the claims of the filtered
        /// clients; a funded client left without a claim is reported as skipped.
        /// </summary>
        private ReportGenerationResult<ServiceClaim> ClaimRun(Func<List<ServiceClaim>> calculate, IEnumerable<int> clientIdsFilter)
        {
            var result = new ReportGenerationResult<ServiceClaim>();
            var log = new StringBuilder();
            var clients = new UserService().GetUsersWithFunding().Where(p => !p.IsTestUser && (clientIdsFilter == null || clientIdsFilter.Contains(p.Id))).ToList();
            var reason = ReportSkipReason.NoWeeklyTimesheetDocumentFailure;
            try
            {
                var claims = calculate();
                var clientOf = ClientsOf(claims);
                claims.ForEach(p => p.ClientId = clientOf[p.ServiceDocumentId]);
                result.Items = claims.Where(p => clients.Any(c => c.Id == p.ClientId)).ToList();
            }
            catch (Exception e)
            {
                log.AppendLine(e.Message);
                reason = ReportSkipReason.ExceptionLogged;
            }
            result.SkippedClients = clients.Where(c => !result.Items.Any(p => p.ClientId == c.Id))
                .Select(c => new SkippedClientInfo { ClientId = c.Id, FullName = c.FullName, Reason = reason }).ToList();
            log.AppendLine($"{result.Items.Count} claims, {result.SkippedClients.Count} clients skipped");
            result.Log = log.ToString();
            return result;
        }

        /// <summary>
        /// The client of each claim's service document, keyed by document id.
        /// </summary>
        private static Dictionary<int, int> ClientsOf(IEnumerable<ServiceClaim> claims)
        {
            var documentIds = claims.Select(p => p.ServiceDocumentId).Distinct().ToList();
            using (var db = DbContextFactory.Create())
            {
                return db.ServiceDocuments.Where(p => documentIds.Contains(p.Id)).Select(p => new { p.Id, p.ServiceLine.UserId }).ToDictionary(p => p.Id, p => p.UserId);
            }
        }

        public Task<int> UpdateInvoiceHistoryAsync(InvoiceHistory history)
        {
            return Task.Run(() => new FundingService().UpdateInvoiceHistory(history));
        }

        public async Task InvoiceAppointmentsByIdAsync(int historyId, List<int> appointmentIds)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                foreach (var appointment in await db.Appointments.Where(p => appointmentIds.Contains(p.Id)).ToListAsync())
                {
                    appointment.ProcessingStatus = AppointmentProcessingStatus.Processed;
                    appointment.HistoryId = historyId;
                }
                await db.SaveChangesAsync();
            }
        }

        public async Task InvoiceClaimsAsync(int historyId, int auditUserId, List<int> claimIds)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                foreach (var claim in await context.ServiceClaims.Include(p => p.ServiceDocument.ServiceLine).Where(p => claimIds.Contains(p.Id)).ToListAsync())
                {
                    ServiceClaimEntity old = claim.Clone();
                    claim.InvoiceStatus = ClaimInvoiceStatus.Invoiced;
                    claim.InvoiceHistoryId = historyId;
                    AuditTrail.Audit<ServiceClaimEntity>(context, auditUserId, null, claim.ServiceDocument.ServiceLine.UserId, claim.Id, AuditObject.ServiceDocumentFunding, AuditType.Update, old, claim);
                }
                await context.SaveChangesAsync();
            }
        }

        public async Task<List<InvoiceReport>> GetAllInvoiceReportsAsync(HistoryType type)
        {
            var reports = await GetInvoiceReportSummariesAsync(type);
            using (_db = DbContextFactory.Create())
            {
                reports.ForEach(LoadLines);
            }
            return reports;
        }

        public async Task<InvoiceReport> GetInvoiceReportByIdAsync(int id)
        {
            using (_db = DbContextFactory.Create())
            {
                var type = await _db.InvoiceReports.Where(p => p.Id == id).Select(p => (HistoryType?)p.HistoryType).FirstOrDefaultAsync();
                if (type == null)
                {
                    return null;
                }
                var report = (await GetInvoiceReportSummariesAsync(type.Value)).Single(p => p.Id == id);
                LoadLines(report);
                return report;
            }
        }

        private void LoadLines(InvoiceReport report)
        {
            report.FFSLines = GetFFSInvoiceReportLines(report.Id);
            report.QUAVAVANLines = GetQUAVAVANInvoiceReportLines(report.Id);
            report.EGLLines = GetEGLInvoiceReportLines(report.Id);
            report.AdminClaimLines = GetAdminClaimReportLines(report.Id);
            report.SupportClaimLines = GetSupportClaimReportLines(report.Id);
            report.DirectCreditScheduleLines = GetDirectCreditScheduleReportLines(report.Id);
            report.SetupFeeLines = GetSetupFeeReportLines(report.Id);
        }

        private List<SetupFeeReportLine> GetSetupFeeReportLines(int id)
        {
            return _db.SetupFeeReportLines.Include(p => p.LineClaims.Select(c => c.Claim)).Where(p => p.InvoiceReportId == id).ToList().Select(l => new SetupFeeReportLine
            {
                Id = l.Id,
                InvoiceReportId = l.InvoiceReportId,
                ClientId = l.ClientId,
                FullName = l.FullName,
                ServiceType = l.ServiceType,
                Start = l.Start,
                End = l.End,
                Amount = l.Amount,
                LineClaims = l.LineClaims.Select(c => new SetupFeeReportLineClaim { Id = c.Id, LineId = c.LineId, ClaimId = c.ClaimId, Claim = Mapper.MapClaim(c.Claim) }).ToList()
            }).ToList();
        }

        /// <summary>
        /// All saved invoice lines of one client, of every kind, across all reports.
        /// </summary>
        public async Task<UserInvoicingResult> GetUserInvoicingAsync(int clientId)
        {
            var result = new UserInvoicingResult();
            using (_db = DbContextFactory.Create())
            {
                foreach (int id in await _db.InvoiceReports.Select(p => p.Id).ToListAsync())
                {
                    result.FFS.AddRange(GetFFSInvoiceReportLines(id).Where(p => p.ClientId == clientId));
                    result.QUAVAVAN.AddRange(GetQUAVAVANInvoiceReportLines(id).Where(p => p.ClientId == clientId));
                    result.EGL.AddRange(GetEGLInvoiceReportLines(id).Where(p => p.ClientId == clientId));
                    result.Admin.AddRange(GetAdminClaimReportLines(id).Where(p => p.ClientId == clientId));
                    result.Support.AddRange(GetSupportClaimReportLines(id).Where(p => p.ClientId == clientId));
                    result.DirectCreditSchedule.AddRange(GetDirectCreditScheduleReportLines(id).Where(p => p.ClientId == clientId));
                    result.SetupFees.AddRange(GetSetupFeeReportLines(id).Where(p => p.ClientId == clientId));
                }
            }
            return result;
        }

        /// <summary>
        /// Saves a report with its lines and their links; rows that already have an id are
        /// updated, the others added. Returns the report id.
        /// </summary>
        public async Task<int> UpdateInvoiceReportAsync(InvoiceReport report)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                InvoiceReportEntity entity = Mapper.MapInvoiceReport(report);
                if (entity.Id == 0)
                {
                    entity.Date = DateTime.Now;
                }
                db.InvoiceReports.Add(entity);
                foreach (var entry in db.ChangeTracker.Entries().ToList())
                {
                    if ((int)entry.Property("Id").CurrentValue != 0)
                    {
                        entry.State = EntityState.Modified;
                    }
                }
                await db.SaveChangesAsync();
                return entity.Id;
            }
        }
    }
}

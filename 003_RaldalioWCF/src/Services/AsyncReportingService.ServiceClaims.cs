/*
 * Generates service claims for contractors whose Contractor is flagged IsRenaissanceContractor,
 * and reads stored invoice reports of one history type back as InvoiceReport object graphs.
 * GenerateServiceClaims runs claim generation for each contractor through an AsyncServiceManager
 * that shares one RaldalioDevDB context. The first contractor's result acts as a gate: unless an
 * admin-contractor claim in it carries a skip reason outside two failure reasons, the method
 * returns an empty result. Otherwise it pairs approved admin weekly timesheet documents with those
 * first-pass claims, caps payable amounts, runs matching service handlers and tallies counts and
 * totals. GetInvoices projects the whole report graph in one query, then rebuilds entity objects
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Shared.Enums.Service;
using Raldalio.Utilities;
using Raldalio.WCF.Activation;
using Raldalio.WCF.Contracts;
using Raldalio.Entity.UI;
using Raldalio.Entity.Payroll;
using Raldalio.Shared.Enums.Client;
using Raldalio.Shared.Enums.Settings;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.DataMapping;
using Raldalio.WCF.Model;
using Raldalio.WCF.Utilities;
using Raldalio.Shared.Enums.FileUpload;
using Raldalio.Shared.Enums.Membership;
using Raldalio.Shared.Enums.Rates;
using System.Data.SqlClient;
using Raldalio.Entity.Files;
using Raldalio.Entity.Items.RosterTimesheet;
using Raldalio.Entity.Reporting;
using Raldalio.Entity.Payroll.ReportingModels;
using static Raldalio.Entity.ReportingItems.ReportLinesByUserWithSummary;
using Raldalio.Entity.ReportingItems.FileContent;
using Raldalio.Entity.ReportingItems.FileContent.VisitLogList;
using Raldalio.Entity.ReportingItems.Fees;
using Raldalio.Utilities.Configuration;
using Raldalio.Utilities.Logging;
using Raldalio.WCF.Managers;
using Raldalio.WCF.Model.Payroll;
using Raldalio.Entity.Shared.Lists;
using Raldalio.Shared.ReportingItems.FileContent.ServicePlanOverview;
using Raldalio.Data.DataBase;
using ServicePlanOverview = Raldalio.Shared.ReportingItems.FileContent.ServicePlanOverview.ServicePlanOverview;
using ServicePlanOverviewHeader = Raldalio.Shared.ReportingItems.FileContent.ServicePlanOverview.ServicePlanOverviewHeader;
using Raldalio.Entity.Ordering.Requests;
using Raldalio.Entity.ReportingItems.Ordering;
using Raldalio.Shared.Enums.Ordering;
using Raldalio.Entity.ReportingItems.Donations;
using Raldalio.Shared.Enums.Staff;
using System.Web;
using Raldalio.Shared.Enums.Document;
using System.Xml.Serialization;
using System.Collections.Concurrent;

namespace Raldalio.WCF.Services
{
	public partial class AsyncReportingService : IAsyncReportingContract
	{
		/// <summary>
		/// Returns an empty ClaimCalculationResult when no contractor matches or the first
		/// contractor's batch fails the gate. Otherwise the result holds each claim paired with a
		/// qualifying document, and its counters are filled as each claim is processed. log is only
		/// passed to service-line loading, and auditUserId goes to claim persistence and the
		/// handlers.
		/// </summary>
		public async Task<ClaimCalculationResult<ServiceClaim>> GenerateServiceClaims(Raldalio.Entity.Items.User user, StringBuilder log, int auditUserId)
		{
			// These skip reasons count as failures. If the first admin-contractor claim has either
			// one, the loop stops and the method returns no claims.
			var failureReasons = new List<ReportSkipReason>
			{
				ReportSkipReason.NoWeeklyTimesheetDocumentFailure,
				ReportSkipReason.ExceptionLogged
			};

			using (var dio = new RaldalioDevDB())
			{
				// The context and AsyncServiceManager are both given _connectionString, so the
				// reads, writes and SaveChangesAsync calls below use the same connection settings.
				dio.Database.Connection.ConnectionString = _connectionString;

				var claimCalculationResults = new ClaimCalculationResult<ServiceClaim>();

				// adminClaims also acts as a first-pass flag. It stays null until the first
				// contractor has been processed, and only that contractor's claims are later
				// matched to documents.
				List<ServiceClaim> adminClaims = null;
				// Set only in the first pass; the gate after the loop reads this value alone.
				ReportSkipReason? skippedReason = null;

				using (var asyncServiceManager = new AsyncServiceManager(user, _connectionString))
				{
					var paymentInformations = await
						asyncServiceManager.UserManager.DatabaseReader.GetPaymentInformations(dio);

					// A null Contractor counts as false, so payment records without one are
					// dropped.
					var contractors = paymentInformations
						.Where(p => p.Contractor?.IsRenaissanceContractor ?? false)
						.ToList();

					// Service lines for all contractors are loaded in one call, then split per
					// contractor inside the loop by Service.User.Id.
					var serviceLines =
						await asyncServiceManager.ServiceLineManager.GetServiceLinesFora(contractors, dio, log, false);

					// Only the first-pass branch adds to this list, so it ends with at most one
					// entry, today's date. A break leaves it empty.
					var adminClaimGenerationDates = new List<DateTime>();
					
					foreach (var paymentInfo in contractors)
					{
						var contractor = paymentInfo.Contractor;
						var serviceLinesForContractor = serviceLines.Where(sl => sl.Service.User.Id == contractor.Id)
							.ToList();

						// True only on the first iteration. After it, adminClaims holds the
						// returned list; a null list would already have thrown at the
						// FirstOrDefault below.
						if (adminClaims == null)
						{
							// Only service lines that are not Inactive and whose ServiceType
							// allows claims are passed, with today as the date; Item1 of the
							// returned tuple is the claim list.
							var claimsAndSkipResult = await asyncServiceManager.ClientManager.DatabaseWriter
								.GenerateServiceClaims(
									dio,
									serviceLinesForContractor.Where(sl => sl.Status != ServiceLineStatus.Inactive && sl.ServiceType.CanAddClaims).ToList(),
									paymentInfo,
									DateTime.Today);

							adminClaims = claimsAndSkipResult.Item1;

							// The gate value is the SkippedReason of the first claim whose
							// contractor is an Admin user. It is null when no such claim exists or
							// that claim has no reason.
							skippedReason = claimsAndSkipResult.Item1.FirstOrDefault(c => c.Contractor?.UserType == UserType.Admin)?.SkippedReason;
							// Continuing requires a reason that is set and is outside
							// failureReasons; the first pass's changes are saved here. A null or
							// failure reason breaks out at once, so no later contractor is
							// processed and the check after the loop returns the empty result.
							if (skippedReason != null && !failureReasons.Contains(skippedReason.Value))
							{
								await dio.SaveChangesAsync();
								adminClaimGenerationDates.Add(DateTime.Today);
							}
							else
							{
								break;
							}
						}
						else
						{
							// Later contractors go through the same generator and context. Only
							// the first contractor's claims are matched to documents further down.
							var claimsAndSkipResult = await asyncServiceManager.ClientManager.DatabaseWriter
								.GenerateServiceClaims(
									dio,
									serviceLinesForContractor.Where(sl => sl.Status != ServiceLineStatus.Inactive && sl.ServiceType.CanAddClaims).ToList(),
									paymentInfo,
									DateTime.Today);
						}
					}

					// Repeats the gate test. An empty contractor list leaves skippedReason null,
					// and a break leaves a failing value, so both return the empty result before
					// any documents are read.
					if (skippedReason == null || failureReasons.Contains(skippedReason.Value)) return claimCalculationResults;

					// Runs at most once, and the body uses DateTime.Today directly rather than the
					// stored date.
					foreach (var adminClaimGenerationDate in adminClaimGenerationDates)
					{
						// Fetches approved weekly timesheet documents of Admin users. Only those
						// whose EndDate falls before the date DateRangeUtilties.StartOfWeek
						// returns for today, with Sunday as the week start, are kept.
						var serviceDocuments = (await asyncServiceManager.ServiceManager.DatabaseReader.GetServiceDocuments(
							dio, null, null, true, -1, new List<UserType> { UserType.Admin },
							new List<DocumentType> { DocumentType.WeeklyTimesheet },
							new List<DocumentStatus> { DocumentStatus.Approved })).Where(d => d.EndDate < DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Sunday)).ToList();
						
						foreach (var document in serviceDocuments)
						{
							// A document is matched to a claim when the claim's contractor Id
							// equals the document's UserId. If one user has several documents,
							// FirstOrDefault returns the same claim each time, so that claim is
							// updated and added to the results again.
							var claim = adminClaims.FirstOrDefault(p => p.PaymentInformation.Contractor.Id == document.UserId);
							if (claim == null) continue;

							// Sums every administration-fee claim in the first-pass list that was
							// paid on or after the document's EffectiveDate. This sum is the
							// amount already counted against the cap.
							var adminClaimAmount = adminClaims.Where(p => p.AdministrationFee && p.DatePaid >= document.EffectiveDate).Sum(p => p.Amount);

							claim.ServiceDocument = document;

							// Only payable claims are capped and given GST; zero-balance and other
							// modes keep their amounts.
							if (claim.ClaimMode == ClaimMode.Payable)
							{
								adminClaimAmount += claim.Amount;
								// The cap test uses the running total including this claim: a
								// maximum of 1000, earlier claims of 700 and a claim of 400 give
								// 1100, which exceeds it.
								if (adminClaimAmount > AdminResources.AdminPayrollMaximumPerCareCoordinator)
								{
									if (AdminResources.AdminAdministrationFeePayrollMaximumLogic)
									{
										// The remaining allowance is the maximum minus the fee
										// claims counted before this one, never below zero. For
										// example, a maximum of 1000 with earlier claims summing
										// to 700 leaves 300.
										claim.Amount = Math.Max(0.0, AdminResources.AdminPayrollMaximumPerCareCoordinator - (adminClaimAmount - claim.Amount));
									}
									else
									{
										// With the partial-allowance setting off, an over-cap
										// claim is zeroed and marked skipped. In the 700 plus 400
										// case it becomes 0 instead of 300, counts as skipped
										// below and adds nothing to TotalClaimed.
										claim.Amount = 0.0;
										claim.SkippedReason = ReportSkipReason.TimesheetValueBelowMinimum;
									}
								}

								// GST is one tenth of the final, possibly capped, amount: a claim
								// trimmed to 300 gets 30, and a zeroed claim gets 0.
								claim.GST = claim.Amount / 10;
							}

							// GetServiceClaim works from the claim's service line and the adjusted
							// claim. Its result is passed to each matching handler together with
							// the claim.
							var serviceClaim = await asyncServiceManager.ClientManager.GetServiceClaim(claim.ServiceLine, claim, dio, auditUserId);

							// Handlers are chosen by comparing the claim's ServiceType string with
							// the name of the handler's ServiceType enum value. The == comparison
							// is exact and case-sensitive, and ToList takes the matches before any
							// await.
							foreach (var serviceHandler in asyncServiceManager.ServiceHandlers.Where(sh => claim.ServiceType == sh.ServiceType.ToString()).ToList())
							{
								await serviceHandler.AddClaimWrapper(claim.ServiceLine, dio, auditUserId, serviceClaim, claim);
							}

							// The += inside each conditional already stores the incremented value,
							// and the assignment writes that same value back. Each counter
							// therefore grows by exactly one when its condition holds.
							claimCalculationResults.SuccessfulClaims = claim.ClaimMode == ClaimMode.Payable && claim.SkippedReason == null ? claimCalculationResults.SuccessfulClaims += 1 : claimCalculationResults.SuccessfulClaims;
							// Only payable claims without a skip reason add to TotalClaimed, so a
							// claim zeroed by the cap adds nothing.
							claimCalculationResults.TotalClaimed += claim.ClaimMode == ClaimMode.Payable && claim.SkippedReason == null ? claim.Amount : 0;

							claimCalculationResults.SuccessfulZeroBalanceClaims =
								claim.ClaimMode == ClaimMode.ZeroBalance && claim.SkippedReason == null ? claimCalculationResults.SuccessfulZeroBalanceClaims += 1 : claimCalculationResults.SuccessfulZeroBalanceClaims;
							// Any claim with a skip reason is counted as skipped, whatever its
							// mode. A claim of another mode with no reason is counted nowhere but
							// is still returned.
							claimCalculationResults.SkippedClaims = claim.SkippedReason != null ? claimCalculationResults.SkippedClaims += 1 : claimCalculationResults.SkippedClaims;

							// Every processed claim is marked Claimed, skipped ones included, and
							// its assigned client is recorded.
							claim.InvoiceStatus = ClaimInvoiceStatus.Claimed;
							claimCalculationResults.ClientIds.Add(claim.ServiceLine.Service.AssignedUserId);
							claimCalculationResults.ServiceClaims.Add(claim);
						}
						// One save per date persists the claim updates, the handler work and any
						// changes still tracked from the per-contractor pass.
						await dio.SaveChangesAsync();
					}
				}

				// Reached after the manager is disposed. The counts cover only claims that were
				// matched to a document.
				return claimCalculationResults;
			}
		}

		/// <summary>
		/// Returns every stored InvoiceReport of the given HistoryType, with its user, line
		/// collections and nested claims, or an empty list when none match.
		/// </summary>
		public async Task<List<InvoiceReport>> GetInvoices(HistoryType type)
		{
			using (var dio = new RaldalioDevDB())
			{
				// The first stage projects only the listed columns into anonymous types, so Entity
				// Framework builds one query over the nested collections and tracks no entities.
				// Mapped entity types such as InvoiceReport cannot be constructed inside a LINQ to
				// Entities query, so building them is left to the second stage.
				var result = await dio.InvoiceReport
					.Where(i => i.HistoryType == type)
					.Select(r => new
					{
						r.Id,
						r.Name,
						r.Date,
						r.ReportType,
						r.UserId,
						r.GST,
						r.InvBegin,
						r.InvDate,
						r.InvEnd,
						r.InvId,
						r.InvTotal,
						r.Provider,
						r.Total,
						r.HistoryType,
						User = new
						{
							r.User.Id,
							r.User.FirstName,
							r.User.LastName,
							r.User.UserType,
							r.User.CompanyName
						},
						FFSLines = r.FFSLines.Select(f => new
						{
							f.BillingCodeName,
							f.BillingCodeTitle,
							f.ClaimMode,
							f.ClientId,
							f.ClientName,
							f.DirectCost,
							f.FundingReportName,
							f.RefundableHEP,
							f.ServiceDate,
							f.ServiceTime,
							f.ServiceType,
							f.Subtotal,
							f.Total,

							AboveCapRepresentative = f.AboveCapRepresentative != null
								? new
								{
									f.AboveCapRepresentative.Id,
									f.AboveCapRepresentative.Minutes,
									f.AboveCapRepresentative.PaymentInformation.PaymentMethod,
									User = new
									{
										f.AboveCapRepresentative.PaymentInformation.User.Id,
										f.AboveCapRepresentative.PaymentInformation.User.FirstName,
										f.AboveCapRepresentative.PaymentInformation.User.LastName,
										f.AboveCapRepresentative.PaymentInformation.User.UserType,
										f.AboveCapRepresentative.PaymentInformation.User.CompanyName
									},
									Contractor = new
									{
										f.AboveCapRepresentative.PaymentInformation.Contractor.Id,
										f.AboveCapRepresentative.PaymentInformation.Contractor.FirstName,
										f.AboveCapRepresentative.PaymentInformation.Contractor.LastName,
										f.AboveCapRepresentative.PaymentInformation.Contractor.UserType,
										f.AboveCapRepresentative.PaymentInformation.Contractor.CompanyName
									}
								}
								: null

						}).ToList(),
						QUAVAVANLines = r.QUAVAVANLines.Select(f => new
						{
							f.BillingCodeName,
							f.BillingCodeTitle,
							f.ClientId,
							f.ClientName,
							EffectiveDate = f.EffectiveDate,
							f.FundingPurpose,
							f.FundingReportName,
							f.ServiceType,
							f.Total
						}).ToList(),
						EGLLines = r.EGLLines.Select(f => new
						{
							f.BillingCodeName,
							f.BillingCodeTitle,
							f.ClientId,
							f.ClientName,
							EffectiveDate = f.EffectiveDate,
							f.FundingPurpose,
							f.FundingReportName,
							f.ServiceType,
							f.Total
						}).ToList(),
						AdminClaimLines = r.AdminClaimLines.Select(c => new
						{
							c.Id,
							c.ClientName,
							c.ClientId,
							c.ClientLocation,
							c.ClientJanaId,
							Date = c.Date,
							CareCoordinatorName = c.CareCoordinatorName,
							c.CareCoordinatorId,
							c.CareCoordinator,
							Amount = c.Amount,
							c.MinutesSpentWeek,
							c.MinutesSpentEligibleForAdminFee,
							c.MinutesSpentWhenCareCoordinator,
							Include = c.Include,
							c.ServiceTimelineEntity,
							c.ServiceTimelineEntityId,
							LineId = c.LineId,
							ItemizedClaims = c.ItemizedClaims.Select(z => new
							{
								Id = z.Id,
								LineId = z.LineId,
								ClaimId = z.ClaimId,
								Claim = z.Claim != null ? new
								{
									Id = z.Claim.Id,
									ClaimStartDate = z.Claim.ClaimStartDate,
									ClaimEndDate = z.Claim.ClaimEndDate,
									Amount = z.Claim.Amount,
									Notes = z.Claim.Notes,
									FundingPurpose = z.Claim.FundingPurpose,
									Date = z.Claim.Date,
									DatePaid = z.Claim.DatePaid,
									Status = z.Claim.Status,
									InvoiceStatus = z.Claim.InvoiceStatus,
									ServiceType = z.Claim.ServiceType,
									Contractor = z.Claim.Contractor != null ? new
									{
										z.Claim.Contractor.Id,
										z.Claim.Contractor.FirstName,
										z.Claim.Contractor.LastName,
										z.Claim.Contractor.UserType,
										z.Claim.Contractor.CompanyName
									} : null,
									User = z.Claim.User != null ? new
									{
										z.Claim.User.Id,
										z.Claim.User.FirstName,
										z.Claim.User.LastName,
										z.Claim.User.UserType,
										z.Claim.User.CompanyName
									} : null
								} : null
							})
						}),
						SupportClaimLines = r.SupportClaimLines.Select(l => new
						{
							l.Id,
							l.ClientName,
							l.ClientId,
							l.CategoryOfInvestment,
							l.BillingCodeName,
							l.CareCoordinatorId,
							l.CareCoordinator,
							l.Notes,
							l.ClientLocation,
							l.Amount,
							l.LineId,
							l.Date
						}),
						DirectCreditScheduleLines = r.DirectCreditScheduleLines.Select(d => new
						{
							d.Id,
							d.ClientName,
							d.ClientId,
							d.CareCoordinatorId,
							d.CareCoordinator,
							d.CareCoordinatorPrimaryEmail,
							d.Notes,
							d.Amount,
							d.DateStamp,
							d.ReportId,
							PaymentMethod = d.PaymentMethod,
							LineClaims = d.LineClaims.Select(c => new
							{
								c.Id,
								LineId = c.LineId,
								ClaimId = c.ClaimId,
								PaymentID = c.PaymentID,
								ClientName = c.ClientName,
								ChargeAmount = c.ChargeAmount,
								Date = c.Date,
								FundingPurpose = c.FundingPurpose,
								VatStatus = c.VatStatus,
								Amount = c.Amount,
								Claim = c.Claim != null ? new
								{
									c.Claim.Id,
									c.Claim.ClaimStartDate,
									c.Claim.ClaimEndDate,
									c.Claim.Amount,
									c.Claim.AmountExcludeGST,
									c.Claim.GST,
									c.Claim.Notes,
									c.Claim.FundingPurpose,
									c.Claim.Date,
									c.Claim.DatePaid,
									c.Claim.Status,
									c.Claim.InvoiceStatus,
									c.Claim.ServiceType,
									c.Claim.Reference,
									Contractor = c.Claim.Contractor != null ? new
									{
										c.Claim.Contractor.Id,
										c.Claim.Contractor.FirstName,
										c.Claim.Contractor.LastName,
										c.Claim.Contractor.UserType,
										c.Claim.Contractor.CompanyName
									} : null,
									User = c.Claim.User != null ? new
									{
										c.Claim.User.Id,
										c.Claim.User.FirstName,
										c.Claim.User.LastName,
										c.Claim.User.UserType,
										c.Claim.User.CompanyName
									} : null
								} : null
							})
						}),
						SetupFeeLines = r.SetupFeeLines.Select(s => new
						{
							s.Date,
							s.InvestmentCategory,
							s.ClientName,
							s.ClientId,
							s.ClientLocation,
							s.RepId,
							s.RepName,
							s.EffectiveDate,
							s.ServiceDate,
							s.ItemAmount,
							s.FundingReportName,
							s.BillingCode,
							s.Amount,
							s.Dept,
							s.ExternalRefItem,
							s.HEP,
							s.HEPRenewalAmount,
							s.CAP,
							s.OtherInvestment,
							s.OTSS,
							s.SDA,
							s.SPM,
							s.SupplementClaimAmount,
							s.TransitionalCoordinationClaimedAmount,
							s.TransitionalCoordinationPreviouslyClaimedAmount
						})
					}).ToListAsync();


				// The second stage runs in memory on the loaded list and copies each anonymous
				// record into InvoiceReport and its line types. A missing Id becomes 0 through ??
				// default(int), and stored values are cast to FundingPurpose, ClaimStatus and
				// ClaimInvoiceStatus. Each claim's Contractor and User move under a new
				// PaymentInformation, which stays non-null even when both are null.
				var invoices = result.Select(r => new InvoiceReport
				{
					Id = r.Id,
					Name = r.Name,
					Date = r.Date,
					ReportType = r.ReportType,
					UserId = r.UserId,
					GST = r.GST,
					InvBegin = r.InvBegin,
					InvDate = r.InvDate,
					InvEnd = r.InvEnd,
					InvId = r.InvId,
					InvTotal = r.InvTotal,
					Provider = r.Provider,
					Total = r.Total,
					HistoryType = r.HistoryType,

					User = r.User != null ?
					new User
					{
						Id = r.User.Id ?? default(int),
						FirstName = r.User.FirstName,
						LastName = r.User.LastName,
						UserType = r.User.UserType,
						CompanyName = r.User.CompanyName
					} : null,

					FFSLines = r.FFSLines.Select(f => new FFSInvoiceReportLine
					{
						BillingCodeName = f.BillingCodeName,
						BillingCodeTitle = f.BillingCodeTitle,
						ClaimMode = f.ClaimMode,
						ClientId = f.ClientId,
						ClientName = f.ClientName,
						DirectCost = f.DirectCost,
						FundingReportName = f.FundingReportName,
						RefundableHEP = f.RefundableHEP,
						ServiceDate = f.ServiceDate,
						ServiceTime = f.ServiceTime,
						ServiceType = f.ServiceType,
						Subtotal = f.Subtotal,
						Total = f.Total,

						AboveCapRepresentative = f.AboveCapRepresentative != null
							? new AboveCapRepresentativeInformation
							{
								Id = f.AboveCapRepresentative.Id,
								Minutes = f.AboveCapRepresentative.Minutes,
								PaymentInformation = new PaymentInformation
								{
									PaymentMethod = f.AboveCapRepresentative.PaymentMethod,
									User = new User
									{
										Id = f.AboveCapRepresentative.User.Id ?? default(int),
										FirstName = f.AboveCapRepresentative.User.FirstName,
										LastName = f.AboveCapRepresentative.User.LastName,
										UserType = f.AboveCapRepresentative.User.UserType,
										CompanyName = f.AboveCapRepresentative.User.CompanyName
									},
									Contractor = new User
									{
										Id = f.AboveCapRepresentative.Contractor.Id ?? default(int),
										FirstName = f.AboveCapRepresentative.Contractor.FirstName,
										LastName = f.AboveCapRepresentative.Contractor.LastName,
										UserType = f.AboveCapRepresentative.Contractor.UserType,
										CompanyName = f.AboveCapRepresentative.Contractor.CompanyName
									}
								}
							}
							: null
					}).ToList(),

					QUAVAVANLines = r.QUAVAVANLines.Select(c => new QUAVAVANInvoiceReportLine
					{
						BillingCodeName = c.BillingCodeName,
						BillingCodeTitle = c.BillingCodeTitle,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						EffectiveDate = c.EffectiveDate,
						FundingPurpose = c.FundingPurpose,
						FundingReportName = c.FundingReportName,
						ServiceType = c.ServiceType,
						Total = c.Total
					}).ToList(),

					EGLLines = r.EGLLines.Select(c => new EGLInvoiceReportLine
					{
						BillingCodeName = c.BillingCodeName,
						BillingCodeTitle = c.BillingCodeTitle,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						EffectiveDate = c.EffectiveDate,
						FundingPurpose = c.FundingPurpose,
						FundingReportName = c.FundingReportName,
						ServiceType = c.ServiceType,
						Total = c.Total
					}).ToList(),

					AdminClaimLines = r.AdminClaimLines.Select(c => new AdminClaimReportLine
					{
						Id = c.Id,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						ClientLocation = c.ClientLocation,
						ClientJanaId = c.ClientJanaId,
						Date = c.Date,
						CareCoordinatorName = c.CareCoordinatorName,
						CareCoordinatorId = c.CareCoordinatorId,
						CareCoordinator = c.CareCoordinator,
						Amount = c.Amount,
						MinutesSpentWeek = c.MinutesSpentWeek,
						MinutesSpentEligibleForAdminFee = c.MinutesSpentEligibleForAdminFee,
						MinutesSpentWhenCareCoordinator = c.MinutesSpentWhenCareCoordinator,
						Include = c.Include,
						ServiceTimelineEntity = c.ServiceTimelineEntity,
						ServiceTimelineEntityId = c.ServiceTimelineEntityId,
						LineId = c.LineId,
						ItemizedClaims = c.ItemizedClaims.Select(d => new AdminClaimServiceClaim
						{
							Id = d.Id,
							LineId = d.LineId,
							ClaimId = d.ClaimId,
							Claim = d.Claim != null ? new ServiceClaim
							{
								Id = d.Claim.Id,
								ClaimStartDate = d.Claim.ClaimStartDate,
								ClaimEndDate = d.Claim.ClaimEndDate,
								Amount = d.Claim.Amount,
								Notes = d.Claim.Notes,
								FundingPurpose = (FundingPurpose)d.Claim.FundingPurpose,
								Date = d.Claim.Date,
								DatePaid = d.Claim.DatePaid,
								Status = (ClaimStatus)d.Claim.Status,
								InvoiceStatus = (ClaimInvoiceStatus)d.Claim.InvoiceStatus,
								ServiceType = d.Claim.ServiceType,
								PaymentInformation = new PaymentInformation
								{
									Contractor = d.Claim.Contractor != null ? new User
									{
										Id = d.Claim.Contractor.Id ?? default(int),
										FirstName = d.Claim.Contractor.FirstName,
										LastName = d.Claim.Contractor.LastName,
										UserType = d.Claim.Contractor.UserType,
										CompanyName = d.Claim.Contractor.CompanyName
									} : null,
									User = d.Claim.User != null ? new User
									{
										Id = d.Claim.User.Id ?? default(int),
										FirstName = d.Claim.User.FirstName,
										LastName = d.Claim.User.LastName,
										UserType = d.Claim.User.UserType,
										CompanyName = d.Claim.User.CompanyName
									} : null
								}
							} : null
						}).ToList()
					}).ToList(),

					SupportClaimLines = r.SupportClaimLines.Select(c => new SupportClaimReportLine
					{
						Id = c.Id,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						CategoryOfInvestment = c.CategoryOfInvestment,
						BillingCodeName = c.BillingCodeName,
						CareCoordinatorId = c.CareCoordinatorId,
						CareCoordinator = c.CareCoordinator,
						Notes = c.Notes,
						ClientLocation = c.ClientLocation,
						Amount = c.Amount,
						LineId = c.LineId,
						Date = c.Date
					}).ToList(),

					DirectCreditScheduleLines = r.DirectCreditScheduleLines.Select(c => new DirectCreditScheduleReportLine
					{
						Id = c.Id,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						CareCoordinatorId = c.CareCoordinatorId,
						CareCoordinator = c.CareCoordinator,
						CareCoordinatorPrimaryEmail = c.CareCoordinatorPrimaryEmail,
						Notes = c.Notes,
						Amount = c.Amount,
						DateStamp = c.DateStamp,
						ReportId = c.ReportId,
						PaymentMethod = c.PaymentMethod,
						LineClaims = c.LineClaims.Select(d => new DirectCreditScheduleReportLineClaim
						{
							Id = d.Id,
							LineId = d.LineId,
							ClaimId = d.ClaimId,
							PaymentID = d.PaymentID,
							ClientName = d.ClientName,
							ChargeAmount = d.ChargeAmount,
							Date = d.Date,
							FundingPurpose = d.FundingPurpose,
							VatStatus = d.VatStatus,
							Amount = d.Amount,
							Claim = d.Claim != null ? new ServiceClaim
							{
								Id = d.Claim.Id,
								ClaimStartDate = d.Claim.ClaimStartDate,
								ClaimEndDate = d.Claim.ClaimEndDate,
								Amount = d.Claim.Amount,
								AmountExcludeGST = d.Claim.AmountExcludeGST,
								GST = d.Claim.GST,
								Notes = d.Claim.Notes,
								FundingPurpose = (FundingPurpose)d.Claim.FundingPurpose,
								Date = d.Claim.Date,
								DatePaid = d.Claim.DatePaid,
								Status = (ClaimStatus)d.Claim.Status,
								InvoiceStatus = (ClaimInvoiceStatus)d.Claim.InvoiceStatus,
								ServiceType = d.Claim.ServiceType,
								Reference = d.Claim.Reference,
								PaymentInformation = new PaymentInformation
								{
									Contractor = d.Claim.Contractor != null ? new User
									{
										Id = d.Claim.Contractor.Id ?? default(int),
										FirstName = d.Claim.Contractor.FirstName,
										LastName = d.Claim.Contractor.LastName,
										UserType = d.Claim.Contractor.UserType,
										CompanyName = d.Claim.Contractor.CompanyName
									} : null,
									User = d.Claim.User != null ? new User
									{
										Id = d.Claim.User.Id ?? default(int),
										FirstName = d.Claim.User.FirstName,
										LastName = d.Claim.User.LastName,
										UserType = d.Claim.User.UserType,
										CompanyName = d.Claim.User.CompanyName
									} : null
								}
							} : null
						}).ToList()
					}).ToList(),

					SetupFeeLines = r.SetupFeeLines.Select(c => new SetupFeeReportLine
					{
						Date = c.Date,
						InvestmentCategory = c.InvestmentCategory,
						ClientName = c.ClientName,
						ClientId = c.ClientId,
						ClientLocation = c.ClientLocation,
						RepId = c.RepId,
						RepName = c.RepName,
						EffectiveDate = c.EffectiveDate,
						ServiceDate = c.ServiceDate,
						ItemAmount = c.ItemAmount,
						FundingReportName = c.FundingReportName,
						BillingCode = c.BillingCode,
						Amount = c.Amount,
						Dept = c.Dept,
						ExternalRefItem = c.ExternalRefItem,
						HEP = c.HEP,
						HEPRenewalAmount = c.HEPRenewalAmount,
						CAP = c.CAP,
						OtherInvestment = c.OtherInvestment,
						OTSS = c.OTSS,
						SDA = c.SDA,
						SPM = c.SPM,
						SupplementClaimAmount = c.SupplementClaimAmount,
						TransitionalCoordinationClaimedAmount = c.TransitionalCoordinationClaimedAmount,
						TransitionalCoordinationPreviouslyClaimedAmount = c.TransitionalCoordinationPreviouslyClaimedAmount,
					}).ToList(),
				}).ToList();


				// These objects were built by hand, so the context disposed here never tracked
				// them, and changes made to them are not saved through it.
				return invoices;
			}
		}
	}
}

/*
 * Reads service lines and their related users, service types, NASC records, documents and claims
 * from the database, and returns them as contract objects or as counts. The service is created per
 * call and keeps no state of its own. Each method opens its own context from DbContextFactory,
 * runs one query (two for the roster lookup), and awaits it inside the using block so the context
 * is disposed only after the rows are materialized. Results come from projections rather than
 * tracked entities, except GetServiceLineAsync, which loads a full entity graph and hands it to a
 * mapper. Several methods share filters, so the pending-exit list and the processing-exit count
 * must be kept in step.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using TerminationReasons = Raldalio.Shared.Enums.User.ReasonForExit;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
        /// <summary>
        /// Returns the service lines waiting for exit processing: inactive, with no exit processed
        /// date, and with at least one termination document whose reason is not Error.
        /// </summary>
        public async Task<List<ServiceLine>> GetPendingExitsAsync()
        {
            // The context lives only for this call, and the await inside the using keeps it open
            // until ToListAsync has finished reading.
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // DateTime.MinValue is the "not yet processed" marker here, so a line drops out
                // once ExitProcessedDate is set. The same filter is used in
                // GetProcessingExitsAsync, and the two must change together or the list and the
                // count will disagree. Documents repeats the document condition, so only the
                // qualifying termination documents are returned, not every document on the line.
                // User and ServiceType become null when the navigation is missing.
                return await context.ServiceLines.Where(s => s.Status == ServiceLineStatus.Inactive && s.ExitProcessedDate == DateTime.MinValue && s.ServiceDocuments.Any(d => d.DocumentType == DocumentType.Termination && d.Reasons != TerminationReasons.Error)).Select(s => new ServiceLine
                {
                    Id = s.Id,
                    End = s.End,
                    ExitProcessedDate = s.ExitProcessedDate,
                    Status = s.Status,
                    User = s.User == null ? null : new User
                    {
                        Id = s.User.Id,
                        FirstName = s.User.FirstName,
                        LastName = s.User.LastName,
                        UserType = s.User.UserType
                    },
                    ServiceType = s.ServiceType == null ? null : new ServiceType
                    {
                        Id = s.ServiceType.Id,
                        Name = s.ServiceType.Name
                    },
                    Documents = s.ServiceDocuments.Where(d => d.DocumentType == DocumentType.Termination && d.Reasons != TerminationReasons.Error).Select(d => new ServiceDocument { Id = d.Id, DocumentType = d.DocumentType, Reasons = d.Reasons }).ToList()
                }).ToListAsync();
            }
        }

        /// <summary>
        /// Finds the service lines to show for a user. It first looks for lines the user owns, and
        /// only if there are none does it look for lines reached through that user's appointments.
        /// </summary>
        public async Task<List<ServiceLine>> GetRosterServiceLinesAsync(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The empty list assigned here is replaced by the query result on the next line.
                List<ServiceLine> result = new List<ServiceLine>();
                // Only identity, service type, dates and status are projected; documents, hours
                // and NASC are not loaded for the roster view.
                result = await context.ServiceLines.AsNoTracking().Where(p => p.UserId == userId).Select(p => new ServiceLine()
                {
                    Id = p.Id,
                    UserId = p.UserId,
                    ServiceType = p.ServiceType != null ? new ServiceType
                    {
                        Id = p.ServiceType.Id,
                        Name = p.ServiceType.Name
                    } : null,
                    Start = p.Start,
                    End = p.End,
                    Status = p.Status

                }).ToListAsync();

                // This is the fallback, taken only when the user owns no service lines. It matches
                // appointments where the user is either the client or the staff member and that
                // point to a service line. Distinct collapses the repeats that occur when several
                // appointments belong to the same line. If both queries find nothing, the empty
                // list is returned.
                if (!result.Any())
                    result = await context.Appointments.Where(p => (p.ClientId == userId || p.StaffId == userId) && p.ServiceLineId != null).Select(p => new ServiceLine()
                    {
                        Id = p.ServiceLine.Id,
                        UserId = p.ServiceLine.UserId,
                        ServiceType = p.ServiceLine.ServiceType != null ? new ServiceType
                        {
                            Id = p.ServiceLine.ServiceType.Id,
                            Name = p.ServiceLine.ServiceType.Name
                        } : null,
                        Start = p.ServiceLine.Start,
                        End = p.ServiceLine.End,
                        Status = p.ServiceLine.Status
                    }).Distinct().ToListAsync();

                // Returns an empty list, never null, when neither query finds a line.
                return result;
            }
        }

        /// <summary>
        /// Loads one service line with its full graph and maps it to a contract object; returns
        /// null when no line has the given id.
        /// </summary>
        public async Task<ServiceLine> GetServiceLineAsync(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The Include paths eager-load the service type, the user, the funding together
                // with its admin percentages, and every document together with its claims, so the
                // mapper has the whole graph without further queries. SingleOrDefaultAsync yields
                // null for no match and throws if more than one row has the id.
                ServiceLineEntity item = await context.ServiceLines.Include(p => p.ServiceType).Include(p => p.ServiceDocuments).Include(p => p.User).Include(p => p.Funding.AdminPercentages).Include(p => p.ServiceDocuments.Select(c => c.Claims)).Where(p => p.Id == id).SingleOrDefaultAsync();

                if (item == null)
                    return null;

                // Mapping runs inside the using block, so the context is still open while the
                // mapper reads the entity.
                return Entity.Mapper.MapServiceLine(item);
            }
        }

        /// <summary>
        /// Returns every service line of a user with service type limits, NASC, and optionally
        /// documents and claims. getDocuments and getClaims control whether those collections are
        /// filled.
        /// </summary>
        public async Task<List<ServiceLine>> GetServiceLinesAsync(int id, bool getDocuments = true, bool getClaims = true)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                

                // First stage: projects into anonymous types that can be translated to SQL.
                // Where(d => getDocuments) and Where(c => getClaims) send the flags to the
                // database as constants, so when a flag is false the filter rejects every row and
                // the collection comes back empty rather than null. With getDocuments false, no
                // claims are returned either, whatever getClaims is. Any field added to the
                // contract objects has to be added both here and in the second stage.
                return await context.ServiceLines.AsNoTracking().Where(p => p.UserId == id).Select(p => new
                {
                    Id = p.Id,
                    UserId = p.UserId,
                    Start = p.Start,
                    End = p.End,
                    Status = p.Status,
                    CurrentHours = p.CurrentHours,
                    CurrentCoordinationHours = p.CurrentCoordinationHours,
                    ReferralDate = p.ReferralDate,
                    ExitProcessedDate = p.ExitProcessedDate,
                    LastPlanSubmitted = p.LastPlanSubmitted,
                    ServiceTypeId = p.ServiceTypeId,

                    ServiceType = p.ServiceType != null ? new
                    {
                        Id = p.ServiceType.Id,
                        Name = p.ServiceType.Name,
                        Code = p.ServiceType.Code,
                        UseFunding = p.ServiceType.UseFunding,
                        CanAddClaims = p.ServiceType.CanAddClaims,
                        AdminFrequency = p.ServiceType.AdminFrequency,
                        Limits = p.ServiceType.Limits.Select(l => new { 
                            Id = l.Id,
                            ServiceTypeId = l.ServiceTypeId,
                            Type = l.Type,
                            MinRate = l.MinRate,
                            MaxRate = l.MaxRate,
                            AdminRate = l.AdminRate,
                            MaxAmount = l.MaxAmount,
                            Ignore = l.Ignore
                        }).ToList()
                    } : null,
                    NASC = p.NASC != null ? new
                    {
                        Id = p.NASC.Id,
                        Name = p.NASC.Name,
                        Email = p.NASC.Email
                    } : null,
                    Documents = p.ServiceDocuments.Where(d => getDocuments).Select(d => new
                    {
                        Id = d.Id,
                        StartDate = d.StartDate,
                        EndDate = d.EndDate,
                        AnnualAllocation = d.AnnualAllocation,
                        ReceiveDate = d.ReceiveDate,
                        DocumentType = d.DocumentType,
                        WeeklyHours = d.WeeklyHours,
                        CoordinationHours = d.CoordinationHours,
                        PlanSubmittedDate = d.PlanSubmittedDate,
                        EffectiveDate = d.EffectiveDate,
                        ProcessedDate = d.ProcessedDate,
                        Claims = d.Claims.Where(c => getClaims).Select(c => new
                                {
                                    Id = c.Id,
                                    Amount = c.Amount,
                                    AmountExcludeGST = c.AmountExcludeGST,
                                    GST = c.GST,
                                    Status = c.Status,
                                    AdministrationFee = c.AdministrationFee,
                                    FundingPurpose = c.FundingPurpose,
                                    Date = c.Date,
                                    ClaimStartDate = c.ClaimStartDate,
                                    ClaimEndDate = c.ClaimEndDate,
                                    Notes = c.Notes,
                                    AdminNotes = c.AdminNotes,
                                    AutoGenerated = c.AutoGenerated,
                                    IRDClaim = c.IRDClaim,
                                    Processed = c.Processed,
                                    DateProcessed = c.DateProcessed,
                                    DatePaid = c.DatePaid,
                                    InvoiceStatus = c.InvoiceStatus,
                                    Reference = c.Reference
                                })
                    })
                }).ToListAsync().ContinueWith(t => {
                    // Second stage: runs in memory on the rows the first stage has already read,
                    // so it makes no further database access. It copies the anonymous shapes into
                    // ServiceLine, ServiceType, Limit, NASC, ServiceDocument and ServiceClaim, and
                    // turns each nested sequence into a List. NASC stays null when the first stage
                    // produced none.
                    return t.Result.Select(p => new ServiceLine
                    {
                        Id = p.Id,
                        UserId = p.UserId,
                        Start = p.Start,
                        End = p.End,
                        Status = p.Status,
                        CurrentHours = p.CurrentHours,
                        CurrentCoordinationHours = p.CurrentCoordinationHours,
                        ReferralDate = p.ReferralDate,
                        ExitProcessedDate = p.ExitProcessedDate,
                        LastPlanSubmitted = p.LastPlanSubmitted,
                        ServiceTypeId = p.ServiceTypeId,

                        ServiceType = new ServiceType
                        {
                            Id = p.ServiceType.Id,
                            Name = p.ServiceType.Name,
                            Code = p.ServiceType.Code,
                            UseFunding = p.ServiceType.UseFunding,
                            CanAddClaims = p.ServiceType.CanAddClaims,
                            AdminFrequency = p.ServiceType.AdminFrequency,
                            Limits = p.ServiceType.Limits.Select(l => new Limit
                            {
                                Id = l.Id,
                                ServiceTypeId = l.ServiceTypeId,
                                Type = l.Type,
                                MinRate = l.MinRate,
                                MaxRate = l.MaxRate,
                                AdminRate = l.AdminRate,
                                MaxAmount = l.MaxAmount,
                                Ignore = l.Ignore
                            }).ToList()
                        },
                        NASC = p.NASC == null ? null : new NASC
                        {
                            Id = p.NASC.Id,
                            Name = p.NASC.Name,
                            Email = p.NASC.Email
                        },
                        Documents = p.Documents.Select(d => new ServiceDocument
                        {
                            Id = d.Id,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate,
                            AnnualAllocation = d.AnnualAllocation,
                            ReceiveDate = d.ReceiveDate,
                            DocumentType = d.DocumentType,
                            WeeklyHours = d.WeeklyHours,
                            CoordinationHours = d.CoordinationHours,
                            PlanSubmittedDate = d.PlanSubmittedDate,
                            EffectiveDate = d.EffectiveDate,
                            ProcessedDate = d.ProcessedDate,
                            Claims = d.Claims.Select(c => new ServiceClaim
                            {
                                Id = c.Id,
                                Amount = c.Amount,
                                AmountExcludeGST = c.AmountExcludeGST,
                                GST = c.GST,
                                Status = c.Status,
                                AdministrationFee = c.AdministrationFee,
                                FundingPurpose = c.FundingPurpose,
                                Date = c.Date,
                                ClaimStartDate = c.ClaimStartDate,
                                ClaimEndDate = c.ClaimEndDate,
                                Notes = c.Notes,
                                AdminNotes = c.AdminNotes,
                                AutoGenerated = c.AutoGenerated,
                                IRDClaim = c.IRDClaim,
                                Processed = c.Processed,
                                DateProcessed = c.DateProcessed,
                                DatePaid = c.DatePaid,
                                InvoiceStatus = c.InvoiceStatus,
                                Reference = c.Reference
                            }).ToList()
                        }).ToList()
                    }).ToList();
                }) ;
                
            }
        }

        /// <summary>
        /// Builds a flat overview of every service line in the table, with no filter, including the
        /// user, the user's parent as coordinator, the service type and the NASC.
        /// </summary>
        public async Task<List<ServiceLine>> GetServiceLinesOverviewAsync()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The query reads only scalar columns, then builds the nested objects in memory
                // after ToListAsync. CoordinatorId is cast to int? so that a user with no Parent
                // gives null, and the coordinator is then left null. A missing NASC gives NascId 0
                // with null name and email, and a NASC object is still created. ServiceType is
                // likewise always created, with null Code and Name when the line has none. The
                // user's UserId column is carried as NHINumber and written back to User.UserId.
                return (await context.ServiceLines.AsNoTracking().Select(s => new
                {
                    Id = s.Id,
                    UserId = s.UserId,
                    UserFirstName = s.User.FirstName,
                    UserLastName = s.User.LastName,
                    NHINumber = s.User.UserId,
                    TerminationDate = s.User.TerminationDate,
                    NascCoordinator = s.NascCoordinator,
                    CoordinatorId = s.User.Parent != null ? (int?)s.User.Parent.Id : null,
                    CoordinatorFirstName = s.User.Parent != null ? s.User.Parent.FirstName : null,
                    CoordinatorLastName = s.User.Parent != null ? s.User.Parent.LastName : null,
                    ServiceTypeId = s.ServiceTypeId,
                    ServiceTypeCode = s.ServiceType != null ? s.ServiceType.Code : null,
                    ServiceTypeName = s.ServiceType != null ? s.ServiceType.Name : null,
                    ReferralDate = s.ReferralDate,
                    End = s.End,
                    Start = s.Start,
                    Status = s.Status,
                    CurrentCoordinationHours = s.CurrentCoordinationHours,
                    ExitProcessedDate = s.ExitProcessedDate,
                    CurrentHours = s.CurrentHours,
                    LastPlanSubmitted = s.LastPlanSubmitted,
                    NascId = s.NASC != null ? s.NASC.Id : 0,
                    NascName = s.NASC != null ? s.NASC.Name : null,
                    NascEmail = s.NASC != null ? s.NASC.Email : null,
                }).ToListAsync()).Select(s => new ServiceLine
                {
                    Id = s.Id,
                    LastPlanSubmitted = s.LastPlanSubmitted,
                    User = new User
                    {
                        Id = s.UserId,
                        FirstName = s.UserFirstName,
                        LastName = s.UserLastName,
                        UserId = s.NHINumber,
                        TerminationDate = s.TerminationDate,
                        Coordinator = !s.CoordinatorId.HasValue ? null : new User { Id = s.CoordinatorId.Value, FirstName = s.CoordinatorFirstName, LastName = s.CoordinatorLastName },
                    },
                    NascCoordinator = s.NascCoordinator,
                    ServiceType = new ServiceType { Id = s.ServiceTypeId, Code = s.ServiceTypeCode, Name = s.ServiceTypeName },

                    ReferralDate = s.ReferralDate,
                    End = s.End,
                    Start = s.Start,
                    Status = s.Status,
                    CurrentCoordinationHours = s.CurrentCoordinationHours,
                    ExitProcessedDate = s.ExitProcessedDate,
                    CurrentHours = s.CurrentHours,
                    NASC = new NASC { Id = s.NascId, Name = s.NascName, Email = s.NascEmail }
                }).ToList();
            }
        }

        /// <summary>
        /// Returns a user's service lines with NASC, every document (whatever its type, including
        /// termination reasons) and every claim, all projected directly into contract objects by
        /// the database query.
        /// </summary>
        public async Task<List<ServiceLine>> GetServiceLinesWithDocumentsAsync(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // ServiceType is always created, taking its Id from the foreign key, and includes
                // ProgramCode, which the other list methods leave out. NASC becomes null when
                // there is no linked record. Documents and claims are not filtered, so a line with
                // many documents returns all of them.
                return await context.ServiceLines.AsNoTracking().Where(l => l.UserId == id).Select(s => new ServiceLine
                {
                    Id = s.Id,
                    UserId = s.UserId,
                    End = s.End,
                    Start = s.Start,
                    Status = s.Status,
                    CurrentCoordinationHours = s.CurrentCoordinationHours,
                    ExitProcessedDate = s.ExitProcessedDate,
                    CurrentHours = s.CurrentHours,
                    ServiceType = new ServiceType { Id = s.ServiceTypeId, Name = s.ServiceType.Name, Code = s.ServiceType.Code, ProgramCode = s.ServiceType.ProgramCode },
                    ServiceTypeId = s.ServiceTypeId,
                    NASC = s.NASC == null ? null : new NASC
                    {
                        Id = s.NASC.Id,
                        Name = s.NASC.Name,
                        Email = s.NASC.Email
                    },
                    Documents = s.ServiceDocuments.Select(p => new ServiceDocument
                    {
                        Id = p.Id,
                        CoordinationHours = p.CoordinationHours,
                        WeeklyHours = p.WeeklyHours,
                        AnnualAllocation = p.AnnualAllocation,
                        DocumentType = p.DocumentType,
                        StartDate = p.StartDate,
                        EndDate = p.EndDate,
                        Reasons = p.Reasons,
                        ReceiveDate = p.ReceiveDate,
                        PlanSubmittedDate = p.PlanSubmittedDate,
                        EffectiveDate = p.EffectiveDate,
                        ProcessedDate = p.ProcessedDate,
                        Claims = p.Claims.Select(c => new ServiceClaim
                                {
                                    Id = c.Id,
                                    AdministrationFee = c.AdministrationFee,
                                    Amount = c.Amount,
                                    AmountExcludeGST =c.AmountExcludeGST,
                                    GST = c.GST,
                                    Status = c.Status,
                                    FundingPurpose = c.FundingPurpose,
                                    Date = c.Date,
                                    ClaimStartDate = c.ClaimStartDate,
                                    ClaimEndDate = c.ClaimEndDate,
                                    Notes = c.Notes,
                                    AdminNotes = c.AdminNotes,
                                    AutoGenerated = c.AutoGenerated,
                                    IRDClaim = c.IRDClaim,
                                    Processed = c.Processed,
                                    DateProcessed = c.DateProcessed,
                                    DatePaid = c.DatePaid,
                                    InvoiceStatus = c.InvoiceStatus,
                                    Reference = c.Reference
                        }).ToList()
                    }).ToList()
                }).ToListAsync();
            }
        }

        /// <summary>
        /// Counts the lines that GetPendingExitsAsync would return; the two filters must stay the
        /// same for the count to match that list.
        /// </summary>
        public async Task<int> GetProcessingExitsAsync()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // CountAsync runs as a database count, so no rows are read into memory.
                return await context.ServiceLines.Where(p => p.Status == ServiceLineStatus.Inactive && p.ExitProcessedDate == DateTime.MinValue && p.ServiceDocuments.Any(d => d.DocumentType == DocumentType.Termination && d.Reasons != TerminationReasons.Error)).CountAsync();
            }
        }

        /// <summary>
        /// Counts the active service lines, for users whose ParentId is userId, whose last plan was
        /// submitted before the cut-off computed below.
        /// </summary>
        public async Task<int> GetExpiringPlansAsync(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The cut-off is today minus 14 days and then minus 10 months, about ten and a
                // half months back. For example, on the 15th of a month, subtracting 14 days gives
                // the 1st of that month, and subtracting 10 months gives the 1st of the month ten
                // months earlier. AddMonths clamps the day to the length of the target month, so
                // the order of the two steps can move the result by a day near the end of a month.
                var expired = DateTime.Today.AddDays(-14).AddMonths(-10);
                // The strict less-than means a plan submitted exactly on the cut-off does not
                // count as expiring. Lines whose LastPlanSubmitted is DateTime.MinValue, meaning
                // no plan at all, are excluded here and counted by GetNoPlansAsync instead, so the
                // two counts never overlap.
                return await context.ServiceLines.Where(p => p.Status == ServiceLineStatus.Active && p.LastPlanSubmitted < expired && p.User.ParentId == userId && p.LastPlanSubmitted != DateTime.MinValue).CountAsync();
            }
        }

        /// <summary>
        /// Counts the active lines for users under the given parent that have never had a plan
        /// submitted, with DateTime.MinValue as the "no plan" marker.
        /// </summary>
        public async Task<int> GetNoPlansAsync(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return await context.ServiceLines.Where(p => p.Status == ServiceLineStatus.Active && p.User.ParentId == userId && p.LastPlanSubmitted == DateTime.MinValue).CountAsync();
            }
        }
        /// <summary>
        /// Counts the active lines for users under the given parent whose end date is already past.
        /// </summary>
        public async Task<int> GetExpiredServicesAsync(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // End is compared strictly with today at midnight, so a line ending today is not
                // counted, and a line still marked Active after its end date is.
                return await context.ServiceLines.Where(p => p.Status == ServiceLineStatus.Active && p.End < DateTime.Today && p.User.ParentId == userId).CountAsync();
            }
        }
    }
}

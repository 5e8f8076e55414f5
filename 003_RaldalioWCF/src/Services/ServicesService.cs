/*
 * Serves a WCF contract over the Entity Framework data model for service lines, their service
 * documents, funding, service types, limits, payroll codes and claims. Every operation opens its
 * own context from DbContextFactory and disposes it before returning, so calls share no state.
 * Reads load entities through explicit Include chains, materialise them with ToList and only then
 * convert them to contract objects with the Map* extension methods. Writes treat an Id of 0 as an
 * insert and any other Id as an update of the attached, mapped entity, and every write method
 * records an AuditTrail.Audit entry on the same context. Several writes also reset the owning
 * user's TerminationDate to DateTime.MinValue, a value GetAllServiceLines counts as not
 * terminated.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall gives each request a fresh service instance, and IncludeExceptionDetailInFaults
    /// sends server exception details to the client, including for the FaultExceptions thrown by
    /// the delete operations.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]

	public class ServicesService : IServiceContract
    {
        /// <summary>
        /// Returns the lines a user owns or, if they own none, the lines they reach through
        /// appointments as client or staff member.
        /// </summary>
        public List<ServiceLine> GetRosterServiceLines(int userId)
        {
            // Starts as an empty list, so callers get an empty list rather than null when nothing
            // matches.
            var response = new List<ServiceLine>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // Only the service type and the documents are loaded here, which is less than
                // GetServiceLines loads for the same user.
                var dBEntity = context.ServiceLines.Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Where(p => p.UserId == userId)
                                                   .ToList();
                // The appointment lookup runs only when the user owns no lines, so a user who owns
                // lines never sees lines reached through appointments.
                if(dBEntity.Count == 0)
                {
                    // Several appointments can point at the same line, so duplicates are removed
                    // by line Id. This happens in memory after the first ToList, and the first
                    // occurrence of each line is kept.
                    dBEntity = context.Appointments.Where(p => (p.ClientId == userId || p.StaffId == userId) && p.ServiceLineId != null).Select(p => p.ServiceLine).Include(p => p.ServiceType).Include(p => p.ServiceDocuments).ToList().DistinctBy(p => p.Id).ToList();
                }
                if (dBEntity != null)
                {
                    // The entities are materialised before mapping because MapServiceLine is
                    // ordinary C# code that the query provider cannot translate into SQL.
                    response = dBEntity.ToList().Select(p => p.MapServiceLine()).ToList();
                }
            }

            return response;
        }

        /// <summary>
        /// Loads one line by its own Id with its type, owner, funding with admin percentages, and
        /// its documents with their claims. SingleOrDefault throws if more than one row has the Id.
        /// </summary>
        public ServiceLine GetServiceLine(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.ServiceLines.Include(p => p.ServiceType)
                                           .Include(p => p.ServiceDocuments)
                                           .Include(p => p.User)
                                           .Include(p => p.Funding).Include(p => p.Funding.AdminPercentages)
                                           .Include(p => p.ServiceDocuments.Select(c => c.Claims))
                                           .SingleOrDefault(p => p.Id == id).MapServiceLine();
            }
        }

        /// <summary>
        /// Inserts or updates a line from the contract object and returns its Id, which for an
        /// insert is the database-generated key.
        /// </summary>
        public int UpdateServiceLine(ServiceLine service, int auditUserId)
        {
            // The mapped entity is not tracked until it is added or attached to the context below.
            var dbEntity = service.MapServiceLine();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The service type is swapped for the instance tracked by this context, so saving
                // the line references the existing type row instead of adding the mapped copy as a
                // new one.
                dbEntity.ServiceType = context.ServiceTypes.Single(p => p.Id == service.ServiceType.Id);
                // An Id of 0 marks a line that has not been saved yet.
                if (dbEntity.Id == 0)
                {
                    // Creating a line reactivates its user by resetting TerminationDate to
                    // MinValue, which GetAllServiceLines treats as not terminated.
                    context.Users.SingleOrDefault(p => service.UserId == p.Id).TerminationDate = DateTime.MinValue;
                    // New lines always start with status New and a Start of the current server
                    // time, whatever the caller sent.
                    dbEntity.Status = ServiceLineStatus.New;
                    dbEntity.Start = DateTime.Now;
                    context.ServiceLines.Add(dbEntity);
                    // This save must come first so the generated Id exists for the audit entry and
                    // for the funding row's ServiceLineId.
                    context.SaveChanges();
                    // The first audit entry records the new line itself. A second entry for its
                    // funding follows after the funding row is saved.
                    AuditTrail.Audit(context, auditUserId, null, service.UserId, dbEntity.Id, AuditObject.ServiceLine, AuditType.New);

                    //Add a default service line funding entity when newly creating a service line
                    dbEntity.Funding = new ServiceLineFundingEntity()
                    {
                        CoordinationRate = 45,
                        SleepoverRate = 270,
                        PHSleepoverRate = 350,
                    };
                    // The foreign key is set explicitly from the Id produced by the first save.
                    dbEntity.Funding.ServiceLineId = dbEntity.Id;
                    context.ServiceFunding.Add(dbEntity.Funding);
                    // A second save stores the funding row, so the line and its funding are
                    // written in two separate SaveChanges calls.
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, service.UserId, dbEntity.Id, AuditObject.ServiceFunding, AuditType.New);
                }
                else
                {
                    // The stored row is read without tracking. It serves as the audit's "before"
                    // snapshot, and because it is not tracked, attaching the mapped entity with
                    // the same key below does not clash with it.
                    var oldDbEntity = context.ServiceLines.AsNoTracking().SingleOrDefault(p => p.Id == dbEntity.Id);
                    // The user is reactivated only when the stored line is not already Terminated.
                    // The check uses the stored status, not the incoming one.
                    if (oldDbEntity.Status != ServiceLineStatus.Terminated)
                    {
                        context.Users.SingleOrDefault(p => service.UserId == p.Id).TerminationDate = DateTime.MinValue;
                    }
                    // Marking the whole entity Modified writes every scalar column from the
                    // caller's object, not only the fields that changed.
                    context.Entry(dbEntity).State = EntityState.Modified;
                    context.SaveChanges();
                    // The audit receives a clone of the stored row and the new entity, so it can
                    // compare the states before and after the update.
                    AuditTrail.Audit(context, auditUserId, null, service.UserId, dbEntity.Id, AuditObject.ServiceLine, AuditType.Update, oldDbEntity?.Clone(), dbEntity);
                }
            }
            return dbEntity.Id;
        }

        /// <summary>
        /// Deletes one service document, then recomputes the owning line's End and Status and the
        /// user's TerminationDate from the documents the line holds.
        /// </summary>
        public void DeleteServiceDocument(int id, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                FailedDeleteException exception = new FailedDeleteException();
                // Claims and attached documents are loaded so the guard below can count them.
                var serviceEntity = context.ServiceDocuments
                                            .Include(p => p.ServiceLine)
                                            .Include(p => p.Claims).Include(p => p.Documents).SingleOrDefault(p => p.Id == id);

                // A missing document is reported to the client as a typed fault that carries a
                // FailedDeleteException, not as a plain server error.
                if (serviceEntity == null)
                {
                    exception.Message = "Service document not found";
                    throw new FaultException<FailedDeleteException>(exception, new FaultReason("Service document not found"));
                }

                // A document that has any claim or attached document is never deleted, and the
                // client receives a fault.
                if (serviceEntity.Claims.Count() > 0 || serviceEntity.Documents.Count() > 0)
                {
                    exception.Message = "Cannot Delete a service that has claims or documents on it";
                    throw new FaultException<FailedDeleteException>(exception, new FaultReason("Has Claims, cannot delete"));
                }

                // This only marks the document for deletion. Nothing reaches the database until
                // SaveChanges at the end of the method.
                context.Entry(serviceEntity).State = EntityState.Deleted;
                // The line is loaded again with its documents, and its End, Status and user are
                // updated in memory before the single save.
                var line = context.ServiceLines.Include(p => p.ServiceDocuments).SingleOrDefault(p => p.Id == serviceEntity.ServiceLineId);
                if(line.ServiceDocuments.Count > 0)
                {
                    // The document with the latest ReceiveDate decides the line's state. For
                    // example, with a Plan received first and an Exit received later, the Exit
                    // wins, End becomes its EndDate and the line becomes Terminated.
                    var doc = line.ServiceDocuments.OrderByDescending(p => p.ReceiveDate).First();
                    line.End = doc.EndDate;
                    // A Service document maps to InService, a Plan to Active and an Exit to
                    // Terminated. Any other document type leaves the status unchanged.
                    if (doc.DocumentType == Shared.Enums.Service.DocumentType.Service)
                    {
                        line.Status = ServiceLineStatus.InService;
                    }
                    if (doc.DocumentType == Shared.Enums.Service.DocumentType.Plan)
                    {
                        line.Status = ServiceLineStatus.Active;
                    }
                    if (doc.DocumentType == Shared.Enums.Service.DocumentType.Exit)
                    {
                        line.Status = ServiceLineStatus.Terminated;
                    }

                    // Unless the deciding document is an Exit, the user's termination is cleared.
                    if (doc.DocumentType != DocumentType.Exit)
                    {
                        context.Users.SingleOrDefault(p => line.UserId == p.Id).TerminationDate = DateTime.MinValue;
                    }
                }
                else
                {
                    // With no documents left, the line goes back to New and the user is
                    // reactivated.
                    line.Status = ServiceLineStatus.New;
                    context.Users.SingleOrDefault(p => line.UserId == p.Id).TerminationDate = DateTime.MinValue;
                }
                // The audit entry is created before SaveChanges, on the same context as the
                // deletion.
                AuditTrail.Audit(context, auditUserId, null, line.UserId, id, AuditObject.Service, AuditType.Terminate);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes a line by Id and faults if the line is not found or still has service documents.
        /// </summary>
        public void DeleteServiceLine(int id, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                FailedDeleteException exception = new FailedDeleteException();
                var serviceEntity = context.ServiceLines.Include(p => p.ServiceDocuments).SingleOrDefault(p => p.Id == id);

                if(serviceEntity == null)
                {
                    exception.Message = "Service line not found";
                    throw new FaultException<FailedDeleteException>(exception, new FaultReason("Service line not found"));
                }

                // A line is only deletable once all of its documents are gone, which
                // DeleteServiceDocument allows only for documents without claims or attached
                // documents.
                if (serviceEntity.ServiceDocuments.Count() > 0)
                {
                    exception.Message = "Cannot delete a service line that has service documents on it";
                    throw new FaultException<FailedDeleteException>(exception, new FaultReason("Has service documents, cannot delete"));
                }

                // The line's Funding is not loaded or marked here. Only the line entity itself is
                // marked Deleted.
                context.Entry(serviceEntity).State = EntityState.Deleted;
                AuditTrail.Audit(context, auditUserId, null, serviceEntity.UserId, id, AuditObject.Service, AuditType.Terminate);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns every service type with its limits and payroll code.
        /// </summary>
        public List<ServiceType> GetServiceTypes()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.ServiceTypes.Include(p => p.Limits).Include(p => p.PayrollCode).ToList().Select(p => p.MapServiceType()).ToList();
            }
        }

        /// <summary>
        /// Counts terminated lines whose exit is still unprocessed.
        /// </summary>
        public int GetProcessingExits()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // All lines are loaded into memory before filtering. A line counts when it is
                // Terminated, its ExitProcessedDate is still MinValue, and it has at least one
                // Exit document whose reason is not Uncommunicative.
                return context.ServiceLines.Include(p => p.User).ToList().Where(p => p.Status == ServiceLineStatus.Terminated && p.ExitProcessedDate == DateTime.MinValue && p.ServiceDocuments.FirstOrDefault(d => d.DocumentType == DocumentType.Exit && d.Reasons != ReasonForExit.Uncommunicative) != null).Count();
            }
        }

        /// <summary>
        /// Counts active lines of users whose ParentId equals the given id and whose last plan is
        /// older than ten months and fourteen days.
        /// </summary>
        public int GetExpiringPlans(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // For example, a plan submitted eleven months ago passes the date test, while one
                // submitted ten months ago does not, because ten months plus fourteen days still
                // lies in the future. A LastPlanSubmitted of MinValue means no plan, so those
                // lines are left to GetNoPlans.
                return context.ServiceLines.Include(p => p.User).ToList().Where(p => p.Status == ServiceLineStatus.Active && p.LastPlanSubmitted.AddMonths(10).AddDays(14) < DateTime.Today && p.User.ParentId == userId && p.LastPlanSubmitted != DateTime.MinValue).Count();
            }
        }

        /// <summary>
        /// Counts active lines of users whose ParentId equals the given id and that have never had
        /// a plan submitted, marked by a LastPlanSubmitted of MinValue.
        /// </summary>
        public int GetNoPlans(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return context.ServiceLines.Include(p => p.User).ToList().Where(p => p.Status == ServiceLineStatus.Active && p.User.ParentId == userId && p.LastPlanSubmitted == DateTime.MinValue).Count();
            }
        }

        /// <summary>
        /// Counts active lines of users whose ParentId equals the given id and whose End date is
        /// before today.
        /// </summary>
        public int GetExpiredServices(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The filter runs in memory after every line, with its user and the user's parent,
                // has been loaded.
                return context.ServiceLines.Include(p => p.User).Include(p => p.User.Parent).ToList().Where(p => p.Status == ServiceLineStatus.Active && p.End < DateTime.Today && p.User.ParentId == userId).Count();
            }
        }

        /// <summary>
        /// Returns the lines owned by user id. The flags only choose how much of the related data
        /// is loaded.
        /// </summary>
        public List<ServiceLine> GetServiceLines(int id, bool getDocuments = true, bool getFunding = false)
        {
            var response = new List<ServiceLine>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                IQueryable<ServiceLineEntity> dbEntity = null;
                // getFunding takes priority over getDocuments. When it is true, documents are
                // loaded with their claims, payment details, contractors, people involved and
                // breakdowns, whatever getDocuments says.
                if (getFunding)
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceType.Limits)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation.Contractor)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.CreatedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.ProcessedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.ClaimBreakdown)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaidBy)))
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC)
                                                   .Where(p => p.UserId == id);
                }
                else if (getDocuments)
                {
                    // Loads the documents but not their claims, plus funding and the NASC
                    // relation.
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC)
                                                   .Where(p => p.UserId == id);
                }
                else
                {
                    // Loads no documents at all, so mapped lines from this branch carry no
                    // document data.
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.NASC)
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Where(p => p.UserId == id);
                }
                if (dbEntity != null)
                {
                    response = dbEntity.ToList().Select(p => p.MapServiceLine()).ToList();
                }
            }

            return response;
        }

        /// <summary>
        /// Works like GetServiceLines, but the top tier is selected by getClaims, which is true by
        /// default, and it also loads claim documents and the documents attached to each service
        /// document.
        /// </summary>
        public List<ServiceLine> GetServiceLinesWithDocuments(int id, bool getDocuments = true, bool getClaims = true)
        {
            List<ServiceLine> response = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                IQueryable<ServiceLineEntity> dbEntity = null;
                // When getClaims is true, getDocuments is ignored, because this branch already
                // includes the documents.
                if (getClaims)
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceType.Limits)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation.Contractor)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.CreatedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.ProcessedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaidBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.ClaimDocuments)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Documents))
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC)
                                                   .Where(p => p.UserId == id);
                }
                else if (getDocuments)
                {
                    // Loads the service documents with their attached documents, but no claims.
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Documents))
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC)
                                                   .Where(p => p.UserId == id);
                }
                else
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.NASC)
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Where(p => p.UserId == id);
                }
                if (dbEntity != null)
                {
                    response = dbEntity.ToList().Select(p => p.MapServiceLine()).ToList();
                }
            }

            return response;
        }

        /// <summary>
        /// Returns the lines of all users, with the same three loading tiers as GetServiceLines,
        /// and optionally filters out users who are already terminated.
        /// </summary>
        public List<ServiceLine> GetAllServiceLines(bool includeTerminated, bool getDocuments = false, bool getFunding = false)
        {
            List<ServiceLine> response = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                IQueryable<ServiceLineEntity> dbEntity = null;
                // Here getFunding defaults to false and, unlike GetServiceLines, this tier loads
                // no claim breakdowns.
                if (getFunding)
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceType.Limits)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaymentInformation.Contractor)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.CreatedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.ProcessedBy)))
                                                   .Include(p => p.ServiceDocuments.Select(d => d.Claims.Select(c => c.PaidBy)))
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC);
                }
                else if (getDocuments)
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.ServiceDocuments)
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC);
                }
                else
                {
                    dbEntity = context.ServiceLines.Include(p => p.User)
                                                   .Include(p => p.User.Parent)
                                                   .Include(p => p.ServiceType)
                                                   .Include(p => p.Funding)
                                                   .Include(p => p.Funding.AdminPercentages)
                                                   .Include(p => p.NASC);
                }

                // The termination filter is added to the query, so it runs in the database
                // together with the includes.
                if (!includeTerminated)
                {
                    // A user counts as active when TerminationDate is null, is MinValue, or is
                    // today or later. For example, a termination dated today is kept, while one
                    // dated yesterday is excluded.
                    dbEntity = dbEntity.Where(u => DateTime.Today <= u.User.TerminationDate || u.User.TerminationDate == null || u.User.TerminationDate == DateTime.MinValue);
                }

                if (dbEntity != null)
                {
                    response = dbEntity.ToList().Select(p => p.MapServiceLine()).ToList();
                }
            }

            return response;
        }

        /// <summary>
        /// Returns every payroll code mapped to its contract form.
        /// </summary>
        public List<PayrollCode> GetPayrollCodes()
        {
            List<PayrollCode> codes = null;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                codes = context.PayrollCodes.ToList().Select(p => p.MapPayrollCode()).ToList();
            }
            return codes;
        }

        /// <summary>
        /// Inserts or updates a service document and keeps the owning line's ReferralDate, Start
        /// and End in step with it. Returns the document Id.
        /// </summary>
        public int UpdateServiceDocument(ServiceDocument serviceDocument, int auditUserId)
        {
            var dbEntity = serviceDocument.MapServiceDocument();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                if (dbEntity.Id == 0)
                {
                    // The line is tracked by this context, so the date changes below are saved by
                    // the same SaveChanges as the new document.
                    var line = context.ServiceLines.Include(p => p.ServiceDocuments).SingleOrDefault(p => p.Id == serviceDocument.ServiceLineId);
                    // A new document's ProcessedDate is always set to its StartDate.
                    dbEntity.ProcessedDate = dbEntity.StartDate;
                    // Only when the line has no documents yet and the new one is a Plan does it
                    // set the line's ReferralDate, from ReceiveDate, and the line's Start.
                    if (line.ServiceDocuments.Count <= 0 && dbEntity.DocumentType == DocumentType.Plan)
                    {
                        line.ReferralDate = dbEntity.ReceiveDate;
                        line.Start = dbEntity.StartDate;
                    }
                    // An unset EffectiveDate (MinValue) falls back to the document's StartDate.
                    if(serviceDocument.EffectiveDate == DateTime.MinValue)
                    {
                        dbEntity.EffectiveDate = serviceDocument.StartDate;
                    }
                    // Every new document, of any type, moves the line's End to its EndDate.
                    line.End = serviceDocument.EndDate;
                    context.ServiceDocuments.Add(dbEntity);
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, line.UserId, dbEntity.Id, AuditObject.ServiceDocument, AuditType.New);
                }
                else
                {
                    // This untracked snapshot supplies the stored documents for the ordering
                    // checks. Because its documents are not tracked, attaching the edited document
                    // later does not meet a second tracked copy with the same key.
                    var oldLine = context.ServiceLines.Include(p => p.ServiceDocuments).AsNoTracking().SingleOrDefault(p => p.Id == serviceDocument.ServiceLineId);
                    // The line is loaded again, tracked and without its documents, so that only
                    // the line's date fields get changed and saved.
                    var line = context.ServiceLines.SingleOrDefault(p => p.Id == serviceDocument.ServiceLineId);
                    // If the edited document is the stored earliest-received Plan and is still a
                    // Plan, it sets ReferralDate and Start. With Plans received in the order A, B,
                    // C, editing A updates them, while editing B changes nothing.
                    if (oldLine.ServiceDocuments.Where(p => p.DocumentType == DocumentType.Plan).OrderBy(p => p.ReceiveDate).FirstOrDefault()?.Id == dbEntity.Id && dbEntity.DocumentType == DocumentType.Plan)
                    {
                        line.ReferralDate = dbEntity.ReceiveDate;
                        line.Start = dbEntity.StartDate;
                    }

                    // If the edited document is the stored latest-received Plan, it sets the
                    // line's End. When the line has a single Plan, that Plan is both earliest and
                    // latest, so both updates apply.
                    if (oldLine.ServiceDocuments.Where(p => p.DocumentType == DocumentType.Plan).OrderBy(p => p.ReceiveDate).LastOrDefault()?.Id == dbEntity.Id && dbEntity.DocumentType == DocumentType.Plan)
                    {
                        line.End = dbEntity.EndDate;
                    }

                    // All scalar columns of the document are overwritten from the caller's object.
                    context.Entry(dbEntity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, line.UserId, dbEntity.Id, AuditObject.ServiceDocument, AuditType.Update);
                }
            }
            return dbEntity.Id;
        }

        /// <summary>
        /// Inserts or updates a payroll code, audits it without a target user, and returns its Id.
        /// </summary>
        public int UpdatePayrollCode(PayrollCode payrollCode, int auditUserId)
        {
            var dbEntity = payrollCode.MapPayrollCode();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // An Id of 0 means a new row, whose generated Id is available after SaveChanges.
                if (dbEntity.Id == 0)
                {
                    context.PayrollCodes.Add(dbEntity);
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.PayrollCode, AuditType.New);
                }
                else
                {
                    // An existing row is attached as Modified, so every scalar column is replaced
                    // from the caller's object.
                    context.Entry(dbEntity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.PayrollCode, AuditType.Update);
                }
            }
            return dbEntity.Id;
        }

        /// <summary>
        /// Inserts or updates a service type in the same way as UpdatePayrollCode and returns its
        /// Id.
        /// </summary>
        public int UpdateServiceType(ServiceType serviceType, int auditUserId)
        {
            var dbEntity = serviceType.MapServiceType();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                if (dbEntity.Id == 0)
                {
                    context.ServiceTypes.Add(dbEntity);
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.ServiceType, AuditType.New);
                }
                else
                {
                    context.Entry(dbEntity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.ServiceType, AuditType.Update);
                }
            }
            return dbEntity.Id;
        }

        /// <summary>
        /// Inserts or updates a service limit in the same way as UpdatePayrollCode and returns its
        /// Id.
        /// </summary>
        public int UpdateServiceLimit(Limit limit, int auditUserId)
        {
            var dbEntity = limit.MapLimit();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                if (dbEntity.Id == 0)
                {
                    context.Limits.Add(dbEntity);
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.Limit, AuditType.New);
                }
                else
                {
                    context.Entry(dbEntity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, null, dbEntity.Id, AuditObject.Limit, AuditType.Update);
                }
            }
            return dbEntity.Id;
        }

        /// <summary>
        /// Returns every claim with its document, line, payment information and contractor. Unlike
        /// the dated and pending queries, it does not exclude test users.
        /// </summary>
        public List<ServiceClaim> GetAllServiceClaims()
        {
            List<ServiceClaim> claims = new List<ServiceClaim>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var dbEntity = context.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.PaymentInformation).Include(p => p.PaymentInformation.Contractor);
                if (dbEntity != null)
                {
                    claims = dbEntity.ToList().Select(p => p.MapClaim()).ToList();
                }
            }
            return claims;
        }

        /// <summary>
        /// Returns the claims dated between min and max, both inclusive, excluding those of test
        /// users.
        /// </summary>
        public List<ServiceClaim> GetAllServiceClaimsByDate(DateTime min, DateTime max)
        {
            List<ServiceClaim> claims = new List<ServiceClaim>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<ServiceClaimEntity> dbEntity = null;
                // Every claim is loaded before filtering in memory. The upper bound is the day
                // after max, exclusive, so with a midnight max a claim at 15:00 on that day still
                // counts.
                dbEntity = context.ServiceClaims.Include(p => p.ServiceDocument)
                                                .Include(p => p.ServiceDocument.ServiceLine)
                                                .Include(p => p.ServiceDocument.ServiceLine.User)
                                                .Include(p => p.ServiceDocument.ServiceLine.Funding)
                                                .Include(p => p.ServiceDocument.ServiceLine.ServiceType)
                                                .Include(p => p.PaymentInformation)
                                                .Include(p => p.PaymentInformation.Contractor)
                                                .Include(p => p.CreatedBy)
                                                .Include(p => p.ProcessedBy)
                                                .Include(p => p.PaidBy)
                                                .ToList()
                                                .Where(p => p.Date >= min && p.Date < max.AddDays(1) && p.ServiceDocument.ServiceLine.User.IsTestUser == false)
                                                .ToList();
                if (dbEntity != null)
                {
                    claims = dbEntity.ToList().Select(p => p.MapClaim()).ToList();
                }
            }
            return claims;
        }

        /// <summary>
        /// Loads one claim by Id with its document, the line's user, payment details, the people
        /// involved and its claim documents.
        /// </summary>
        public ServiceClaim GetServiceClaim(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // FirstOrDefault returns the first match if several rows share the Id, instead of
                // throwing as SingleOrDefault would.
                return context.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine.User).Include(p => p.PaymentInformation).Include(p => p.PaymentInformation.Contractor).Include(p => p.CreatedBy).Include(p => p.ProcessedBy).Include(p => p.PaidBy).Include(p => p.ClaimDocuments).FirstOrDefault(e => e.Id == id).MapClaim();
            }
        }

        /// <summary>
        /// Returns the claims on lines owned by userId, and the filter runs in the database.
        /// </summary>
        public List<ServiceClaim> GetServiceClaimsByUser(int userId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                var dbEntity = context.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.PaymentInformation).Include(p => p.PaymentInformation.Contractor).Include(p => p.CreatedBy).Include(p => p.ProcessedBy).Include(p => p.PaidBy).Where(e => e.ServiceDocument.ServiceLine.UserId == userId);
                return dbEntity.ToList().Select(p => p.MapClaim()).ToList();
            }
        }

        /// <summary>
        /// Returns unprocessed claims that do not belong to test users, with their claim documents.
        /// </summary>
        public List<ServiceClaim> GetPendingClaims()
        {
            List<ServiceClaim> claims = new List<ServiceClaim>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The Processed and IsTestUser filters run in the database, unlike in
                // GetAllServiceClaimsByDate, where filtering happens in memory.
                var dbEntity = context.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.ServiceDocument.ServiceLine.User).Include(p => p.ServiceDocument.ServiceLine.Funding).Include(p => p.ServiceDocument.ServiceLine.ServiceType).Include(p => p.PaymentInformation).Include(p => p.PaymentInformation.Contractor).Include(p => p.CreatedBy).Include(p => p.ProcessedBy).Include(p => p.PaidBy).Include(p => p.ClaimDocuments).Where(p => p.Processed == false && p.ServiceDocument.ServiceLine.User.IsTestUser == false);

                if (dbEntity != null)
                {
                    claims = dbEntity.ToList().Select(p => p.MapClaim()).ToList();
                }
            }
            return claims;
        }

        /// <summary>
        /// Returns every limit with its service type.
        /// </summary>
        public List<Limit> GetServiceLimits()
        {
            List<Limit> limits = new List<Limit>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                limits = context.Limits.Include(p => p.ServiceType).ToList().Select(p => p.MapLimit()).ToList();
            }

            return limits;
        }
    }
}

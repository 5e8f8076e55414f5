using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;
using System.Data.Entity;

namespace Raldalio.WCF.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class FundingService : IFundingContract
    {
        
        public bool IsOverspending(int serviceDocumentId)
        {
            bool result = false;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                List<ServiceClaimEntity> claims = db.ServiceClaims.Where(p => p.ServiceDocumentId == serviceDocumentId && !p.AdministrationFee && (p.Status != ClaimStatus.Pending && p.Status != ClaimStatus.AwaitingFunding && p.Status != ClaimStatus.OnHold && p.Status != ClaimStatus.Processed )).ToList();
                result = claims.Sum(p => p.Amount) > db.ServiceDocuments.Where(p => p.Id == serviceDocumentId).Select(p => p.AnnualAllocation).FirstOrDefault();
            }
            return result;
        }

        public List<ServiceClaim> GetDuplicateClaims()
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                foreach (ServiceClaimEntity claim in db.ServiceClaims.Include(p => p.ServiceDocument.ServiceLine.User).Include(p => p.ClaimDocuments).Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Where(p => p.DatePaid >= new DateTime(2023, 11, 6) && p.InvoiceStatus == ClaimInvoiceStatus.Invoiced).ToList().OrderByDescending(p => p.Id))
                {
                    if (db.Audits.FirstOrDefault(p => p.ObjectId == claim.Id && p.AuditObject == AuditObject.Claims) == null)
                    {
                        if (claim.ClaimDocuments.Count() == 0)
                        {
                            if (claim.FundingPurpose != FundingPurpose.RemainingFundingCredit)
                            {
                                result.Add(Mapper.MapClaim(claim));
                            }
                        }
                    }
                }
            }
            return result;
        }

        public void InvoiceAppointments(int historyId)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                db.Appointments.Include(p => p.ServiceLine.ServiceType).Where(p => p.ProcessingStatus == AppointmentProcessingStatus.Pending && p.ServiceLine.ServiceType.InvoicingType == InvoicingType.Individual).ToList().ForEach(p =>
                {
                    p.ProcessingStatus = AppointmentProcessingStatus.Processed;
                    p.HistoryId = historyId;
                });
                db.SaveChanges();
            }
        }

       

        public void InvoiceClaims(int historyId, int auditUserId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                context.ServiceClaims.Where(p => p.InvoiceStatus == ClaimInvoiceStatus.Processed).ToList().ForEach(p =>
                {
                    p.InvoiceStatus = ClaimInvoiceStatus.Invoiced;
                    p.InvoiceHistoryId = historyId;
                    ServiceClaimEntity old = context.ServiceClaims.Include(s => s.ServiceDocument).Include(s => s.ServiceDocument.ServiceLine).AsNoTracking().SingleOrDefault(c => p.Id == c.Id).Clone() ;

                    AuditTrail.Audit<ServiceClaimEntity>(context, auditUserId, null, old.ServiceDocument.ServiceLine.UserId, p.Id, AuditObject.ServiceDocumentFunding, AuditType.Update, old, p);
                });
                context.SaveChanges();
            }
        }

        

        public List<PaymentInformation> GetAllPaymentInformation()
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                    return db.PaymentInformation.Include(p=>p.User).Include(p=>p.Contractor).ToList().Select(p => Mapper.MapPaymentInformation(p)).ToList();

            }
        }

        public int UpdateServiceFunding(ServiceLineFunding funding, bool adding, int auditUserId)
        {
            ServiceLineFundingEntity entity = Mapper.MapFunding(funding);
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                if (adding)
                {
                    db.ServiceFunding.Add(entity);
                    db.SaveChanges();
                }
                else
                {
                    ServiceLineFundingEntity old = db.ServiceFunding.AsNoTracking().SingleOrDefault(p => p.ServiceLineId == entity.ServiceLineId).Clone();
                    db.Entry<ServiceLineFundingEntity>(entity).State = EntityState.Modified;

                    db.SaveChanges();
                    AuditTrail.Audit<ServiceLineFundingEntity>(db, auditUserId, null, null, entity.ServiceLineId, AuditObject.ServiceDocumentFunding, AuditType.Update, old, entity);
                }
            }
            return entity.ServiceLineId;
        }

        public List<User> GetClientContractors(int clientId)
        {
            List<User> result = null;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                UserEntity client = db.Users.Include(p => p.Contractors).Include(p => p.Contractors.Select(c => c.Role)).Include(p => p.Contractors.Select(c => c.Contractor)).Include(p => p.Contractors.Select(c => c.Address)).Include(p => p.Contractors.Select(c => c.HumanResources)).SingleOrDefault(p => p.Id == clientId);
                if (client != null)
                {
                    result = client.Contractors.Select(p => Mapper.MapUser(p)).ToList();
                }
            }
            return result;
        }

        public List<User> GetContractorClients(int clientId)
        {
            List<User> result = null;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                UserEntity client = db.Users.Include(p => p.Clients).Include(p => p.Clients.Select(c => c.Role)).Include(p => p.Clients.Select(c => c.Contractor)).Include(p => p.Clients.Select(c => c.Address)).Include(p => p.Clients.Select(c => c.HumanResources)).SingleOrDefault(p => p.Id == clientId);
                if (client != null)
                {
                    result = client.Clients.Select(p => Mapper.MapUser(p)).ToList();
                }
            }
            return result;
        }

        public List<User> GetContractorsByParentId(int clientId)
        {
            List<User> result = null;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                List<UserEntity> clients = db.Users.Include(p => p.Contractors).Include(p => p.Contractors.Select(c => c.Role)).Include(p => p.Contractors.Select(c => c.Contractor)).Include(p => p.Contractors.Select(c => c.Address)).Include(p => p.Contractors.Select(c => c.HumanResources)).Where(p => p.ParentId == clientId).ToList();
                if (clients.Count > 0)
                {
                    result = clients.SelectMany(p => p.Contractors).Distinct().Select(p => Mapper.MapUser(p)).ToList();
                }
            }
            return result;
        }

        public int UpdateServiceClaim(ServiceClaim claim, int auditUserId)
        {
            ServiceClaimEntity entity = Mapper.MapClaim(claim);
            ServiceClaimEntity ircPayment = Mapper.MapClaim(claim);
            ircPayment.IRDClaim = true;
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                ServiceLineEntity serviceLine = context.ServiceLines.Include(P => P.Funding).FirstOrDefault(p => p.Id == context.ServiceDocuments.FirstOrDefault(d => d.Id == claim.ServiceDocumentId).ServiceLineId);
                if (claim.Id == 0)
                {
                    entity.Date = DateTime.Now;
                    ircPayment.Date = DateTime.Now;

                    if(claim.PaymentInformation != null)
                    { 
                    if (claim.PaymentInformation.PayIRD)
                    {
                        double percentageIRD = (claim.PaymentInformation.IRDPercentage / 100.00f);
                        entity.Amount = entity.AmountExcludeGST = Math.Round(entity.Amount * (1 - percentageIRD), 2);
                        ircPayment.Amount = ircPayment.AmountExcludeGST = Math.Round(ircPayment.Amount * (percentageIRD), 2);
                        ircPayment.Reference = "IRD CLAIM";
                        context.ServiceClaims.Add(ircPayment);
                        }
                        else if(claim.FundingPurpose == FundingPurpose.ExternalFundingFile)
                        {
                          ServiceClaimEntity creditCLaim =  Mapper.MapClaim(claim);
                            creditCLaim.PaymentInformationId = GetPaymentInformation(serviceLine.UserId).SingleOrDefault(p=>p.Contractor.IsRenaissanceContractor)?.Id;
                            creditCLaim.FundingPurpose = FundingPurpose.RemainingFundingCredit;
                            creditCLaim.DatePaid = DateTime.Now;
                            creditCLaim.DateProcessed = DateTime.Now;
                            creditCLaim.Processed = true;
                            creditCLaim.Status = ClaimStatus.AwaitingPay;
                            creditCLaim.Amount = Math.Round(claim.Amount * ((serviceLine.Funding.Accrual)/100f),2);
                            creditCLaim.AmountExcludeGST = Math.Round(claim.Amount * ((serviceLine.Funding.Accrual)/100f),2);
                                if (creditCLaim.Amount > 0 && creditCLaim.PaymentInformationId != null)
                                {
                                    context.ServiceClaims.Add(creditCLaim);
                                }
                            }
                    }
                    context.ServiceClaims.Add(entity);
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, null, serviceLine.UserId, entity.Id, AuditObject.Claims, AuditType.Add);
                }
                else
                {
                    ServiceClaimEntity old = context.ServiceClaims.AsNoTracking().SingleOrDefault(p => p.Id == claim.Id).Clone();
                    context.Entry<ServiceClaimEntity>(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit<ServiceClaimEntity>(context, auditUserId, null, serviceLine.UserId, entity.Id, AuditObject.Claims, AuditType.Update, old, entity);
                }
                return entity.Id;
            }
        }

        public PaymentInformation GetDefaultPaymentInformation(int userId)
        {
            PaymentInformation result = null;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                result = Mapper.MapPaymentInformation(db.PaymentInformation.SingleOrDefault(p => p.UserId == userId && p.Type ==  PaymentInformationType.Default));
            }
            return result;
        }

        public bool DeleteServiceClaim(ServiceClaim claim, int auditUserId, int clientId)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                ServiceClaimEntity entity = db.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).SingleOrDefault(p => p.Id == claim.Id);
                if (entity.Status == ClaimStatus.Pending || entity.Status == ClaimStatus.OnHold)
                {
                    db.ServiceClaims.Remove(entity);
                }
                bool result = db.SaveChanges() > 0;

                if (result)
                {
                    AuditTrail.Audit(db, auditUserId, null, clientId, entity.Id, AuditObject.Claims, AuditType.Delete);
                }
                else
                {
                    AuditTrail.Audit(db, auditUserId, null, clientId, entity.Id, AuditObject.Claims, AuditType.UnableToDeleteRecord);
                }
                return result;
            }
        }

        public List<ServiceClaim> GetAllServiceClaims()
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                IQueryable<ServiceClaimEntity> serviceClaims = db.ServiceClaims.Include(p => p.ServiceDocument);
                if (serviceClaims != null)
                {
                    result = serviceClaims.ToList().Select(p => Mapper.MapClaim(p)).ToList();
                }
            }
            return result;
        }

        public List<Document> GetFundingDocuments(int id)
        {
            List<Document> result = new List<Document>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                result.AddRange(db.Documents.OfType<ServiceDocumentDocumentEntity>().Where(p => p.ServiceDocument.ServiceLineId == id && p.ServiceDocument.DocumentType == DocumentType.Funding).ToList().Select(p => Mapper.MapServiceDocumentDocument(p)));
            }
            return result;
        }

        public int UpdateInvoiceHistory(InvoiceHistory history)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                try
                {
                    context.Configuration.AutoDetectChangesEnabled = false;
                    InvoiceHistoryEntity entity = Mapper.MapInvoiceHistory(history);
                    if (entity.Id == 0)
                    {
                        entity.Date = DateTime.Now;
                        context.InvoiceHistory.Add(entity);
                        context.SaveChanges();
                    }
                    else
                    {
                        context.Entry<InvoiceHistoryEntity>(entity).State = EntityState.Modified;
                        context.SaveChanges();
                    }
                    return entity.Id;
                }
                finally
                {
                    context.Configuration.AutoDetectChangesEnabled = true; 
                }
            }
        }

        public int UpdateProcessedClaimsHistory(ProcessedClaimsHistory history)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                try
                {
                    context.Configuration.AutoDetectChangesEnabled = false;
                    ProcessedClaimsHistoryEntity entity = Mapper.MapProcessedClaimHistory(history);
                    if (entity.Id == 0)
                    {
                        entity.Date = DateTime.Now;
                        context.ProcessClaimHistory.Add(entity);
                        context.SaveChanges();
                    }
                    else
                    {
                        context.Entry<ProcessedClaimsHistoryEntity>(entity).State = EntityState.Modified;
                        context.SaveChanges();
                    }
                    return entity.Id;
                }
                finally
                {
                    context.Configuration.AutoDetectChangesEnabled = true;
                }
            }
        }


        public List<ServiceClaim> GetServiceClaimsByStatus(ClaimStatus status)
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                IQueryable<ServiceClaimEntity> claimsQueryable = db.ServiceClaims.Include(p=> p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.ServiceDocument.ServiceLine.Funding).Include(p => p.ServiceDocument.ServiceLine.ServiceType).Include(p => p.ServiceDocument.ServiceLine.User).Include(p=>p.PaymentInformation).Include(p=>p.PaymentInformation.Contractor).Include(p=>p.CreatedBy).Include(p=>p.ProcessedBy).Include(p=>p.PaidBy).Where(u => u.Status == status);
                if (claimsQueryable != null)
                {
                    result = claimsQueryable.ToList().Select(p => Mapper.MapClaim(p)).ToList();
                }
            }
            return result;
        }

        public List<ProcessedClaimsHistory> GetProcessedClaimsHistory()
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                return db.ProcessClaimHistory.Include(p => p.ServiceClaims.Select(c => c.ServiceDocument)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.User)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.Funding)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.ServiceType)).Include(p => p.ServiceClaims.Select(c => c.PaymentInformation)).Include(p => p.ServiceClaims.Select(c => c.PaymentInformation.Contractor)).Include(p => p.ServiceClaims.Select(c => c.CreatedBy)).Include(p => p.ServiceClaims.Select(c => c.ProcessedBy)).Include(p => p.ServiceClaims.Select(c=>c.PaidBy)).Include(p => p.AdminInvoiceHistory).Include(p => p.DirectCreditHistory).Include(p => p.DirectSupportHistory).Include(p=>p.User).ToList().Select(p => Mapper.MapProcessedClaimHistory(p)).ToList();
            }
        }

        public List<InvoiceHistory> GetInvoiceHistory()
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                return db.InvoiceHistory.Include(p => p.ServiceClaims.Select(c => c.ServiceDocument)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.User)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.Funding)).Include(p => p.ServiceClaims.Select(c => c.ServiceDocument.ServiceLine.ServiceType)).Include(p => p.ServiceClaims.Select(c => c.PaymentInformation)).Include(p => p.ServiceClaims.Select(c => c.PaymentInformation.Contractor)).Include(p => p.ServiceClaims.Select(c => c.CreatedBy)).Include(p => p.ServiceClaims.Select(c => c.ProcessedBy)).Include(p => p.ServiceClaims.Select(c=>c.PaidBy)).Include(p => p.QUAVAVANInvoiceHistory).Include(p => p.FFSInvoiceHistory).Include(p=>p.User).ToList().Select(p => Mapper.MapInvoiceHistory(p)).ToList();
            }
        }

        public List<User> GetAllClientContractors()
        {
            List<User> result = new List<User>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                IQueryable<UserEntity> usersQueryable = db.Users.Include(p => p.Role).Include(p => p.Address).Include(p => p.Contractor).Include(p => p.Clients);
                result = usersQueryable.Where(p => p.Role.RoleType.HasFlag(RoleType.Client)).ToList().Select(p => Mapper.MapUser(p, null, false, false, false, false, false, false, false)).ToList();
            }
            return result;
        }

        public List<ServiceClaim> GetLatestClaimByContractor()
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                List<ServiceClaimEntity> claims = db.ServiceClaims.Include(p => p.Contractor).Include(p => p.Contractor.Parent).Include(p => p.Contractor.Contractor)
                    .Include(p => p.ServiceDocument)
                    .Include(p => p.ServiceDocument.ServiceLine)
                    .Include(p => p.ServiceDocument.ServiceLine.Funding)
                    .Include(p => p.ServiceDocument.ServiceLine.ServiceType)
                    .Include(p => p.ServiceDocument.ServiceLine.User).ToList().GroupBy(d => d.ContractorId)
                    .SelectMany(g => g.OrderByDescending(d => d.Date).Take(1)).ToList();
                if (claims != null)
                {
                    result = claims.ToList().Select(p => Mapper.MapClaim(p)).ToList();
                }
            }
            return result;
        }

        public List<ServiceClaim> GetClaimsByContractor(int contractorId)
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                IQueryable<ServiceClaimEntity> claimsQueryable = db.ServiceClaims.Include(p => p.Contractor).Include(p => p.Contractor.Parent).Include(p => p.Contractor.Contractor).Include(p => p.PaymentInformation).Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.ServiceDocument.ServiceLine.Funding).Include(p => p.ServiceDocument.ServiceLine.ServiceType).Include(p => p.ServiceDocument.ServiceLine.User).Where(p => p.ContractorId == contractorId);
                if (claimsQueryable != null)
                {
                    result = claimsQueryable.ToList().Select(p => Mapper.MapClaim(p)).ToList();
                }
            }
            return result;
        }

        public int UpdatePaymentInformation(PaymentInformation information, int auditUserId)
        {
            PaymentInformationEntity entity = Mapper.MapPaymentInformation(information);
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                if (information.Id == 0)
                {
                    if (entity.Type != PaymentInformationType.Default)
                    {
                        db.PaymentInformation.Add(entity);
                        db.SaveChanges();
                    }
                    else
                    {
                        PaymentInformationEntity defaultAccount = db.PaymentInformation.FirstOrDefault(p => p.UserId == information.UserId && p.Type == PaymentInformationType.Default);
                        if (defaultAccount != null)
                        {
                            PaymentInformationEntity old = defaultAccount.Clone();
                            defaultAccount.Type = PaymentInformationType.Additional;
                            AuditTrail.Audit<PaymentInformationEntity>(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Update, old, defaultAccount);
                        }
                        db.PaymentInformation.Add(entity);
                        db.SaveChanges();
                    }
                    AuditTrail.Audit(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Add);
                }
                else
                {
                    if (entity.Type != PaymentInformationType.Default)
                    {
                        PaymentInformationEntity old = db.PaymentInformation.AsNoTracking().SingleOrDefault(p => p.Id == information.Id).Clone();
                        db.Entry<PaymentInformationEntity>(entity).State = EntityState.Modified;
                        db.SaveChanges();
                        AuditTrail.Audit<PaymentInformationEntity>(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Update, old, entity);
                    }
                    else
                    {
                        PaymentInformationEntity defaultAccount = db.PaymentInformation.FirstOrDefault(p => p.UserId == information.UserId && p.Type == PaymentInformationType.Default && p.Id != information.Id);
                        if (defaultAccount != null)
                        {
                            PaymentInformationEntity old = db.PaymentInformation.AsNoTracking().SingleOrDefault(p => p.Id == information.Id).Clone();
                            PaymentInformationEntity defaultOld = defaultAccount.Clone();
                            if(defaultAccount != null)
                            {
                                defaultAccount.Type = PaymentInformationType.Additional;
                            }
                            db.Entry<PaymentInformationEntity>(entity).State = EntityState.Modified;
                            db.SaveChanges();
                            AuditTrail.Audit<PaymentInformationEntity>(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Update, defaultOld, defaultAccount);
                            AuditTrail.Audit<PaymentInformationEntity>(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Update, old, entity);
                        }
                        else
                        {
                            PaymentInformationEntity old = db.PaymentInformation.AsNoTracking().SingleOrDefault(p => p.Id == information.Id).Clone();
                            db.Entry<PaymentInformationEntity>(entity).State = EntityState.Modified;
                            db.SaveChanges();
                            AuditTrail.Audit<PaymentInformationEntity>(db, auditUserId, null, entity.UserId, entity.Id, AuditObject.PaymentInformation, AuditType.Update, old, entity);
                        }
                    }
                }
                return entity.Id;
            }
        }

        public List<PaymentInformation> GetPaymentInformation(int userId)
        {
            List<PaymentInformation> result = new List<PaymentInformation>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                IQueryable<PaymentInformationEntity> infoQueryable = db.PaymentInformation.Include(p => p.Contractor).Include(p => p.Contractor.Address).Include(p => p.Contractor.HumanResources).Include(p => p.Contractor.Profile).Include(p => p.Contractor.Role).Where(p => p.UserId == userId);
                if (infoQueryable != null)
                {
                    result = infoQueryable.ToList().Select(p => Mapper.MapPaymentInformation(p)).ToList();
                }
            }
            return result;
        }

        public User GetContractorByIRD(string irdNumber)
        {
            User result = null;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                UserEntity contractor = db.Users.Include(p => p.Role).Include(p => p.Address).Include(p => p.HumanResources).Include(p => p.Profile).Include(p=>p.Clients).FirstOrDefault(p => p.IRDNumber == irdNumber);
                result = Mapper.MapUser(contractor);
            }
            return result;
        }

        public List<ServiceClaim> CalculateAdminClaims(int auditUserId)
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            IUserContract userController = new UserService();
            IServiceContract serviceController = new ServicesService();
            IFundingContract fundingController = new FundingService();

            foreach (User user in userController.GetUsersWithFunding())
            {
                {
                    if (!user.IsTestUser)

                    {
                        PaymentInformation info = fundingController.GetPaymentInformation(user.Id).SingleOrDefault(p => p.Contractor.IsRenaissanceContractor);
                        foreach (ServiceLine serviceLine in serviceController.GetServiceLines(user.Id, true, true).Where(p => p.ServiceType.UseFunding && p.ServiceType.CanAddClaims))
                        {

                            foreach (ServiceDocument serviceDocument in serviceLine.Documents.Where(p => p.DocumentType == DocumentType.Funding && p.ProcessedDate < serviceLine.End))
                            {
                                if (DateTime.Today >= serviceDocument.EffectiveDate)
                                {
                                    DateTime endDate = serviceLine.End < serviceDocument.EndDate ? serviceLine.End : serviceDocument.EndDate;

                                    DateTime endOfWeek = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Sunday) < endDate ? DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Sunday) : endDate;

                                    DateTime startDate = serviceDocument.ProcessedDate < serviceDocument.EffectiveDate ? serviceDocument.EffectiveDate : serviceDocument.ProcessedDate;
                                    double totalWeeks = Math.Ceiling((serviceDocument.EndDate - serviceDocument.StartDate).TotalDays / 7.0);
                                    double processedWeeks = Math.Ceiling((serviceDocument.EndDate.Date - (serviceDocument.ProcessedDate > serviceDocument.EffectiveDate ? serviceDocument.ProcessedDate : serviceDocument.EffectiveDate)).TotalDays / 7.0);
                                    double weeks = Math.Ceiling((endOfWeek - startDate).TotalDays / 7.0);

                                    if (weeks < 0)
                                    {
                                        weeks = 0;
                                    }

                                    if (startDate > endOfWeek)
                                    {
                                        startDate = endOfWeek;
                                    }

                                    double paidAdminForYear = Math.Round(serviceDocument.Claims.Where(p => p.AdministrationFee).Sum(p => p.Amount), 2);
                                    double adminDue = Math.Round(serviceLine.Funding.GetTotalAdministration(serviceDocument, serviceDocument.EffectiveDate, startDate.AddDays(-1), totalWeeks, serviceLine.ServiceType.AdminFrequency), 2);

                                    ServiceClaim claim = new ServiceClaim() { CreatedById = auditUserId, ClientName = user.FullName, Date = DateTime.Now, ServiceDocumentId = serviceDocument.Id, ContractorId = 1393, ClaimStartDate = startDate, ClaimEndDate = endOfWeek, FundingPurpose = FundingPurpose.Administration, PaymentInformationId = info?.Id, PaymentInformation = info, AdministrationFee = true };
                                    claim.ServiceClaimBreakdown = new ServiceClaimBreakdown();
                                    claim.ServiceClaimBreakdown.Weeks = (float)weeks;
                                    claim.ServiceClaimBreakdown.AdminPercentage = serviceLine.Funding.GetAdminPercentage();

                                    double adminHoursDue = serviceDocument.AnnualAllocation;
                                    claim.ServiceType = serviceLine.ServiceType.ToString();
                                    claim.Amount = 0;
                                    if (serviceLine.ServiceType.AdminFrequency == AdminFrequency.Yearly)
                                    {
                                        foreach (Tuple<DateTime, DateTime> week in DateRangeUtilties.GetWeeksFromDateRange(startDate, endOfWeek))
                                        {
                                            double weeklyHours = serviceDocument.AnnualAllocation * (processedWeeks / totalWeeks);
                                            double weeklyAmount = serviceLine.Funding.GetAdministration(weeklyHours, week.Item1) / processedWeeks;

                                            claim.Amount = claim.Amount + Math.Round(weeklyAmount, 2);
                                        }
                                    }
                                    else if (serviceLine.ServiceType.AdminFrequency == AdminFrequency.Weekly)
                                    {
                                        claim.Amount = Math.Round(serviceLine.Funding.GetAdministration(adminHoursDue, null) - paidAdminForYear, 2);
                                    }

                                    claim.ServiceClaimBreakdown.WeeklyAmount = Math.Round(claim.Amount, 2);
                                    claim.AmountExcludeGST = claim.Amount;
                                    claim.AutoGenerated = true;
                                    claim.AdministrationFee = true;

                                    if (processedWeeks <= 1 && serviceDocument.EndDate.AddYears(1) >= DateTime.Today)
                                    {
                                        claim.Amount = Math.Round(serviceLine.Funding.GetTotalAdministration(serviceDocument, AdminFrequency.Yearly) - (double)paidAdminForYear, 2);
                                        claim.AmountExcludeGST = claim.Amount;
                                    }
                                    else
                                    {
                                        if (serviceDocument.EndDate.AddYears(1) >= DateTime.Today)
                                        {
                                            claim.Amount += Math.Round(adminDue - paidAdminForYear, 2);

                                        }


                                    }
                                    if (claim.Amount != 0)
                                    {
                                        result.Add(claim);
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        public void ProcessAdminClaims(List<ServiceClaim> claims, int auditUserId)
        {
            IServiceContract serviceController = new ServicesService();
            using (RaldalioDevDB entities = DbContextFactory.Create())
            {
                foreach (ServiceClaim claim in claims)
                {

                    claim.DateProcessed = DateTime.Now;
                    claim.ProcessedById = auditUserId;
                    claim.Processed = true;
                    claim.PaidById = auditUserId;
                    claim.DatePaid = DateTime.Now;
                    claim.CreatedById = auditUserId;
                    claim.Date = DateTime.Now;
                    claim.Status = ClaimStatus.AwaitingPay;
                    claim.AdministrationFee = true;
                    if (claim.PaymentInformation != null)
                    {
                        this.UpdateServiceClaim(claim, auditUserId);
                        ServiceDocumentEntity serviceDocument = entities.ServiceDocuments.SingleOrDefault(p => p.Id == claim.ServiceDocumentId);
                        serviceDocument.ProcessedDate = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday);
                        if(serviceDocument.ProcessedDate > serviceDocument.EndDate)
                        {
                            serviceDocument.ProcessedDate = serviceDocument.EndDate;
                        }
                        entities.SaveChanges();
                    }
                }
            }
        }

        public void ProcessSupportClaims(List<ServiceClaim> claims, List<int?> appointmentIds, int auditUserId)
        {
            IServiceContract serviceController = new ServicesService();
            using (RaldalioDevDB entities = DbContextFactory.Create())
            {
                foreach (ServiceClaim claim in claims)
                {

                    claim.DateProcessed = DateTime.Now;
                    claim.ProcessedById = auditUserId;
                    claim.Processed = true;
                    claim.PaidById = auditUserId;
                    claim.DatePaid = DateTime.Now;
                    claim.CreatedById = auditUserId;
                    claim.Date = DateTime.Now;
                    claim.Status = ClaimStatus.AwaitingPay;
                    if (claim.PaymentInformation != null)
                    {
                        this.UpdateServiceClaim(claim, auditUserId);
                    }
                }
                
                if(appointmentIds != null)
                {
                    List<AppointmentEntity> processed = entities.Appointments.Where(a => appointmentIds.Contains(a.Id) && a.ProcessingStatus == AppointmentProcessingStatus.Pending).ToList();
                    List<AppointmentEntity> notProcessed = entities.Appointments.Where(a => !appointmentIds.Contains(a.Id) && a.ProcessingStatus == AppointmentProcessingStatus.Pending).ToList();
                    processed.ForEach(p => {
                        p.ProcessingStatus = AppointmentProcessingStatus.Processed;
                    });
                    notProcessed.ForEach(p => {
                        p.ProcessingStatus = AppointmentProcessingStatus.NotProcessed;
                    });
                    entities.SaveChanges();
                }
            }
        }

        public List<ServiceClaim> CalculateSupportClaims(int auditUserId)
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            IUserContract userController = new UserService();
            IServiceContract serviceController = new ServicesService();
            IFundingContract fundingController = new FundingService();
            IAppointmentContract appointmentContract = new AppointmentService();

            foreach (User user in userController.GetUsersWithFunding())
            {
                PaymentInformation info = fundingController.GetPaymentInformation(user.Id).SingleOrDefault(p => p.Contractor.IsRenaissanceContractor);
                foreach (ServiceLine serviceLine in serviceController.GetServiceLines(user.Id, true, true).Where(p => p.ServiceType.UseFunding && p.ServiceType.CanAddClaims))
                {
                    double remainingFunding = serviceLine.GetRemainingFunding();
                    List<int?> appointmentIds = new List<int?>();
                    List<Appointment> appointments = appointmentContract.GetSupportClaimAppointments(user.Id, serviceLine.Start, DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday)).Where(p => p.ServiceLineId == serviceLine.Id).ToList();
                    if (appointments.Count > 0)
                    {
                        DateTime startDate = appointments.Min(p => p.Start);
                        DateTime endDate = appointments.Max(p => p.End);

                        //get roster values up to endlast week
                        ServiceDocument serviceDocument = serviceLine.GetCurrentServiceDocument(startDate);
                        if (serviceDocument == null)
                        {
                            serviceDocument = serviceLine.GetLastServiceDocument();
                            if (serviceDocument == null)
                            {
                                continue;
                            }
                        }
                        RosterInformation roster = appointmentContract.CalculateRosterHoursByAppointment(false, serviceDocument, appointments, DateRangeUtilties.StartOfWeek(startDate, DayOfWeek.Monday), endDate);

                        double weeksDue = Math.Ceiling((endDate - startDate).TotalDays / 7.0);
                        if (weeksDue < 0)
                        {
                            weeksDue = 0;
                        }
                        ServiceClaim claim = new ServiceClaim() { CreatedById = auditUserId, ClientName = user.FullName, Date = DateTime.Now, ServiceDocumentId = serviceDocument.Id, ContractorId = 1393, ClaimStartDate = startDate, ClaimEndDate = serviceDocument.EndDate < DateTime.Today ? serviceDocument.EndDate : endDate, FundingPurpose = FundingPurpose.Support, PaymentInformationId = info?.Id, PaymentInformation = info,AppointmentIds = appointmentIds };
                        claim.ServiceClaimBreakdown = new ServiceClaimBreakdown() { Weeks = (float)weeksDue, ConsumablesCost = (float)weeksDue * serviceLine.Funding.ConsumablesRate };

                        float remoteCoordination = roster.CoordinationHours - roster.SLFReviewHours;
                        double weeklyCoord = (float)weeksDue * serviceLine.Funding.CoordinationIncluded;
                        float chargableCoordHours = (float)(remoteCoordination - weeklyCoord);

                        if (chargableCoordHours < 0)
                        {
                            chargableCoordHours = 0;
                        }

                        claim.ServiceClaimBreakdown.CoordinationHours = chargableCoordHours;
                        claim.ServiceClaimBreakdown.CoordinationCost = Math.Round(chargableCoordHours * serviceLine.Funding.CoordinationRate, 2);


                        //Sleepover are now getting invoiced against sleepovers and not direct support.

                        

                        claim.ServiceClaimBreakdown.SleepoverHours = roster.SleepoverHours - roster.PublicHolidaySleepoverHours;
                        claim.ServiceClaimBreakdown.SleepoverCost = Math.Round(claim.ServiceClaimBreakdown.SleepoverHours * (serviceLine.Funding.SleepoverRate / 8), 2);


                        claim.ServiceClaimBreakdown.DirectSupportHours = roster.SupportHours - roster.PublicHolidayWorkedHours + roster.SLFReviewHours;
                        claim.ServiceClaimBreakdown.DirectSupportCost = Math.Round(claim.ServiceClaimBreakdown.DirectSupportHours * serviceLine.Funding.DirectSupportRate,2);



                        float chargableMileage = roster.Mileage;
                        if (chargableMileage > serviceLine.Funding.MaxMileageRate * weeksDue && serviceLine.Funding.MaxMileageRate != 0)
                        {
                            _ = Math.Round(chargableMileage = serviceLine.Funding.MaxMileageRate * (float)weeksDue, 2);
                        }

                        claim.ServiceClaimBreakdown.Mileage = Math.Round(chargableMileage, 2);

                        claim.ServiceClaimBreakdown.MileageCost = Math.Round(chargableMileage * serviceLine.Funding.MileageRate, 2);

                        claim.ServiceClaimBreakdown.PublicHolidayHours = roster.PublicHolidayWorkedHours;
                        claim.ServiceClaimBreakdown.PublicHolidayCost = Math.Round(claim.ServiceClaimBreakdown.PublicHolidayHours * serviceLine.Funding.PublicHolidayRate, 2);

                        claim.ServiceClaimBreakdown.PublicHolidayHours = claim.ServiceClaimBreakdown.PublicHolidayHours + roster.PublicHolidaySleepoverHours;
                        claim.ServiceClaimBreakdown.PublicHolidayCost = claim.ServiceClaimBreakdown.PublicHolidayCost + Math.Round(roster.PublicHolidaySleepoverHours * (serviceLine.Funding.PHSleepoverRate/8), 2);

                        claim.Amount = Math.Round(claim.ServiceClaimBreakdown.ConsumablesCost + claim.ServiceClaimBreakdown.CoordinationCost + claim.ServiceClaimBreakdown.DirectSupportCost + claim.ServiceClaimBreakdown.MileageCost + claim.ServiceClaimBreakdown.PublicHolidayCost + claim.ServiceClaimBreakdown.SleepoverCost, 2);
                        claim.AmountExcludeGST = claim.Amount;
                        claim.AutoGenerated = true;

                        if (chargableCoordHours > 0 || claim.ServiceClaimBreakdown.DirectSupportHours > 0)
                        {
                            if (remainingFunding - claim.Amount < 0 || claim.ClaimEndDate < claim.ClaimStartDate)
                            {
                                claim.NotEnoughFunding = true;
                            }

                            appointments.ForEach(p => {
                            appointmentIds.Add(p.Id);
                                p.ProcessingStatus = AppointmentProcessingStatus.Pending;
                                appointmentContract.UpdateAppointment(p, auditUserId);
                            });

                            result.Add(claim);
                        }
                    }
                }
            }
            return result;
        }

        public FinancialInformation GetFinancialInformation(FinancialInformationType type)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                return Mapper.MapFinancialInformation(db.FinancialInformation.SingleOrDefault(p => p.Type == type));
            }
        }

        public int UpdateFinancialInformation(FinancialInformation information, int auditUserId)
        {
            FinancialInformationEntity entity = Mapper.MapFinancialInformation(information);
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                if (information.Id == 0)
                {
                    db.FinancialInformation.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.FinancialInformation, AuditType.Add);
                }
                else
                {
                    FinancialInformationEntity old = db.FinancialInformation.AsNoTracking().SingleOrDefault(p => p.Id == information.Id).Clone();
                    db.Entry<FinancialInformationEntity>(entity).State = EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit<FinancialInformationEntity>(db, auditUserId, null, null, entity.Id, AuditObject.FinancialInformation, AuditType.Update, old, entity);
                }
                return entity.Id;
            }
        }

        public List<ServiceClaim> GetAccrualClaims(int clientId)
        {
            List<ServiceClaim> result = new List<ServiceClaim>();
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                var claims = db.ServiceClaims.Include(p => p.ServiceDocument).Include(p => p.ServiceDocument.ServiceLine).Include(p => p.ServiceDocument.ServiceLine.User).Where(p => p.ServiceDocument.ServiceLine.User.Id == clientId && p.FundingPurpose == FundingPurpose.RemainingFundingCredit).ToList();
                if (claims != null)
                {
                    result = claims.Select(p => Mapper.MapClaim(p)).ToList();
                }
            }
            return result;
        }

        public int UpdateAdminPercentage(AdminPercentage admin, int auditUserId)
        {
            if (admin.EndDate == DateTime.MaxValue)
            {
                admin.EndDate = DateTime.MaxValue.AddYears(-1);
            }
            AdminPercentageEntity entity = Mapper.MapAdminPercentage(admin);
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    AdminPercentageEntity old = db.AdminPercentages.FirstOrDefault(p => p.FundingId == admin.FundingId && p.EndDate > DateTime.Now);
                    if (old != null)
                    {
                        old.EndDate = entity.StartDate.AddSeconds(-1);
                    }
                    else
                    {
                        entity.StartDate = db.ServiceLines.SingleOrDefault(p => p.Id == admin.FundingId).Start;
                        entity.EndDate = DateTime.Today.AddYears(1000);
                    }
                    db.AdminPercentages.Add(entity);
                    db.SaveChanges();
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.AdminPercentage, AuditType.Add);
                }
                else
                {
                    AdminPercentageEntity old = db.AdminPercentages.AsNoTracking().SingleOrDefault(p => p.Id == admin.Id).Clone();
                    db.Entry<AdminPercentageEntity>(entity).State = EntityState.Modified;
                    db.SaveChanges();
                    AuditTrail.Audit<AdminPercentageEntity>(db, auditUserId, null, null, entity.Id, AuditObject.AdminPercentage, AuditType.Update, old, entity);
                }
                return entity.Id;
            }
        }
    }
}

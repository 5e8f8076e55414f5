/*
 * Loads the service lines that belong to one user, latest end date first, and returns them as
 * ServiceLine objects. Each carries its service type, limits, funding and admin percentages, plus
 * documents and claims when asked for. The work runs in two stages inside one database context.
 * First a LINQ to Entities query projects the rows and their related records into nested anonymous
 * objects and materializes them with ToListAsync. Then an in-memory pass copies those objects into
 * the Raldalio.Entity.Items types. The getDocuments and getClaims flags act only in that second
 * pass, which is also where null related records are handled.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.WCF.Contracts;
using LMSData;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
        /// <summary>
        /// id is compared with ServiceLine.UserId, so it picks the owning user, not a single
        /// service line. getClaims matters only when getDocuments is true, because claims are
        /// mapped inside each document. With getDocuments false and getClaims true, the result
        /// still has empty Documents lists and no claims at all. Both flags default to false, so a
        /// plain call returns service lines whose Documents are empty lists, not null.
        /// </summary>
        public async Task<List<ServiceLine>> GetUsersServiceLinesAsync(int id, bool getDocuments = false, bool getClaims = false)
        {
            // The context lives for the whole method and covers both the query and the in-memory
            // mapping. The mapping reads only the anonymous objects that ToListAsync has already
            // materialized, so no further database work happens in it. The using block disposes
            // the context when the method returns or the query throws.
            using (var db = new Data.RaldalioDevDB())
            {
                // The Where and OrderByDescending come after the Select but are still composed
                // into the same SQL statement, so only this user's rows come back. Rows that share
                // an End value have no second sort key, so their order relative to each other is
                // not fixed. Documents, their claims, and each claim's payment information and
                // contractor are selected here whatever the flags say. The query fetches them even
                // when the second stage drops them. A user with no service lines gives an empty
                // list.
                var data = await db.ServiceLines
                    .Include(x => x.ServiceType)
                        .Include(x => x.ServiceType.Limits)
                    .Include(x => x.Funding)
                        .Include(x => x.Funding.Admins)
                    .Include(x => x.Documents)
                        .Include(x => x.Documents
                            .Select(y => y.Claims
                                .Select(z => z.PaymentInformation.Contractor))
                        )
                    .Select(p => new 
                    {
                        p.Id,
                        p.UserId,
                        p.Start,
                        p.End,
                        p.Status,
                        p.CurrentHours,
                        p.CurrentCoordinationHours,
                        p.ReferralDate,
                        p.ExitProcessedDate,
                        p.LastPlanSubmitted,
                        p.ServiceTypeId,
                        ServiceType = new
                        {
                            Id = p.ServiceType.Id,
                            Name = p.ServiceType.Name,
                            UseFunding = p.ServiceType.UseFunding,
                            CanAddClaims = p.ServiceType.CanAddClaims,
                            AdminFrequency = p.ServiceType.AdminFrequency,
                            Limits = p.ServiceType.Limits.Select(Limits => new
                            {
                                Id = Limits.Id,
                                ServiceTypeId = Limits.ServiceTypeId,
                                LimitType = Limits.LimitType,
                                HourlyRate = Limits.HourlyRate,
                                WeeklyHours = Limits.WeeklyHours,
                                TotalWeeks = Limits.TotalWeeks,
                                DailyLimit = Limits.DailyLimit,
                                NotRequired = Limits.NotRequired
                            }).ToList()
                        },
                        Funding = new
                        {
                            ServiceLineId = p.Funding.ServiceLineId,
                            BankAccount = p.Funding.BankAccount,
                            BankAccountName = p.Funding.BankAccountName,
                            Particulars = p.Funding.Particulars,
                            Code = p.Funding.Code,
                            Reference = p.Funding.Reference,
                            SupportAllocationType = p.Funding.SupportAllocationType,
                            AdminAllocationType = p.Funding.AdminAllocationType,
                            BulkFundingType = p.Funding.BulkFundingType,
                            SetupFee = p.Funding.SetupFee,
                            SleepoverRate = p.Funding.SleepoverRate,
                            PHSleepoverRate = p.Funding.PHSleepoverRate,
                            DirectSupportRate = p.Funding.DirectSupportRate,
                            MileageRate = p.Funding.MileageRate,
                            MaxMileageRate = p.Funding.MaxMileageRate,
                            ConsumablesRate = p.Funding.ConsumablesRate,
                            PublicHolidayRate = p.Funding.PublicHolidayRate,
                            CoordinationIncluded = p.Funding.CoordinationIncluded,
                            CoordinationRate = p.Funding.CoordinationRate,
                            Accrual = p.Funding.Accrual,
                            Notes = p.Funding.Notes,
                            ServicesPurchased = p.Funding.ServicesPurchased,
                            Admins = p.Funding.Admins.Select(x => new
                            {
                                Id = x.Id,
                                StartDate = x.StartDate,
                                EndDate = x.EndDate,
                                Percentage = x.Percentage
                            })
                        },
                        Documents = p.Documents.Select(d => new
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
                            Claims = d.Claims.Select(c => new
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
                                Reference = c.Reference,
                                PaymentInformation = new
                                {
                                    Id = c.PaymentInformation.Id,
                                    Name = c.PaymentInformation.Name,
                                    UserId = c.PaymentInformation.UserId,
                                    ContractorId = c.PaymentInformation.ContractorId,
                                    BankAccount = c.PaymentInformation.BankAccount,
                                    BankAccountName = c.PaymentInformation.BankAccountName,
                                    Particulars = c.PaymentInformation.Particulars,
                                    Code = c.PaymentInformation.Code,
                                    Reference = c.PaymentInformation.Reference,
                                    Rate = c.PaymentInformation.Rate,
                                    PayDirect = c.PaymentInformation.PayDirect,
                                    GSTRegistered = c.PaymentInformation.GSTRegistered,
                                    Frequency = c.PaymentInformation.Frequency,
                                    FundingPurpose = c.PaymentInformation.FundingPurpose,
                                    PayIRD = c.PaymentInformation.PayIRD,
                                    IRDPercentage = c.PaymentInformation.IRDPercentage,
                                    IRDCode = c.PaymentInformation.IRDCode,
                                    IRDParticulars = c.PaymentInformation.IRDParticulars,
                                    Type = c.PaymentInformation.Type,
                                    Archive = c.PaymentInformation.Archive,
                                    Contractor = new
                                    {
                                        Id = c.PaymentInformation.Contractor.Id,
                                        FirstName = c.PaymentInformation.Contractor.FirstName,
                                        LastName = c.PaymentInformation.Contractor.LastName,
                                        CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                        UserType = c.PaymentInformation.Contractor.UserType
                                    }
                                }
                            })
                        })
                    })
                    .Where(x => x.UserId == id)
                    .OrderByDescending(x => x.End)
                    .ToListAsync();

                // Each materialized row is rebuilt as a ServiceLine, and Select keeps the order of
                // the sequence it is given. ServiceType is copied without a null check, so every
                // row is expected to have one. Funding, each claim's PaymentInformation and its
                // Contractor become null when the projected object is null. Admins becomes
                // AdminPercentages, and limits, documents and claims each become concrete lists.
                // For example, with getDocuments true and getClaims false, a line with two
                // documents gets two ServiceDocument entries whose Claims lists are empty.
                return data.NullCoalescing().Select(p => new ServiceLine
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
                        UseFunding = p.ServiceType.UseFunding,
                        CanAddClaims = p.ServiceType.CanAddClaims,
                        AdminFrequency = p.ServiceType.AdminFrequency,
                        Limits = p.ServiceType.Limits.Select(Limits => new Entity.Items.Limit
                        {
                            Id = Limits.Id,
                            ServiceTypeId = Limits.ServiceTypeId,
                            LimitType = Limits.LimitType,
                            HourlyRate = Limits.HourlyRate,
                            WeeklyHours = Limits.WeeklyHours,
                            TotalWeeks = Limits.TotalWeeks,
                            DailyLimit = Limits.DailyLimit,
                            NotRequired = Limits.NotRequired
                        }).ToList()
                    },
                    Funding = p.Funding == null ? null : new ServiceLineFunding
                    {
                        ServiceLineId = p.Funding.ServiceLineId,
                        BankAccount = p.Funding.BankAccount,
                        BankAccountName = p.Funding.BankAccountName,
                        Particulars = p.Funding.Particulars,
                        Code = p.Funding.Code,
                        Reference = p.Funding.Reference,
                        SupportAllocationType = p.Funding.SupportAllocationType,
                        AdminAllocationType = p.Funding.AdminAllocationType,
                        BulkFundingType = p.Funding.BulkFundingType,
                        SetupFee = p.Funding.SetupFee,
                        SleepoverRate = p.Funding.SleepoverRate,
                        PHSleepoverRate = p.Funding.PHSleepoverRate,
                        DirectSupportRate = p.Funding.DirectSupportRate,
                        MileageRate = p.Funding.MileageRate,
                        MaxMileageRate = p.Funding.MaxMileageRate,
                        ConsumablesRate = p.Funding.ConsumablesRate,
                        PublicHolidayRate = p.Funding.PublicHolidayRate,
                        CoordinationIncluded = p.Funding.CoordinationIncluded,
                        CoordinationRate = p.Funding.CoordinationRate,
                        Accrual = p.Funding.Accrual,
                        Notes = p.Funding.Notes,
                        ServicesPurchased = p.Funding.ServicesPurchased,
                        AdminPercentages = p.Funding.Admins.Select(x => new AdminPercentage
                        {
                            Id = x.Id,
                            StartDate = x.StartDate,
                            EndDate = x.EndDate,
                            Percentage = x.Percentage
                        }).ToList()
                    },
                    Documents = getDocuments ? p.Documents.Select(d => new ServiceDocument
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
                        Claims = getClaims ? d.Claims.Select(c => new ServiceClaim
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
                            Reference = c.Reference,
                            PaymentInformation = c.PaymentInformation == null ? null : new PaymentInformation
                            {
                                Id = c.PaymentInformation.Id,
                                Name = c.PaymentInformation.Name,
                                UserId = c.PaymentInformation.UserId,
                                ContractorId = c.PaymentInformation.ContractorId,
                                BankAccount = c.PaymentInformation.BankAccount,
                                BankAccountName = c.PaymentInformation.BankAccountName,
                                Particulars = c.PaymentInformation.Particulars,
                                Code = c.PaymentInformation.Code,
                                Reference = c.PaymentInformation.Reference,
                                Rate = c.PaymentInformation.Rate,
                                PayDirect = c.PaymentInformation.PayDirect,
                                GSTRegistered = c.PaymentInformation.GSTRegistered,
                                Frequency = c.PaymentInformation.Frequency,
                                FundingPurpose = c.PaymentInformation.FundingPurpose,
                                PayIRD = c.PaymentInformation.PayIRD,
                                IRDPercentage = c.PaymentInformation.IRDPercentage,
                                IRDCode = c.PaymentInformation.IRDCode,
                                IRDParticulars = c.PaymentInformation.IRDParticulars,
                                Type = c.PaymentInformation.Type,
                                Archive = c.PaymentInformation.Archive,
                                Contractor = c.PaymentInformation.Contractor == null ? null : new User
                                {
                                    Id = c.PaymentInformation.Contractor.Id,
                                    FirstName = c.PaymentInformation.Contractor.FirstName,
                                    LastName = c.PaymentInformation.Contractor.LastName,
                                    CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                    UserType = c.PaymentInformation.Contractor.UserType
                                }
                            }
                        }).ToList() : new List<ServiceClaim>()
                    }).ToList() : new List<ServiceDocument>()
                }).ToList();
            }
        }
    }
}

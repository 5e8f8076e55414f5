/*
 * Reads every service line that belongs to one user and returns it as a fully populated object
 * graph, with the line's service type and limits, its optional funding and admin percentage
 * periods, and its documents, their claims and each claim's payment information and contractor.
 * The work is done in two stages inside one database context. First, one no-tracking query
 * projects the data into nested anonymous types, so only the listed columns are read. Second,
 * those in-memory results are copied into the typed `ServiceLine`, `ServiceType`,
 * `ServiceDocument`, `ServiceClaim` and related objects, which are what callers receive.
 */
using Raldalio.Data;
using Raldalio.WCF.Contracts;
using System.ServiceModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Raldalio.Entity.Entity;
using System;
using Raldalio.Entity.Items;
using UserBase = Raldalio.Entity.Items.User;
using System.ServiceModel.Channels;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using System.Data.Entity;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.WCF.Services
{
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
        /// <summary>
        /// Returns the service lines whose `UserId` equals `id`. When no line matches, the result
        /// is an empty list rather than null. No ordering is applied, so lines, documents and
        /// claims come back in whatever order the database returns them. The method is awaitable
        /// because the query runs through `ToListAsync`. The caller continues only once both the
        /// database read and the in-memory mapping have finished.
        /// </summary>
        public async Task<List<ServiceLine>> GetClientServices(int id, bool getDocuments, bool getClaims)
        {
            // The context lives only for this call and is disposed when the using block ends. Both
            // the query and the mapping stay inside the block. The mapping reads only the
            // already-loaded anonymous objects, so it never goes back to `db`. The returned
            // objects are built with `new` rather than loaded by the context, so they keep no link
            // to it after disposal.
            using (var db = DbContextFactory.Create())
            {
                // `AsNoTracking` keeps the change tracker from recording the loaded rows, since
                // nothing here is saved back. The whole nested `Select` is translated by Entity
                // Framework, so the listed properties are the only columns fetched. The `== null ?
                // null : new {...}` checks on `Funding` and `PaymentInformation`, and the `!=
                // null` check on `Contractor`, make the projection produce null when the related
                // row is absent. Without them it would produce an object built from empty columns.
                // The mapping stage tests those nulls to decide whether to build the typed object.
                // The nested `Admins`, `Documents` and `Claims` sequences are materialised as
                // collections by the query itself.
                var entities = await db.ServiceLines
                    .AsNoTracking()
                    .Where(p => p.UserId == id)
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
                            p.ServiceType.Id,
                            p.ServiceType.Name,
                            p.ServiceType.UseFunding,
                            p.ServiceType.CanAddClaims,
                            p.ServiceType.AdminFrequency,
                            Limits = p.ServiceType.Limits.Select(l => new
                            {
                                l.Id,
                                l.ServiceTypeId,
                                l.Type,
                                l.MinRate,
                                l.MaxRate,
                                l.AdminRate,
                                l.MaxAmount,
                                l.Ignore
                            }).ToList()
                        },
                        Funding = p.Funding == null ? null : new
                        {
                            p.Funding.ServiceLineId,
                            p.Funding.BankAccount,
                            p.Funding.BankAccountName,
                            p.Funding.Particulars,
                            p.Funding.Code,
                            p.Funding.Reference,
                            p.Funding.SupportAllocationType,
                            p.Funding.AdminAllocationType,
                            p.Funding.BulkFundingType,
                            p.Funding.SetupFee,
                            p.Funding.SleepoverRate,
                            p.Funding.PHSleepoverRate,
                            p.Funding.DirectSupportRate,
                            p.Funding.MileageRate,
                            p.Funding.MaxMileageRate,
                            p.Funding.ConsumablesRate,
                            p.Funding.PublicHolidayRate,
                            p.Funding.CoordinationIncluded,
                            p.Funding.CoordinationRate,
                            p.Funding.Accrual,
                            p.Funding.Notes,
                            p.Funding.ServicesPurchased,
                            p.Funding.AdminPercentage,

                            Admins = p.Funding.AdminPercentages.Select(a => new { a.Id, a.StartDate, a.EndDate, a.Percentage })
                        },
                        Documents = p.ServiceDocuments.Select(d => new
                        {
                            d.Id,
                            d.StartDate,
                            d.EndDate,
                            d.AnnualAllocation,
                            d.ReceiveDate,
                            d.DocumentType,
                            d.WeeklyHours,
                            d.CoordinationHours,
                            d.PlanSubmittedDate,
                            d.EffectiveDate,
                            d.ProcessedDate,
                            Claims = d.Claims.Select(c => new
                            {
                                c.Id,
                                c.Amount,
                                c.AmountExcludeGST,
                                c.GST,
                                c.Status,
                                c.AdministrationFee,
                                c.FundingPurpose,
                                c.Date,
                                c.ClaimStartDate,
                                c.ClaimEndDate,
                                c.Notes,
                                c.AdminNotes,
                                c.AutoGenerated,
                                c.IRDClaim,
                                c.Processed,
                                c.DateProcessed,
                                c.DatePaid,
                                c.InvoiceStatus,
                                c.Reference,
                                PaymentInformation = (c.PaymentInformation == null) ? null : new {
                                    c.PaymentInformation.Id,
                                    c.PaymentInformation.Name,
                                    c.PaymentInformation.UserId,
                                    c.PaymentInformation.ContractorId,
                                    c.PaymentInformation.BankAccount,
                                    c.PaymentInformation.BankAccountName,
                                    c.PaymentInformation.Particulars,
                                    c.PaymentInformation.Code,
                                    c.PaymentInformation.Reference,
                                    c.PaymentInformation.Rate,
                                    c.PaymentInformation.PayDirect,
                                    c.PaymentInformation.GSTRegistered,
                                    c.PaymentInformation.Frequency,
                                    c.PaymentInformation.FundingPurpose,
                                    c.PaymentInformation.PayIRD,
                                    c.PaymentInformation.IRDPercentage,
                                    c.PaymentInformation.IRDCode,
                                    c.PaymentInformation.IRDParticulars,
                                    c.PaymentInformation.Type,
                                    c.PaymentInformation.Archive,
                                    Contractor = c.PaymentInformation.Contractor != null ? new {
                                        c.PaymentInformation.Contractor.Id,
                                        c.PaymentInformation.Contractor.FirstName,
                                        c.PaymentInformation.Contractor.LastName,
                                        c.PaymentInformation.Contractor.CompanyName,
                                        c.PaymentInformation.Contractor.UserType
                                    } : null,
                                }
                            })
                        })
                    })
                    .ToListAsync();

                // Converts each anonymous row into a `ServiceLine` one field at a time. Every
                // nested sequence is closed with `ToList()`, so the result holds concrete lists
                // and no deferred queries. Optional parts follow the same rule as the query.
                // `Funding` stays null when the line has no funding row, and `PaymentInformation`
                // stays null when a claim has none. `ContractorId` comes from the loaded
                // contractor. For example, a payment whose `Contractor` is null gets `ContractorId
                // = 0` and `Contractor = null`, while one with contractor 17 gets `ContractorId =
                // 17` and a `UserBase` holding that contractor's name, company and type.
                // `ServiceType` is built for every line.
                List<ServiceLine> lines = entities.Select(p => new ServiceLine()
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
                    ServiceType = new ServiceType()
                    {
                        Id = p.ServiceType.Id,
                        Name = p.ServiceType.Name,
                        UseFunding = p.ServiceType.UseFunding,
                        CanAddClaims = p.ServiceType.CanAddClaims,
                        AdminFrequency = p.ServiceType.AdminFrequency,
                        Limits = p.ServiceType.Limits.Select(l => new Limit()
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
                    Funding = p.Funding != null ? new ServiceLineFunding()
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
                        AdminPercentage = p.Funding.AdminPercentage,
                        AdminPercentages = p.Funding.Admins.Select(a => new AdminPercentage() { Id = a.Id, StartDate = a.StartDate, EndDate = a.EndDate, Percentage = a.Percentage }).ToList()
                    } : null,
                    Documents = p.Documents.Select(d => new ServiceDocument()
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
                        Claims = d.Claims.Select(c => new ServiceClaim()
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
                            PaymentInformation = (c.PaymentInformation == null) ? null : new PaymentInformation()
                            {
                                Id = c.PaymentInformation.Id,
                                Name = c.PaymentInformation.Name,
                                UserId = c.PaymentInformation.UserId,
                                ContractorId = (c.PaymentInformation.Contractor != null) ? c.PaymentInformation.Contractor.Id : 0,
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
                                Contractor = (c.PaymentInformation.Contractor != null) ? new UserBase()
                                {
                                    Id = c.PaymentInformation.Contractor.Id,
                                    FirstName = c.PaymentInformation.Contractor.FirstName,
                                    LastName = c.PaymentInformation.Contractor.LastName,
                                    CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                    UserType = c.PaymentInformation.Contractor.UserType
                                } : null
                            }
                        }).ToList()
                    }).ToList()
                }).ToList();

                // The list is returned before the using block disposes the context. This is safe
                // to rely on because every value in it was copied into freshly constructed objects
                // during the mapping above.
                return lines;
            }
        }
    }
}

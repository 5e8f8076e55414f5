/*
 * Loads one user's service lines for a single invoicing type, together with each line's service
 * type, funding accrual, service documents, claims and the payment and contractor details behind
 * those claims. The work happens in two phases. A database query projects only the needed columns
 * into nested anonymous objects and runs asynchronously. Its results are then copied in memory
 * into the entity classes the contract returns. A database context is created per call and lives
 * only for that call.
 */
using Raldalio.WCF.Contracts;
using Raldalio.Entity.Entity;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Raldalio.Data;
using System.Data.Entity;
using System.ServiceModel.Channels;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <summary>
        /// Filters on both the user id and the invoicing type of the line's service type, so lines
        /// of other invoicing types are left out even for the same user. If nothing matches, the
        /// result is an empty list rather than null. Each returned entity holds only the projected
        /// fields; its other properties keep their default values. For example, a line with two
        /// documents, where one has three claims and the other none, comes back as one
        /// ServiceLineEntity whose ServiceDocuments has two entries with Claims counts of three and
        /// zero.
        /// </summary>
        public async Task<List<ServiceLineEntity>> ServiceLineAccrualsAsync(int userId, InvoicingType invoicingType)
        {
            // The context is disposed when this block ends. That is only after ToListAsync has
            // materialised all rows and the in-memory mapping has finished, so the returned
            // objects hold plain copied values and need no open context.
            using (var dbContext = DbContextFactory.Create())
            {
                // Up to ToListAsync, everything is translated into a single database query over
                // the service line and its related service type, funding, documents, claims,
                // payment information and contractor. Only the listed columns are selected, not
                // whole rows. The await yields until that query completes. After it, the second
                // Select and its nested Selects run as ordinary in-memory LINQ over the anonymous
                // results. Both phases null-check PaymentInformation and its Contractor. A claim
                // with no payment information therefore gets a null PaymentInformation, and
                // payment information with no contractor gets a null Contractor, instead of an
                // empty object. The document projection reads StartDate, ReceiveDate and EndDate,
                // and the claim projection reads every claim field the later mapping copies, so a
                // field added to the output entities must also be added to the first projection.
                return (await dbContext.ServiceLines
                    .Where(sl => sl.UserId == userId && sl.ServiceType.InvoicingType == invoicingType)
                    .Select(sl => new
                    {
                        sl.Id,
                        sl.Start,
                        sl.End,
                        ServiceType = new
                        {
                            sl.ServiceType.Code,
                            sl.ServiceType.Rate,
                            sl.ServiceType.InvoicingType
                        },
                        Funding = new
                        {
                            sl.Funding.Accrual
                        },
                        Documents = sl.ServiceDocuments
                            .Select(doc => new
                            {
                                doc.Id,
                                doc.StartDate,
                                doc.ReceiveDate,
                                doc.EndDate,
                                Claims = doc.Claims
                                    .Select(claim => new
                                    {
                                        claim.Id,
                                        claim.ServiceDocumentId,
                                        claim.Status,
                                        claim.Date,
                                        claim.DatePaid,
                                        claim.Amount,
                                        claim.AmountExcludeGST,
                                        claim.PaymentInformationId,
                                        claim.FundingPurpose,
                                        claim.InvoiceStatus,
                                        claim.ClaimStartDate,
                                        claim.ClaimEndDate,
                                        claim.GST,
                                        PaymentInformation = claim.PaymentInformation == null ? null : new
                                        {
                                            claim.PaymentInformation.Id,
                                            Contractor = claim.PaymentInformation.Contractor == null ? null : new
                                            {
                                                claim.PaymentInformation.Contractor.Id,
                                                claim.PaymentInformation.Contractor.FirstName,
                                                claim.PaymentInformation.Contractor.LastName,
                                                claim.PaymentInformation.Contractor.CompanyName,
                                                claim.PaymentInformation.Contractor.UserType
                                            }
                                        }
                                    }).ToList()
                            }).ToList()
                    })
                    .ToListAsync())
                    .Select(sl => new ServiceLineEntity
                    {
                        Id = sl.Id,
                        Start = sl.Start,
                        End = sl.End,
                        ServiceType = new ServiceTypeEntity
                        {
                            Code = sl.ServiceType.Code,
                            Rate = sl.ServiceType.Rate,
                            InvoicingType = sl.ServiceType.InvoicingType
                        },
                        Funding = new ServiceLineFundingEntity
                        {
                            Accrual = sl.Funding.Accrual
                        },
                        ServiceDocuments = sl.Documents.ToList()
                            .Select(doc => new ServiceDocumentEntity
                            {
                                Id = doc.Id,
                                ReceiveDate = doc.ReceiveDate,
                                StartDate = doc.StartDate,
                                EndDate = doc.EndDate,
                                Claims = doc.Claims.ToList()
                                    .Select(c => new ServiceClaimEntity
                                    {
                                        Id = c.Id,
                                        ServiceDocumentId = c.ServiceDocumentId,
                                        Status = c.Status,
                                        Date = c.Date,
                                        DatePaid = c.DatePaid,
                                        Amount = c.Amount,
                                        AmountExcludeGST = c.AmountExcludeGST,
                                        PaymentInformation = c.PaymentInformation == null ? null : new PaymentInformationEntity
                                        {
                                            Id = c.PaymentInformation.Id,
                                            Contractor = c.PaymentInformation.Contractor == null ? null : new UserEntity
                                            {
                                                Id = c.PaymentInformation.Contractor.Id,
                                                FirstName = c.PaymentInformation.Contractor.FirstName,
                                                LastName = c.PaymentInformation.Contractor.LastName,
                                                CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                                UserType = c.PaymentInformation.Contractor.UserType
                                            }
                                        },
                                        PaymentInformationId = c.PaymentInformationId,
                                        FundingPurpose = c.FundingPurpose,
                                        InvoiceStatus = c.InvoiceStatus,
                                        ClaimStartDate = c.ClaimStartDate,
                                        ClaimEndDate = c.ClaimEndDate,
                                        GST = c.GST
                                    }).ToList()
                            }).ToList()
                    }).ToList();
            }
        }
    }
}

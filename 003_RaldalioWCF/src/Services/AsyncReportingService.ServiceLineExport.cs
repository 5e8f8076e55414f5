/*
 * Exports the service lines of a set of users for one invoicing type, each with its service type,
 * funding accrual, documents, claims and claim payment details. One database query loads only the
 * needed columns into anonymous types. Those rows are then copied into entity objects in memory
 * and grouped by user id. A context is created per call and disposed once the dictionary is built.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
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
	public partial class AsyncReportingService : IAsyncReportingContract
	{
        /// <summary>
        /// Returns a dictionary keyed by user id. A user gets a key only if at least one of their
        /// service lines matches the invoicing type. An empty id list gives an empty dictionary.
        /// </summary>
        public async Task<Dictionary<int, List<ServiceLineEntity>>> ExportServicesByLine(InvoicingType invoicingType, List<int> userIds)
        {
            // Copies the ids into a local list so the Contains call below can be translated into a
            // SQL IN filter. Enumerable.ToList throws ArgumentNullException when userIds is null.
            List<int> userIdList = userIds.ToList();
            // The context must stay open until ToListAsync completes, since the query runs only
            // when that call is awaited.
            using (var context = DbContextFactory.Create())
            {
                // Projecting into anonymous types keeps the whole shape inside the query, so
                // Entity Framework builds one SQL statement that selects only the listed columns.
                // The inner collections come back already filled. PaymentInformation and
                // Contractor are null-checked here so a claim with no payment, or a payment with
                // no contractor, yields null rather than an empty object. There is no OrderBy, so
                // the database decides the row order.
                var tempData = await context.ServiceLines
                .Where(sl => userIdList.Contains(sl.UserId) && sl.ServiceType.InvoicingType == invoicingType)
                .Select(sl => new
                {
                    sl.UserId,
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
                    Documents = sl.ServiceDocuments.Select(doc => new
                    {
                        doc.Id,
                        doc.StartDate,
                        doc.ReceiveDate,
                        doc.EndDate,
                        Claims = doc.Claims.Select(c => new
                        {
                            c.Id,
                            c.ServiceDocumentId,
                            c.Status,
                            c.Date,
                            c.DatePaid,
                            c.Amount,
                            c.AmountExcludeGST,
                            c.PaymentInformationId,
                            c.FundingPurpose,
                            c.InvoiceStatus,
                            c.ClaimStartDate,
                            c.ClaimEndDate,
                            c.GST,
                            PaymentInformation = c.PaymentInformation != null ? new
                            {
                                c.PaymentInformation.Id,
                                Contractor = c.PaymentInformation.Contractor != null ? new
                                {
                                    c.PaymentInformation.Contractor.Id,
                                    c.PaymentInformation.Contractor.FirstName,
                                    c.PaymentInformation.Contractor.LastName,
                                    c.PaymentInformation.Contractor.CompanyName,
                                    c.PaymentInformation.Contractor.UserType
                                } : null
                            } : null
                        }).ToList()
                    }).ToList()
                })
                .ToListAsync();

                var result = tempData.GroupBy(sl => sl.UserId).ToDictionary(
                g => g.Key,
                g => g.Select(sl => new ServiceLineEntity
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
                    ServiceDocuments = sl.Documents.Select(doc => new ServiceDocumentEntity
                    {
                        Id = doc.Id,
                        ReceiveDate = doc.ReceiveDate,
                        StartDate = doc.StartDate,
                        EndDate = doc.EndDate,
                        Claims = doc.Claims.Select(c => new ServiceClaimEntity
                        {
                            Id = c.Id,
                            ServiceDocumentId = c.ServiceDocumentId,
                            Status = c.Status,
                            Date = c.Date,
                            DatePaid = c.DatePaid,
                            Amount = c.Amount,
                            AmountExcludeGST = c.AmountExcludeGST,
                            PaymentInformation = c.PaymentInformation != null ? new PaymentInformationEntity
                            {
                                Id = c.PaymentInformation.Id,
                                Contractor = c.PaymentInformation.Contractor != null ? new UserEntity
                                {
                                    Id = c.PaymentInformation.Contractor.Id,
                                    FirstName = c.PaymentInformation.Contractor.FirstName,
                                    LastName = c.PaymentInformation.Contractor.LastName,
                                    CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                    UserType = c.PaymentInformation.Contractor.UserType
                                } : null
                            } : null,
                            PaymentInformationId = c.PaymentInformationId,
                            FundingPurpose = c.FundingPurpose,
                            InvoiceStatus = c.InvoiceStatus,
                            ClaimStartDate = c.ClaimStartDate,
                            ClaimEndDate = c.ClaimEndDate,
                            GST = c.GST
                        }).ToList()
                    }).ToList()
                }).ToList());

                // Returning inside the using block disposes the context after the result is fully
                // built. Callers therefore receive plain entity objects that are not attached to
                // any context.
                return result;
            }
        }
    }
}

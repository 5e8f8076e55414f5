/*
 * Declares the WCF reporting contract for invoicing. It covers per-client invoicing results,
 * invoice reports and their summaries, and claim generation for setup fees, support and admin. It
 * also builds three kinds of invoicing report. Invoice histories and reports are saved through
 * operations that return an int. InvoiceAppointmentsByIdAsync and InvoiceClaimsAsync each take a
 * historyId together with the ids of the items to mark.
 */
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems.Invoicing;
using Raldalio.Shared.Enums.Invoicing;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncReportingContract
    {
        /// <summary>
        /// This wire name drops the Async suffix and is fixed here, independent of the C# method
        /// name.
        /// </summary>
        [OperationContract(Name = "GetUserInvoicing")]
        Task<UserInvoicingResult> GetUserInvoicingAsync(int clientId);
        [OperationContract]
        Task<InvoiceReport> GetInvoiceReportByIdAsync(int id);
        [OperationContract]
        Task<List<InvoiceReport>> GetInvoiceReportSummariesAsync(HistoryType type);
        /// <summary>
        /// The three claim generators share this shape: an audit user, an optional client filter,
        /// and results wrapped in ReportGenerationResult. The null filter default applies only to
        /// callers compiled against this interface.
        /// </summary>
        [OperationContract]
        Task<Entity.ReportingItems.ReportGenerationResult<ServiceClaim>> GetSetupFeeClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null);
        [OperationContract]
        Task<Entity.ReportingItems.ReportGenerationResult<ServiceClaim>> GetSupportClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null);
        [OperationContract]
        Task<Entity.ReportingItems.ReportGenerationResult<ServiceClaim>> GetAdminClaimsAsync(int auditUserId, IEnumerable<int> clientIdsFilter = null);
        /// <summary>
        /// invoiceId is a string here, unlike the int ids used elsewhere in this contract.
        /// </summary>
        [OperationContract]
        Task<EGLInvoicingReportResult> GetEGLInvoicingReportAsync(DateTime date, string invoiceId, IEnumerable<int> clientIdsFilter = null);
        [OperationContract]
        Task<Entity.ReportingItems.FFSInvoicingReportResult> GetFFSInvoicingReportAsync(DateTime invoiceDate, string invoiceId, IEnumerable<int> clientIdsFilter = null);
        [OperationContract]
        Task<Entity.ReportingItems.QUAVAVANInvoicingReportResult> GetQUAVAVANInvoicingReportAsync(DateTime date, string invoiceId, IEnumerable<int> clientIdsFilter = null);
        [OperationContract]
        Task<int> UpdateInvoiceHistoryAsync(InvoiceHistory history);
        [OperationContract]
        Task<int> UpdateInvoiceReportAsync(InvoiceReport report);
        [OperationContract]
        Task InvoiceAppointmentsByIdAsync(int historyId, List<int> appointmentIds);
        [OperationContract]
        Task InvoiceClaimsAsync(int historyId, int auditUserId, List<int> claimIds);
        /// <summary>
        /// This takes the same HistoryType filter as GetInvoiceReportSummariesAsync but is a
        /// separate operation.
        /// </summary>
        [OperationContract]
        Task<List<InvoiceReport>> GetAllInvoiceReportsAsync(HistoryType type);
    }
}

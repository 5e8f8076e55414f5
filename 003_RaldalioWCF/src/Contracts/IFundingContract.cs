/*
 * Declares the WCF service operations for funding claims, payment details, invoicing runs and
 * contractor–client lookups, each exposed through OperationContract. The interface fixes only the
 * message shapes: lists of entity items go out, and writes take a single item plus an auditUserId.
 * The Calculate operations return the same List<ServiceClaim> type that the Process operations
 * accept, so a client can pass a calculated list straight back for processing.
 */
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Service;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Raldalio.WCF.Contracts
{
    /// <summary>
    /// SessionMode.Allowed lets the service run with a session when the binding supports one and
    /// without one otherwise; switching to Required would make sessionless bindings fail when the
    /// host opens.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IFundingContract
    {
        #region FUNDING CLAIMS 
        [OperationContract]
        List<ServiceClaim> GetDuplicateClaims();

        [OperationContract]
        bool IsOverspending(int userId);

        [OperationContract]
        int UpdateAdminPercentage(AdminPercentage admin, int auditUserId);

        [OperationContract]
        void InvoiceAppointments(int historyId);

        [OperationContract]
        void InvoiceClaims(int historyId, int auditUserId);

        [OperationContract]
        List<PaymentInformation> GetAllPaymentInformation();

        /// <summary>
        /// appointmentIds is List&lt;int?&gt;, so entries may be null; the signature itself does
        /// not tie its length or order to the claims list.
        /// </summary>
        [OperationContract]
        void ProcessSupportClaims(List<ServiceClaim> claims, List<int?> appointmentIds, int auditUserId);

        [OperationContract]
        PaymentInformation GetDefaultPaymentInformation(int userId);

        /// <summary>
        /// The adding flag travels as a plain bool, and what each value does is decided by the
        /// implementing service, not by this contract.
        /// </summary>
        [OperationContract]
        int UpdateServiceFunding(ServiceLineFunding funding, bool adding, int auditUserId);

        [OperationContract]
        List<User> GetContractorClients(int id);

        [OperationContract]
        List<User> GetClientContractors(int clientId);

        [OperationContract]
        List<User> GetContractorsByParentId(int parentId);

        [OperationContract]
        int UpdateServiceClaim(ServiceClaim claim, int auditUserId);

        [OperationContract]
        List<Document> GetFundingDocuments(int id);

        [OperationContract]
        int UpdateInvoiceHistory(InvoiceHistory history);

        [OperationContract]
        int UpdateProcessedClaimsHistory(ProcessedClaimsHistory history);

        [OperationContract]
        List<ProcessedClaimsHistory> GetProcessedClaimsHistory();

        [OperationContract]
        List<InvoiceHistory> GetInvoiceHistory();

        [OperationContract]
        bool DeleteServiceClaim(ServiceClaim claim, int auditUserId, int clientId);

        [OperationContract]
        List<ServiceClaim> GetAllServiceClaims();

        [OperationContract]
        List<User> GetAllClientContractors();

        [OperationContract]
        List<ServiceClaim> GetLatestClaimByContractor();

        [OperationContract]
        List<ServiceClaim> GetClaimsByContractor(int contractorId);

        [OperationContract]
        int UpdatePaymentInformation(PaymentInformation information, int auditUserId);

        [OperationContract]
        List<PaymentInformation> GetPaymentInformation(int userId);

        [OperationContract]
        User GetContractorByIRD(string irdNumber);

        /// <summary>
        /// Apart from auditUserId these take no period or id, so the claims returned depend on
        /// whatever server-side data exists when the call is made.
        /// </summary>
        [OperationContract]
        List<ServiceClaim> CalculateAdminClaims(int auditUserId);

        [OperationContract]
        List<ServiceClaim> CalculateSupportClaims(int auditUserId);

        [OperationContract]
        void ProcessAdminClaims(List<ServiceClaim> claims, int auditUserId);

        [OperationContract]
        List<ServiceClaim> GetServiceClaimsByStatus(ClaimStatus status);

        /// <summary>
        /// The enum is written with a partial namespace because
        /// Raldalio.Shared.Enums.Administration is not imported here; C# resolves it by walking out
        /// from Raldalio.WCF.Contracts to Raldalio.Shared.
        /// </summary>
        [OperationContract]
        FinancialInformation GetFinancialInformation(Shared.Enums.Administration.FinancialInformationType type);

        [OperationContract]
        int UpdateFinancialInformation(FinancialInformation information, int auditUserId);

        [OperationContract]
        List<ServiceClaim> GetAccrualClaims(int clientId);
        #endregion
    }
}

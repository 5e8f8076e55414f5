/*
 * Declares the WCF service contract for funding work: service claims, admin percentages, service
 * line funding, contractor-client links and payment information. Every member returns a Task, so
 * an implementation can await its data access, and WCF replies once that task completes. The
 * contract holds no state, so each call carries the ids it needs. Most writes also take an
 * auditUserId.
 */
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncFundingContract
    {
        [OperationContract]
        Task<List<ServiceClaim>> GetAccrualClaimsAsync(int clientId);
        [OperationContract]
        Task<List<ServiceClaim>> UpdateServiceClaimsBulkAsync(List<ServiceClaim> claims, int auditUserId);
        [OperationContract]
        Task<int> UpdateAdminPercentageAsync(AdminPercentage admin, int auditUserId);
        [OperationContract]
        Task<AdminPercentage> GetAdminPercentageByIdAsync(int id);
        [OperationContract]
        Task<bool> DeleteServiceClaimAsync(ServiceClaim claim, int auditUserId, int clientId);
        [OperationContract]
        Task<ServiceLineFunding> GetServiceLineFundingByIdAsync(int serviceLineId);
        [OperationContract]
        Task UpdateContractorClientsAsync(User contractor);
        [OperationContract]
        Task<List<int>> GetContractorClientIdsAsync(int contractorId);
        [OperationContract]
        Task<List<PaymentInformation>> GetPaymentInformationAsync(int userId);
        /// <summary>
        /// The null default is a C# compile-time value. It applies only to callers compiled against
        /// this interface; clients built from service metadata pass the argument themselves.
        /// </summary>
        [OperationContract]
        Task<List<ServiceLine>> GetFundingOverviewAsync(int? coordinatorId = null);
        [OperationContract]
        Task<List<ServiceClaim>> GetServiceClaimsOverviewAsync(System.DateTime min, System.DateTime max);
        [OperationContract]
        Task<List<User>> GetContractorsOverviewAsync();
        [OperationContract]
        Task<List<PaymentInformation>> GetPaymentInformationOverviewAsync();
        [OperationContract]
        Task<ServiceClaim> GetServiceClaimByIdAsync(int claimId);
        [OperationContract]
        Task<int> UpdatePaymentInformationAsync(PaymentInformation information, int auditUserId);
        [OperationContract]
        Task<PaymentInformation> GetPaymentInformationByIdAsync(int id);
        [OperationContract]
        Task<List<ServiceClaim>> GetPendingClaimsAsync();
        [OperationContract]
        Task<PaymentInformation> GetDefaultPaymentInformationAsync(int userId);
        /// <summary>
        /// Name sets the operation name used on the wire, so that name stays fixed even if the C#
        /// method is renamed.
        /// </summary>
        [OperationContract(Name = "GetServiceClaimsByStatus")]
        Task<List<ServiceClaim>> GetServiceClaimsByStatusAsync(Shared.Enums.Service.ClaimStatus status);
        /// <summary>
        /// Unlike GetServiceClaimsByStatus above, this wire name keeps the Async suffix, and
        /// clients must call it by exactly this name.
        /// </summary>
        [OperationContract(Name = "UpdateServiceClaimAsync")]
        Task<int> UpdateServiceClaimAsync(ServiceClaim claim, int auditUserId);
        [OperationContract]
        Task<int?> GetRenaissancePaymentInformationIdByUserId(int userId);
        [OperationContract]
        Task<int> UpdateProcessedClaimsHistoryAsync(ProcessedClaimsHistory history);
        /// <summary>
        /// As with coordinatorId above, the null default for currentClaimId helps only callers
        /// compiled against this interface.
        /// </summary>
        [OperationContract]
        Task<double> GetFundingLeftAsync(int serviceDocumentId, System.DateTime date, int? currentClaimId = null);
    }
}

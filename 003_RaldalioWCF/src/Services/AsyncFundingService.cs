using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
using Raldalio.Utilities;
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
    /// <summary>
    /// The async face of FundingService: most operations run the synchronous FundingService or
    /// ServicesService code on a thread-pool thread; the single-row reads and the funding left are
    /// queried here.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public class AsyncFundingService : IAsyncFundingContract
    {
        private readonly FundingService funding = new FundingService();
        private readonly ServicesService services = new ServicesService();

        public Task<List<ServiceClaim>> GetAccrualClaimsAsync(int clientId) => Task.Run(() => funding.GetAccrualClaims(clientId));

        /// <summary>
        /// Saves each claim as UpdateServiceClaim does and returns them as stored, with their ids.
        /// </summary>
        public Task<List<ServiceClaim>> UpdateServiceClaimsBulkAsync(List<ServiceClaim> claims, int auditUserId) =>
            Task.Run(() => claims.Select(p => services.GetServiceClaim(funding.UpdateServiceClaim(p, auditUserId))).ToList());

        public Task<int> UpdateAdminPercentageAsync(AdminPercentage admin, int auditUserId) => Task.Run(() => funding.UpdateAdminPercentage(admin, auditUserId));

        public async Task<AdminPercentage> GetAdminPercentageByIdAsync(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return (await context.AdminPercentages.SingleOrDefaultAsync(p => p.Id == id)).MapAdminPercentage();
            }
        }

        public Task<bool> DeleteServiceClaimAsync(ServiceClaim claim, int auditUserId, int clientId) => Task.Run(() => funding.DeleteServiceClaim(claim, auditUserId, clientId));

        public async Task<ServiceLineFunding> GetServiceLineFundingByIdAsync(int serviceLineId)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return Mapper.MapServiceLineFunding(await context.ServiceFunding.Include(p => p.AdminPercentages).SingleOrDefaultAsync(p => p.ServiceLineId == serviceLineId));
            }
        }

        public Task UpdateContractorClientsAsync(User contractor) => Task.Run(() => new UserService().UpdateContractorClients(contractor));

        public async Task<List<int>> GetContractorClientIdsAsync(int contractorId) =>
            (await Task.Run(() => funding.GetContractorClients(contractorId)))?.Select(p => p.Id).ToList();

        public Task<List<PaymentInformation>> GetPaymentInformationAsync(int userId) => Task.Run(() => funding.GetPaymentInformation(userId));

        /// <summary>
        /// The funded service lines of current clients, with their documents, claims and funding;
        /// only the lines of that coordinator's clients when one is given.
        /// </summary>
        public Task<List<ServiceLine>> GetFundingOverviewAsync(int? coordinatorId = null) =>
            Task.Run(() => services.GetAllServiceLines(false, true, true).Where(p => p.ServiceType.UseFunding && (coordinatorId == null || p.User?.Coordinator?.Id == coordinatorId)).ToList());

        public Task<List<ServiceClaim>> GetServiceClaimsOverviewAsync(DateTime min, DateTime max) => Task.Run(() => services.GetAllServiceClaimsByDate(min, max));

        /// <summary>
        /// Every user whose role is a contractor's, with their contractor details and clients.
        /// </summary>
        public async Task<List<User>> GetContractorsOverviewAsync()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return (await context.Users.Include(p => p.Role).Include(p => p.Address).Include(p => p.Contractor).Include(p => p.Clients)
                    .Where(p => (p.Role.RoleType & RoleType.Contractor) == RoleType.Contractor).ToListAsync())
                    .Select(p => Mapper.MapUser(p)).ToList();
            }
        }

        public Task<List<PaymentInformation>> GetPaymentInformationOverviewAsync() => Task.Run(() => funding.GetAllPaymentInformation());

        public Task<ServiceClaim> GetServiceClaimByIdAsync(int claimId) => Task.Run(() => services.GetServiceClaim(claimId));

        public Task<int> UpdatePaymentInformationAsync(PaymentInformation information, int auditUserId) => Task.Run(() => funding.UpdatePaymentInformation(information, auditUserId));

        public async Task<PaymentInformation> GetPaymentInformationByIdAsync(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                return (await context.PaymentInformation.Include(p => p.User).Include(p => p.Contractor).SingleOrDefaultAsync(p => p.Id == id)).MapPaymentInformation();
            }
        }

        public Task<List<ServiceClaim>> GetPendingClaimsAsync() => Task.Run(() => services.GetPendingClaims());

        public Task<PaymentInformation> GetDefaultPaymentInformationAsync(int userId) => Task.Run(() => funding.GetDefaultPaymentInformation(userId));

        public Task<List<ServiceClaim>> GetServiceClaimsByStatusAsync(ClaimStatus status) => Task.Run(() => funding.GetServiceClaimsByStatus(status));

        public Task<int> UpdateServiceClaimAsync(ServiceClaim claim, int auditUserId) => Task.Run(() => funding.UpdateServiceClaim(claim, auditUserId));

        /// <summary>
        /// The id of the user's payment information paid to the Renaissance contractor, as the
        /// claim runs pick it; null when the user has none.
        /// </summary>
        public Task<int?> GetRenaissancePaymentInformationIdByUserId(int userId) =>
            Task.Run(() => funding.GetPaymentInformation(userId).SingleOrDefault(p => p.Contractor.IsRenaissanceContractor)?.Id);

        public Task<int> UpdateProcessedClaimsHistoryAsync(ProcessedClaimsHistory history) => Task.Run(() => funding.UpdateProcessedClaimsHistory(history));

        /// <summary>
        /// The document's allocation less the claims made against it up to the day of date, the
        /// claim being edited (currentClaimId) left out; 0 for an unknown document.
        /// </summary>
        public async Task<double> GetFundingLeftAsync(int serviceDocumentId, DateTime date, int? currentClaimId = null)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                ServiceDocumentEntity document = await context.ServiceDocuments.Include(p => p.Claims).SingleOrDefaultAsync(p => p.Id == serviceDocumentId);
                if (document == null)
                    return 0;
                return MathUtilities.Round2(document.AnnualAllocation - document.Claims.Where(p => p.Id != currentClaimId && p.Date.Date <= date.Date).Sum(p => p.Amount));
            }
        }
    }
}

/*
 * Declares the WCF contract for service lines: single-line and per-user lookups, overview lists,
 * and counts of pending exits, expiring plans, missing plans and expired services. Every operation
 * returns a Task.
 */
using Raldalio.Entity.Items;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncServiceContract
    {
        [OperationContract]
        Task<List<ServiceLine>> GetPendingExitsAsync();
        [OperationContract]
        Task<List<ServiceLine>> GetRosterServiceLinesAsync(int userId);
        [OperationContract]
        Task<ServiceLine> GetServiceLineAsync(int id);
        /// <summary>
        /// This count takes no user id, unlike the other counters below, which are all per user.
        /// </summary>
        [OperationContract]
        Task<int> GetProcessingExitsAsync();
        [OperationContract]
        Task<int> GetExpiringPlansAsync(int userId);
        [OperationContract]
        Task<int> GetNoPlansAsync(int userId);
        [OperationContract]
        Task<int> GetExpiredServicesAsync(int userId);
        /// <summary>
        /// Both flags default to true only for callers compiled against this interface. Clients
        /// generated from metadata must pass them explicitly.
        /// </summary>
        [OperationContract]
        Task<List<ServiceLine>> GetServiceLinesAsync(int id, bool getDocuments = true, bool getClaims = true);
        [OperationContract]
        Task<List<ServiceLine>> GetServiceLinesOverviewAsync();
        [OperationContract]
        Task<List<ServiceLine>> GetServiceLinesWithDocumentsAsync(int id);
    }
}

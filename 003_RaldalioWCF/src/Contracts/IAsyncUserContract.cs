/*
 * Declares the WCF user contract. It covers staff reviews, client hours services, coordinator
 * weekly reports, phone and roster user lists, leave balances, alerts, teams, goals and user
 * updates. Several list queries take a Role and an id together. Most writes here return an int,
 * while UpdateUserAsync returns a result object and takes an audit user id.
 */
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncUserContract
    {
        [OperationContract]
        Task<List<StaffReview>> GetStaffReviewsByUserAsync(int userId);
        [OperationContract]
        Task<int> UpdateStaffReviewAsync(StaffReview review);
        [OperationContract]
        Task<StaffReview> GetStaffReviewByIdAsync(int id);
        [OperationContract]
        Task<List<ServiceLine>> GetClientHoursServicesAsync(List<int> parentIds);
        [OperationContract]
        Task<List<CoordinatorReportItem>> CoordinatorWeeklyReportAsync(List<int> ids, DateTime date);
        /// <summary>
        /// GetPhoneStaffListAsync, GetPhoneClientListAsync and GetUserListAsync take a full Role
        /// object, while GetClientsWithRisksAsync below takes a plain roleId.
        /// </summary>
        [OperationContract]
        Task<List<User>> GetPhoneStaffListAsync(Role role, int id);
        [OperationContract]
        Task<List<User>> GetPhoneClientListAsync(Role role, int id);
        [OperationContract]
        Task<List<User>> GetClientsWithRisksAsync(int roleId, int userId);
        [OperationContract]
        Task<List<LeaveBalance>> GetLeaveBalancesByUserIdAsync(int userId);
        [OperationContract]
        Task<int> UpdateAlertAsync(Alert alert);
        [OperationContract]
        Task<List<Team>> GetTeamsByUserIdAsync(int userId);
        /// <summary>
        /// This returns a UserUpdateResult instead of the int that UpdateStaffReviewAsync and
        /// UpdateAlertAsync return, so callers read the outcome from that object.
        /// </summary>
        [OperationContract]
        Task<UserUpdateResult> UpdateUserAsync(User user, int auditUserId);
        [OperationContract]
        Task<User> GetUserAsync(int id);
        /// <summary>
        /// includeTerminated defaults to false only for callers compiled against this interface.
        /// </summary>
        [OperationContract]
        Task<List<User>> GetUsersByRoleAsync(RoleType roleType, bool includeTerminated = false);
        [OperationContract]
        Task<List<User>> GetUserListAsync(Role role, int id);
        [OperationContract]
        Task<List<User>> GetCurrentClientsAsync(int id);
        [OperationContract]
        Task<List<User>> GetUsersForRosterAsync();
        [OperationContract]
        Task<User> GetContractorByIdAsync(int id);
        [OperationContract]
        Task<List<Goal>> GetGoalsOverviewAsync();
        [OperationContract]
        Task<List<User>> GetClientProgressOverviewAsync();
        /// <summary>
        /// This takes no arguments and returns a bare Task, so the caller learns only of completion
        /// or a fault.
        /// </summary>
        [OperationContract]
        Task FixStaffReviewsAsync();
    }
}

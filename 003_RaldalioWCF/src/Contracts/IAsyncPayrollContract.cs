/*
 * Declares the WCF payroll contract: locking appointments, paying expenses, producing a payroll
 * report, and working out leave balances and adjustments. The leave signatures line up for
 * chaining. A client can load appointments with GetAppointmentsForLeaveAsync and pass them with
 * the users to CalculateLeaveAdjustmentsAsync. It can then send the resulting adjustments to
 * UpdateLeaveAdjustmentsAsync with an audit user id.
 */
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Leave;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncPayrollContract
    {
        /// <summary>
        /// This method and PayExpensesAsync return a bare Task, so completion is the caller's only
        /// result and any failure reaches it as a fault.
        /// </summary>
        [OperationContract]
        Task BulkLockAppointmentsByIdAsync(List<int> appointmentIds, int auditUserId);
        [OperationContract]
        Task PayExpensesAsync(List<int> expenseIds);
        [OperationContract]
        Task<List<PaysaucePayrollReportItem>> GetPaysaucePayrollReportAsync(DateTime minimumDate, DateTime maximumDate);
        [OperationContract]
        Task<List<Appointment>> GetPayrollAppointmentsAsync(List<int> userIds, DateTime start, DateTime end);
        [OperationContract]
        Task<List<Appointment>> GetAppointmentsForLockingAsync();
        [OperationContract]
        Task<List<User>> GetUsersWithLeaveBalancesAsync(bool includeTerminated);
        [OperationContract]
        Task<List<LeaveBalance>> GetLeaveBalancesAsync();
        /// <summary>
        /// The appointments and HR data come from the caller, so the whole list is serialized into
        /// the request rather than loaded by the service.
        /// </summary>
        [OperationContract]
        Task<double> CalculateSpentLeaveAsync(int userId, LeaveBalanceType balanceType, DateTime start, DateTime end, List<Appointment> appointments, HumanResources hrData);
        [OperationContract]
        Task<List<Appointment>> GetAppointmentsForLeaveAsync(List<int> staffIds, DateTime start, DateTime end);
        /// <summary>
        /// The returned adjustments are calculated here and are the input that
        /// UpdateLeaveAdjustmentsAsync and FixLeaveAdjustmentsAsync accept.
        /// </summary>
        [OperationContract]
        Task<List<LeaveAdjustment>> CalculateLeaveAdjustmentsAsync(List<User> users, List<Appointment> appointments, DateTime start, DateTime end);
        [OperationContract]
        Task<List<int>> UpdateLeaveAdjustmentsAsync(List<LeaveAdjustment> adjustments, int auditUserId);
        [OperationContract]
        Task<double> GetAverageHoursAsync(int userId, int weeks);
        /// <summary>
        /// This has the same shape as UpdateLeaveAdjustmentsAsync: a list of adjustments plus an
        /// audit user, returning a list of ints.
        /// </summary>
        [OperationContract]
        Task<List<int>> FixLeaveAdjustmentsAsync(List<LeaveAdjustment> adjustments, int auditUserId);
        [OperationContract]
        Task<LeaveBalanceInformation> GetLeaveInformationAsync(int userId, LeaveBalanceType type);
        [OperationContract]
        Task<List<Appointment>> GetPublicHolidayAppointmentsAsync(DateTime minimum, DateTime maximum);
    }
}

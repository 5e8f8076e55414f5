/*
 * Builds a leave-balance summary for one user and one entitlement type. A single projected query
 * loads the balance row with its adjustments, the user's employment start date and optional HR
 * figures. Appointments are then fetched from the balance's last-update date to two months ahead,
 * and that one list is shared by two concurrent spent-leave calculations, one for past leave and
 * one for future leave. A third concurrent call gets average hours, and the rounded balances are
 * combined with these results into the returned object.
 */
using Raldalio.Data;
using Raldalio.Shared.Enums.Leave;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Web.Hosting;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Appointments;
using System.Collections.Concurrent;
using Z.EntityFramework.Plus;
using System.Transactions;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using MySql.Data.MySqlClient;
using System.ServiceModel.Web;
using System.Web;
using ArrayList = System.Collections.ArrayList;
using File = System.IO.File;
using AppointmentEntity = Raldalio.Entity.Entity.AppointmentEntity;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        public async Task<LeaveBalanceInformation> GetLeaveInformationAsync(int userId, LeaveBalanceType type)
        {
            // The context stays open until the returned object is built, so all awaited work below
            // runs before it is disposed.
            using (var db = DbContextFactory.Create())
            {
                // SingleOrDefaultAsync gives null when no row matches and throws if more than one
                // balance exists for the same user and type.
                var data = await db.LeaveBalances
                    .Include(lb => lb.Adjustments)
                    .Where(lb => lb.UserId == userId && lb.EntitlementId == type)
                    .Select(lb => new
                    {
                        LeaveBalance = new LeaveBalance
                        {
                            Id = lb.Id,
                            Accrual = lb.Accrual,
                            Earned = lb.Earned,
                            EntitlementId = lb.EntitlementId,
                            LastUpdated = lb.LastUpdated,
                            Units = lb.Units,
                            UserId = lb.UserId,
                            Adjustments = lb.Adjustments
                                .Select(adj => new LeaveAdjustment
                                {
                                    Id = adj.Id,
                                    AccruedAdjustment = adj.AccruedAdjustment,
                                    EarnedAdjustment = adj.EarnedAdjustment,
                                    DateAdjusted = adj.DateAdjusted,
                                    Description = adj.Description,
                                    EntitlementId = adj.EntitlementId,
                                    AccruedOpeningBalance = adj.AccruedOpeningBalance,
                                    EarnedOpeningBalance = adj.EarnedOpeningBalance
                                })
                                .ToList()
                        },
                        User = new User
                        {
                            Id = lb.User.Id,
                            EmploymentStartDate = lb.User.EmploymentStartDate
                        },
                        HR = lb.User.HumanResources == null ? null : new HumanResources
                        {
                            IsSalary = lb.User.HumanResources.IsSalary,
                            FourWeekAverage = lb.User.HumanResources.FourWeekAverage,
                            AvailableHours = lb.User.HumanResources.AvailableHours
                        }
                    }).SingleOrDefaultAsync();
                
                // A missing balance row is treated as an error, not as a zero balance.
                if (data == null)
                {
                    throw new InvalidOperationException($"Leave balance for user {userId} and type {type} not found.");
                }

                // The start date is required later for CalculateRolloverDate, so a null value
                // fails early here.
                if (data.User.EmploymentStartDate == null)
                {
                    throw new InvalidOperationException($"User {userId} has no EmploymentStartDate.");
                }

                var leaveBalance = data.LeaveBalance;
                // A user with no HR record gets a default HumanResources, so the calculations
                // below never receive null.
                var hr = data.HR ?? new HumanResources();
                
                // The lower bound is midnight of the last-update day, so leave from that whole day
                // is counted.
                DateTime start = leaveBalance.LastUpdated.Date;
                // The upper bound is the last second of the day two months from today, 23:59:59,
                // which covers both calculation windows below.
                DateTime end = DateTime.Today.AddMonths(2).AddDays(1).AddSeconds(-1);
                var appointments = (await GetAppointmentsForLeaveAsync(new List<int> { userId }, start, end))
                    .ToList();

                // Fire off the async leaves up front
                var leavesTakenTask = CalculateSpentLeaveAsync(userId, type, start, DateTime.Today.AddDays(1), appointments, hr);
                // The taken window ends at tomorrow's midnight and the pending window starts
                // there, so a day's appointments fall in only one window; the pending window ends
                // at midnight two months out, inside the fetched range.
                var leavesPendingTask = CalculateSpentLeaveAsync(userId, type, DateTime.Today.AddDays(1), DateTime.Today.AddMonths(2), appointments, hr);
                var averageHoursTask = GetAverageHoursAsync(userId, 4);

                // All three tasks are complete once this returns, so the .Result reads below do
                // not block, and a failure in any task is rethrown here.
                await Task.WhenAll(leavesTakenTask, leavesPendingTask, averageHoursTask);

                // Balances are rounded to two places before they are combined, so the derived
                // totals are built from rounded values.
                double earned = Math.Round(leaveBalance.Earned, 2);
                double accrual = Math.Round(leaveBalance.Accrual, 2);

                // LeaveAvailable counts accrual only above 2: with earned 10 and accrual 1.5 it is
                // 10, and with accrual 5 it is 13.
                return new LeaveBalanceInformation
                {
                    EarnedBalance = earned,
                    AccruedBalance = accrual,
                    OpeningBalance = Math.Round(earned + accrual, 2),
                    LeaveTaken = leavesTakenTask.Result,
                    FutureLeave = leavesPendingTask.Result,
                    AverageHours = averageHoursTask.Result,
                    LeaveAvailable = Math.Round(earned + Math.Max(accrual - 2, 0), 2),
                    Units = leaveBalance.Units,
                    Balance = leaveBalance,
                    RolloverDate = CalculateRolloverDate(type, data.User.EmploymentStartDate.Value)
                };
            }
        }
    }
}

/*
 * Reads and writes leave balances and alerts for the user service, and lists users for leave,
 * funding and training views. Each method opens its own context from DbContextFactory, queries or
 * saves entities, and converts between entity and contract types through Mapper.
 * GetLeaveInformation joins a stored balance with spent and upcoming leave from AppointmentService
 * and the average from GetAverageHours, then works out a rollover date for annual and long service
 * balances. The update methods insert when the Id is zero, otherwise overwrite the existing row,
 * and return the Id read after saving.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Entities = Raldalio.Entity.Entity;
using Enums = Raldalio.Shared.Enums;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        #region Leave

        /// <summary>
        /// Expects one user and one balance row for the user and type; SingleOrDefault throws when
        /// more than one balance matches.
        /// </summary>
        public LeaveBalanceInformation GetLeaveInformation(int userId, Enums.Leave.LeaveBalanceType type)
        {
            var item = new LeaveBalanceInformation();
            var appointments = new AppointmentService();

            using (var db = DbContextFactory.Create())
            {
                var user = db.Users.SingleOrDefault(p => p.Id == userId);
                var entity = db.LeaveBalances.Include(p => p.Adjustments).SingleOrDefault(p => p.EntitlementId == type && p.UserId == userId);
                var balance = entity.Accrual + entity.Earned;

                item.OpeningBalance = Math.Round(balance, 2);
                item.EarnedBalance = Math.Round(entity.Earned, 2);
                item.AccruedBalance = Math.Round(entity.Accrual, 2);
                // Taken leave runs from the balance's last update up to tomorrow, so today counts
                // as taken. Future leave starts where that range ends and runs two months ahead.
                item.LeaveTaken = appointments.CalculateSpentLeave(userId, type, entity.LastUpdated, DateTime.Today.AddDays(1));
                item.FutureLeave = appointments.CalculateSpentLeave(userId, type, DateTime.Today.AddDays(1), DateTime.Today.AddMonths(2));
                // The first 2.0 of accrued leave is held back from what is available. For example,
                // earned 10 and accrued 5.25 give 13.25, while accrued 1.5 gives 0 extra, so
                // available equals earned.
                var x = item.AccruedBalance >= 2.0 ? item.AccruedBalance - 2.0 : 0;
                item.LeaveAvailable = item.EarnedBalance + x;
                item.AverageHours = GetAverageHours(userId, 4);
                item.Units = entity.Units;
                item.Balance = Mapper.MapLeaveBalance(entity);

                // Rollover is only applicable to annual and long service
                if (type == Enums.Leave.LeaveBalanceType.Annual)
                {
                    // First we need to check if the user has an employment dat

                    if (!user.EmploymentStartDate.HasValue) throw new InvalidOperationException("Employment start date is not set for the user.");

                    // Figure out when the applicable rollover period is

                    var rolloverDay = user.EmploymentStartDate.Value.AddMonths(6);
                    // The annual rollover falls six months after employment start, moved into the
                    // current year. The day is clamped to the month's length, so a 29th of
                    // February becomes the 28th in a non-leap year.
                    var date = new DateTime(DateTime.Today.Year, rolloverDay.Month, Math.Min(rolloverDay.Day, DateTime.DaysInMonth(DateTime.Today.Year, rolloverDay.Month)));

                    // If the date is in the past or within 2 weeks from now then it cannot be used and we make it effective from next year.

                    if (date < DateTime.Today.AddDays(14))
                    {
                        // The clamp is repeated because the day valid this year may not exist next
                        // year.
                        date = new DateTime(date.Year + 1, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(date.Year + 1, date.Month)));
                    }

                    // Finally we set the rollover date

                    item.RolloverDate = date;
                }
                else if (type == Enums.Leave.LeaveBalanceType.LongService)
                {
                    // First we need to check if the user has an employment day

                    if (!user.EmploymentStartDate.HasValue) throw new InvalidOperationException("Employment start date is not set for the user.");

                    // Then we use that day to calculate a rollover date

                    var startDate = user.EmploymentStartDate.Value;
                    // Long service uses the employment anniversary itself, clamped to the month's
                    // length in the current year.
                    var date = new DateTime(DateTime.Today.Year, startDate.Month, Math.Min(startDate.Day, DateTime.DaysInMonth(DateTime.Today.Year, startDate.Month)));

                    // If the date is in the past or within 2 weeks from now then it cannot be used and we make it effective from next year.

                    if (date < DateTime.Today.AddDays(14))
                    {
                        // The stored rollover date is one further year after the checked date. It
                        // therefore lands next year when the anniversary is more than 14 days
                        // away, and two years out otherwise.
                        date = new DateTime(date.Year + 1, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(date.Year + 1, date.Month)));
                    }

                    // Finally we set the rollover date

                    item.RolloverDate = new DateTime(date.Year + 1, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(date.Year + 1, date.Month)));
                }
            }

            return item;
        }

        /// <summary>
        /// Salaried users get their available hours, or 40 when that is zero. Everyone else gets
        /// the hours of qualifying appointments over the given number of full weeks, divided by
        /// that number. A weeks value of zero divides a double by zero, giving NaN or infinity
        /// rather than an exception.
        /// </summary>
        public double GetAverageHours(int userId, int weeks)
        {
            var appointments = new AppointmentService();
            var average = 0.0;

            using (var db = DbContextFactory.Create())
            {
                var user = db.Users.Include(p => p.HumanResources).SingleOrDefault(p => p.Id == userId);

                if (user.HumanResources.IsSalary)
                {
                    return Math.Round(user.HumanResources.AvailableHours == 0.0 ? 40.0 : user.HumanResources.AvailableHours, 2);
                }

                // Here we make sure to continue with the monday just before today by using the date range utility.

                var start = DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Monday).AddDays(-weeks * 7);
                // Ending at this week's Monday leaves the current partial week out. With weeks =
                // 4, the range covers the four whole weeks before it.
                var end = DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Monday);

                // Recurrence exceptions are skipped. Only types flagged Worked and not flagged
                // IsWork are summed.
                average = appointments.GetAppointmentsByRange(userId, start, end).Where(p => !p.RecurrenceType.Equals(Enums.Appointments.RecurrenceType.IsException) && 
                p.AppointmentType.Type.HasAny(Enums.Appointments.SubAppointmentType.Worked) && !p.AppointmentType.Type.HasAny(Enums.Appointments.SubAppointmentType.IsWork)).Sum(p => p.Duration.TotalHours) / weeks;
            }

            return Math.Round(average, 2);
        }

        /// <summary>
        /// Loads every balance with its user, the user's parent, HR record and role, so Mapper has
        /// them without lazy loading.
        /// </summary>
        public List<LeaveBalance> GetLeaveBalances()
        {
            List<LeaveBalance> balances = null;

            using (var db = DbContextFactory.Create())
            {
                var entities = db.LeaveBalances.Include(p => p.User).Include(p => p.User.Parent).Include(p => p.User.HumanResources).Include(p => p.User.Role);

                if (entities != null)
                {
                    // ToList runs the query first, so Mapper is called in memory rather than being
                    // translated to SQL.
                    balances = entities.ToList().Select(p => Mapper.MapLeaveBalance(p)).ToList();
                }

                return balances;
            }
        }

        /// <summary>
        /// Returns the same shape as GetLeaveBalances, limited to one user. It is empty when the
        /// user has no balances.
        /// </summary>
        public List<LeaveBalance> GetLeaveBalancesByUserId(int userId)
        {
            List<LeaveBalance> balances = null;

            using (var db = DbContextFactory.Create())
            {
                var entities = db.LeaveBalances.Include(p => p.User).Include(p => p.User.Parent).Include(p => p.User.HumanResources).Include(p => p.User.Role).Where(p => p.UserId == userId);

                if (entities != null)
                {
                    balances = entities.ToList().Select(p => Mapper.MapLeaveBalance(p)).ToList();
                }

                return balances;
            }
        }

        /// <summary>
        /// Inserts when the mapped Id is zero. Otherwise it attaches the entity as Modified, which
        /// writes every scalar column from the incoming values. The returned Id is read after
        /// SaveChanges, so an insert returns the newly stored key.
        /// </summary>
        public int UpdateLeaveBalance(LeaveBalance leave)
        {
            var entity = Mapper.MapLeaveBalance(leave);

            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.LeaveBalances.Add(entity);
                }
                else
                {
                    db.Entry(entity).State = EntityState.Modified;
                }

                db.SaveChanges();
            }

            return entity.Id;
        }

        #endregion Leave

        #region Alerts

        /// <summary>
        /// Follows the same insert-or-overwrite rule as UpdateLeaveBalance, for alerts.
        /// </summary>
        public int UpdateAlert(Alert alert)
        {
            var entity = Mapper.MapAlert(alert);

            using (var db = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    db.Alerts.Add(entity);
                }
                else
                {
                    db.Entry(entity).State = EntityState.Modified;
                }

                db.SaveChanges();
            }

            return entity.Id;
        }

        /// <summary>
        /// Only alert.Id is used. The row is loaded, then marked Deleted. An unknown Id passes null
        /// to Entry, which throws before anything is saved.
        /// </summary>
        public bool DeleteAlert(Alert alert)
        {
            using (var db = DbContextFactory.Create())
            {
                var entity = db.Alerts.SingleOrDefault(p => p.Id == alert.Id);

                db.Entry(entity).State = EntityState.Deleted;

                db.SaveChanges();

                return true;
            }
        }

        /// <summary>
        /// Returns an empty list when the user has no alerts.
        /// </summary>
        public List<Alert> GetAlertsByUser(int userId)
        {
            var alerts = new List<Alert>();

            using (var db = DbContextFactory.Create())
            {
                var entities = db.Alerts.Where(p => p.UserId == userId).ToList();

                if (entities != null)
                {
                    alerts = entities.Select(p => Mapper.MapAlert(p)).ToList();
                }
            }

            return alerts;
        }

        #endregion Alerts

        public List<User> GetUsersWithLeaveBalances(bool includeTerminated)
        {
            List<User> users = null;

            using (var db = DbContextFactory.Create())
            {
                // All users are loaded with balances and roles before filtering, so the HasAny
                // checks run in memory. A user is kept when the role has the Staff flag and lacks
                // ExcludeFromLeave.
                var entities = db.Users.Include(p => p.LeaveBalances).Include(p => p.Role).ToList().Where(u => u.Role.RoleType.HasAny(Enums.Administration.RoleType.Staff) && !u.Role.RoleType.HasAny(Enums.Administration.RoleType.ExcludeFromLeave)).ToList();

                // Terminated users are dropped only when includeTerminated is false.
                if (!includeTerminated) entities = entities.Where(u => !u.Terminated).ToList();

                if (entities != null)
                {
                    users = entities.Select(p => Mapper.MapUser(p, null, false, false, false, false, true, false, false)).ToList();
                }

                return users;
            }
        }

        public List<User> GetUsersWithFunding()
        {
            var users = new List<User>();

            using (var db = DbContextFactory.Create())
            {
                // Picks users with at least one service line whose type uses funding, skipping
                // test users. Distinct keeps a user with several such lines only once.
                var entities = db.ServiceLines.Include(p => p.ServiceType).Include(p => p.User).Where(p => p.ServiceType.UseFunding && !p.User.IsTestUser).Select(p => p.User).Distinct().ToList();

                if (entities != null)
                {
                    users = entities.Select(p => Mapper.MapUser(p, null, false, false, false, false)).ToList();
                }
            }

            return users;
        }

        public List<User> GetTrainingOverviewUsers()
        {
            var users = new List<User>();

            using (var dbContext = DbContextFactory.Create())
            {
                // Loads non-test users with their role and staff training records, including other
                // and health training, for mapping.
                var entities = dbContext.Users.Include(p => p.Role).Include(p => p.StaffTraining).Include(p => p.StaffTraining.OtherTraining).Include(p => p.StaffTraining.HealthTraining).Where(p => !p.IsTestUser).ToList();

                if (entities != null)
                {
                    users = entities.Select(p => Mapper.MapUser(p, null, false, false, false, false)).ToList();

                    // The role and termination checks run on the mapped contract users. This keeps
                    // non-terminated staff who are neither managers nor admins.
                    users = users.Where(p => !p.Role.IsManager && p.Role.IsStaff && !p.Role.IsAdmin && !p.Terminated(null)).ToList();
                }
            }

            return users;
        }
    }
}

/*
 * Loads staff users, leave balances and appointments through Entity Framework and turns them into
 * leave adjustments. Each query method opens its own context from Data.DbContextFactory and copies
 * the selected columns into new objects. CalculateLeaveAdjustmentsAsync takes users with balances
 * and appointments that the caller loaded, and fetches public holidays through AsyncLookupService.
 * It sends each balance to an entitlement handler chosen by its EntitlementId, then to
 * HandleSpentLeaveAdjustmentAsync. The handlers change the passed balance's Earned and Accrual as
 * they add adjustments, so each later step for the same balance sees the updated figures.
 * CalculateSpentLeaveAsync works only in memory, on the lists it is given.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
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
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        /// <summary>
        /// Returns staff users that lack the SuperAdministrator flag, each with HR data, role and
        /// all of their leave balances, in one query. The users carry the Id, EmploymentStartDate
        /// and LeaveBalances that CalculateLeaveAdjustmentsAsync reads.
        /// </summary>
        public async Task<List<User>> GetUsersWithLeaveBalancesAsync(bool includeTerminated)
        {
            // ToListAsync completes inside the using block, so every row is read before the
            // context is disposed.
            using (var context = Data.DbContextFactory.Create())
            {
                // Read once, so every row is compared against the same moment.
                var now = DateTime.Now;

                // Query non-super admin staff users, optionally excluding terminated ones
                var userQuery = context.Users
                    .Where(u => u.Role.RoleType.HasFlag(RoleType.Staff) && !u.Role.RoleType.HasFlag(RoleType.SuperAdministrator));

                // A user counts as current when the termination date is missing, equals
                // DateTime.MinValue, or is now or later. A termination date of yesterday drops the
                // user; one of tomorrow keeps them.
                if (!includeTerminated)
                {
                    userQuery = userQuery.Where(u => !u.TerminationDate.HasValue || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= now);
                }

                // Project in-query for safety and explicit control
                var data = await userQuery.Select(u => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    EmploymentStartDate = u.EmploymentStartDate,
                    HumanResources = u.HumanResources == null ? null : new HumanResources
                    {
                        UserId = u.HumanResources.UserId,
                        AvailableHours = u.HumanResources.AvailableHours,
                        FourWeekAverage = u.HumanResources.FourWeekAverage,
                        IsSalary = u.HumanResources.IsSalary,
                        CasualHire = u.HumanResources.CasualHire
                    },
                    Role = u.Role == null ? null : new Role
                    {
                        Id = u.Role.Id,
                        Value = u.Role.Value,
                        RoleType = u.Role.RoleType
                    },
                    LeaveBalances = u.LeaveBalances.Select(lb => new LeaveBalance
                    {
                        Id = lb.Id,
                        UserId = lb.UserId,
                        EntitlementId = lb.EntitlementId,
                        Units = lb.Units,
                        Accrual = lb.Accrual,
                        Earned = lb.Earned,
                        ClosingBalance = lb.ClosingBalance,
                        LastUpdated = lb.LastUpdated
                    }).ToList()
                }).ToListAsync();

                return data;
            }
        }

        /// <summary>
        /// Returns every leave balance, with no filter on role or termination. Unlike
        /// GetUsersWithLeaveBalancesAsync, it also copies EmployeeId and, on the user, UserId and
        /// TerminationDate.
        /// </summary>
        public async Task<List<LeaveBalance>> GetLeaveBalancesAsync()
        {
            using (var context = Data.DbContextFactory.Create())
            {
                return await context.LeaveBalances
                    .Select(lb => new LeaveBalance
                    {
                        Id = lb.Id,
                        UserId = lb.UserId,
                        EmployeeId = lb.EmployeeId,
                        EntitlementId = lb.EntitlementId,
                        Units = lb.Units,
                        Accrual = lb.Accrual,
                        Earned = lb.Earned,
                        ClosingBalance = lb.ClosingBalance,
                        LastUpdated = lb.LastUpdated,
                        User = lb.User == null ? null : new User
                        {
                            Id = lb.User.Id,
                            FirstName = lb.User.FirstName,
                            LastName = lb.User.LastName,
                            UserId = lb.User.UserId,
                            EmploymentStartDate = lb.User.EmploymentStartDate,
                            TerminationDate = lb.User.TerminationDate,
                            Role = lb.User.Role == null ? null : new Role
                            {
                                Id = lb.User.Role.Id,
                                Value = lb.User.Role.Value,
                                RoleType = lb.User.Role.RoleType
                            },
                            HumanResources = lb.User.HumanResources == null ? null : new HumanResources
                            {
                                UserId = lb.User.HumanResources.UserId,
                                AvailableHours = lb.User.HumanResources.AvailableHours,
                                FourWeekAverage = lb.User.HumanResources.FourWeekAverage,
                                IsSalary = lb.User.HumanResources.IsSalary,
                                CasualHire = lb.User.HumanResources.CasualHire
                            }
                        }
                    })
                    .ToListAsync();
            }
        }

        /// <summary>
        /// Measures one user's leave between start and end as a sum of fractions of each period's
        /// available hours, using only the appointments and HR record passed in. A balance type
        /// other than Sick, Annual or Alternate matches no branch and returns 0.
        /// </summary>
        public async Task<double> CalculateSpentLeaveAsync(int userId, Shared.Enums.Leave.LeaveBalanceType balanceType, DateTime start, DateTime end, List<Appointment> appointments, HumanResources hrData)
        {
            // Only this user's appointments that lie wholly inside start..end count. One crossing
            // either edge is dropped.
            var userAppointments = appointments.Where(a => a.StaffId == userId && a.Start >= start && a.End <= end).ToList();
            double spent = 0;

            if (balanceType == Shared.Enums.Leave.LeaveBalanceType.Sick)
            {
                foreach (var day in DateRangeUtilties.GetDaysFromDateRange(start.Date, end.Date))
                {
                    var dayStart = day.Item1.Date;
                    // dayEnd is 23:59:59 of the day, so the p.End <= dayEnd test leaves out an
                    // appointment ending exactly at the next midnight.
                    var dayEnd = day.Item2.Date.AddDays(1).AddSeconds(-1);

                    // Working-hour appointments whose RecurrenceType is Occurance do not count
                    // towards the day's available hours.
                    var workedHours = userAppointments.Where(p =>
                        p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.WorkingHours) &&
                        p.Start >= dayStart && p.End <= dayEnd &&
                        p.RecurrenceType != Shared.Enums.Appointments.RecurrenceType.Occurance).ToList();

                    var leaveHours = userAppointments.Where(p =>
                        p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.SickLeave) &&
                        p.Start >= dayStart && p.End <= dayEnd &&
                        !p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.Cancelled)).ToList();

                    // Salaried staff get a fixed daily figure of a fifth of FourWeekAverage, so 40
                    // gives 8 hours. Everyone else uses the hours of that day's working
                    // appointments. Four sick hours against 8 available add 0.5 to spent.
                    double available = hrData.IsSalary ? hrData.FourWeekAverage * 0.2 : workedHours.Sum(p => p.Duration.TotalHours);
                    double taken = leaveHours.Sum(p => p.Duration.TotalHours);

                    // A day with no leave or no available hours adds nothing, which also keeps the
                    // division from running with a zero divisor.
                    if (taken > 0 && available > 0)
                        spent += taken / available;
                }
            }
            else if (balanceType == Shared.Enums.Leave.LeaveBalanceType.Annual)
            {
                foreach (var week in DateRangeUtilties.GetWeekRanges(start, end))
                {
                    var weekStart = week.Item1;
                    var weekEnd = week.Item2;

                    // Salaried staff use AvailableHours, or 40 when it is 0. Others sum the week's
                    // working-hour appointments. Sixteen hours of annual leave against 40 adds
                    // 0.4.
                    var totalHours = hrData.IsSalary
                        ? hrData.AvailableHours == 0 ? 40 : hrData.AvailableHours
                        : userAppointments.Where(p =>
                            p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.WorkingHours) &&
                            p.Start >= weekStart && p.End <= weekEnd).Sum(p => p.Duration.TotalHours);

                    var leaveHours = userAppointments.Where(p =>
                        p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.AnnualLeave) &&
                        p.Start >= weekStart && p.End <= weekEnd).Sum(p => p.Duration.TotalHours);

                    if (totalHours > 0)
                        spent += leaveHours / totalHours;
                }
            }
            else if (balanceType == Shared.Enums.Leave.LeaveBalanceType.Alternate)
            {
                // Counts days, not hours. Any day holding an alternate-leave appointment adds
                // exactly 1, however long the appointment is.
                foreach (var day in DateRangeUtilties.GetDaysFromDateRange(start, end))
                {
                    var hours = userAppointments
                        .Where(p =>
                            p.AppointmentType.Type.HasAny(Shared.Enums.Appointments.SubAppointmentType.AlternateLeave) &&
                            p.Start >= day.Item1 && p.End <= day.Item2)
                        .Sum(p => p.Duration.TotalHours);

                    if (hours > 0) spent += 1;
                }
            }

            // Rounded to two places, so a total of 1.3333 is returned as 1.33.
            return Math.Round(spent,2);
        }

        /// <summary>
        /// Loads the listed staff's appointments lying wholly within start..end. It leaves out
        /// cancelled ones and those whose RecurrenceType is Occurance or Excluded. A null StaffId
        /// is compared as -1, so those rows return only if staffIds contains -1. Only the fields
        /// that the leave calculations read are copied.
        /// </summary>
        public async Task<List<Appointment>> GetAppointmentsForLeaveAsync(List<int> staffIds, DateTime start, DateTime end)
        {
            using (var context = Data.DbContextFactory.Create())
            {
                // AsNoTracking makes this a read-only load; the context does not track the rows it
                // reads.
                var data = await context.Appointments.AsNoTracking()
                    .Where(p => staffIds.Contains(p.StaffId ?? -1) && p.Start >= start && p.End <= end
                    && p.Status != Shared.Enums.Appointments.AppointmentStatus.Cancelled
                    && p.RecurrenceType != Shared.Enums.Appointments.RecurrenceType.Occurance
                    && p.RecurrenceType != Shared.Enums.Appointments.RecurrenceType.Excluded
                    ).Select(p => new Appointment
                    {
                        Id = p.Id,
                        Start = p.Start,
                        End = p.End,
                        Status = p.Status,
                        RecurrenceType = p.RecurrenceType,
                        AppointmentType = new AppointmentType
                        {
                            Type = p.AppointmentType.Type
                        },
                        StaffId = p.StaffId
                    }).ToListAsync();
                return data;
            }
        }

        /// <summary>
        /// Builds adjustments for every balance of every user, up to end. The passed balance
        /// objects are changed in place as handlers raise Earned and Accrual. The result is the
        /// adjustments of all users in user order, and within each user in balance order.
        /// </summary>
        public async Task<List<LeaveAdjustment>> CalculateLeaveAdjustmentsAsync(List<User> users, List<Appointment> appointments, DateTime start, DateTime end)
        {
            var results = new List<LeaveAdjustment>();

            // Efficiently group appointments by user
            var appointmentsByUser = appointments.GroupBy(a => a.StaffId).ToDictionary(g => g.Key, g => g.ToList());

            // Public holidays
            var service = new AsyncLookupService();
            // Holidays are fetched once for the whole start..end range and shared by every user.
            // HandleAlternativeEntitlementsAsync counts from this list.
            var publicHolidays = await service.GetPublicHolidayDatesAsync(start, end);

            foreach (var user in users)
            {
                var balances = user.LeaveBalances;

                // A user with no appointments gets an empty list, so the handlers still run and
                // date-based entitlements can still be granted.
                var fullUserAppointments = appointmentsByUser.TryGetValue(user.Id, out var apps) ? apps : new List<Appointment>();

                foreach (var balance in balances)
                {
                    // A balance already brought up to end or beyond is skipped and yields no
                    // adjustment.
                    if (balance.LastUpdated >= end) continue;

                    // Annual accrual runs from the last update, so a gap since the last update is
                    // still accrued and a span already processed is not accrued again. Sick and alternate
                    // leave run from whichever is later, so days already counted before the last
                    // update are not counted again.
                    DateTime effectiveStart = balance.EntitlementId switch
                    {
                        Shared.Enums.Leave.LeaveBalanceType.Annual => balance.LastUpdated,
                        Shared.Enums.Leave.LeaveBalanceType.Sick or Shared.Enums.Leave.LeaveBalanceType.Alternate => balance.LastUpdated > start ? balance.LastUpdated : start,
                        _ => start
                    };

                    var leaveType = balance.EntitlementId;
                    // Appointments are cut to effectiveStart..end. Suppose LastUpdated is two
                    // months after start: a sick balance then sees appointments only from
                    // LastUpdated onward. Suppose instead LastUpdated is a month before start:
                    // annual uses LastUpdated, while sick uses start.
                    var userAppointments = fullUserAppointments
                        .Where(a => a.Start >= effectiveStart && a.End <= end)
                        .ToList();

                    var adjustments = new List<LeaveAdjustment>();

                    // Sick and annual entitlements depend only on dates and the employment start,
                    // not on appointments. Any other EntitlementId matches no case and goes only
                    // through the spent-leave step.
                    switch (leaveType)
                    {
                        case Shared.Enums.Leave.LeaveBalanceType.Sick:
                            adjustments.AddRange(await HandleSickEntitlementsAsync(user, balance, publicHolidays, effectiveStart, end));
                            break;
                        case Shared.Enums.Leave.LeaveBalanceType.Annual:
                            adjustments.AddRange(await HandleAnnualEntitlementsAsync(user, balance, effectiveStart, end));
                            break;
                        case Shared.Enums.Leave.LeaveBalanceType.Alternate:
                            adjustments.AddRange(await HandleAlternativeEntitlementsAsync(user, balance, userAppointments, publicHolidays, effectiveStart, end));
                            break;
                    }

                    // Runs after the entitlement handler, so it receives Earned and Accrual as
                    // already raised in this pass.
                    adjustments.AddRange(await HandleSpentLeaveAdjustmentAsync(user, balance, userAppointments, effectiveStart, end));

                    // LastUpdated moves to end only when nothing was produced. When adjustments
                    // exist it is left unchanged, and the entitlement adjustments record UpdatedTo
                    // = end instead.
                    if (!adjustments.Any())
                        balance.LastUpdated = end;

                    results.AddRange(adjustments);
                }
            }

            return results;
        }

        /// <summary>
        /// Grants sick leave on each anniversary from GetSickEntitlementAnniversaries within
        /// start..end. A user without an EmploymentStartDate gets nothing. Each grant is 10, capped
        /// so Earned does not pass 20: Earned 15 gives 5, and Earned 20 or more gives none. Earned
        /// is raised after each grant, so a second anniversary in the same range sees the new
        /// total.
        /// </summary>
        private async Task<List<LeaveAdjustment>> HandleSickEntitlementsAsync(User user, LeaveBalance balance, List<PublicHolidayDate> publicHolidays, DateTime start, DateTime end)
        {
            var adjustments = new List<LeaveAdjustment>();
            if (user.EmploymentStartDate is not DateTime startDate) return adjustments;

            var anniversaries = GetSickEntitlementAnniversaries(startDate, start, end);
            foreach (var anniversary in anniversaries)
            {
                double entitlement = Math.Min(10, 20 - balance.Earned);
                entitlement = Math.Round(entitlement, 3);
                if (entitlement <= 0) continue;

                adjustments.Add(new LeaveAdjustment
                {
                    FullName = user.FullName,
                    UserId = user.Id,
                    LeaveBalanceId = balance.Id,
                    EntitlementId = balance.EntitlementId,
                    DateAdjusted = DateTime.Now,
                    UpdatedTo = end,
                    LastUpdated = start,
                    EarnedAdjustment = entitlement,
                    EarnedOpeningBalance = Math.Round(balance.Earned, 3),
                    EarnedClosingBalance = Math.Round(balance.Earned + entitlement, 3),
                    AccruedOpeningBalance = Math.Round(balance.Accrual, 3),
                    AccruedClosingBalance = Math.Round(balance.Accrual, 3),
                    Description = $"Sick Leave Entitlement ({anniversary:yyyy-MM-dd})",
                    Entitlement = true,
                    ManualAdjustment = false
                });

                balance.Earned += entitlement;
            }

            return adjustments;
        }

        /// <summary>
        /// Dates begin at employment start plus six months and step one year at a time. Each is
        /// kept when it falls within rangeStart..rangeEnd inclusive. An employment start 30 months
        /// before rangeEnd gives dates at 6, 18 and 30 months, each kept only if on or after
        /// rangeStart.
        /// </summary>
        private List<DateTime> GetSickEntitlementAnniversaries(DateTime startDate, DateTime rangeStart, DateTime rangeEnd)
        {
            var results = new List<DateTime>();

            var current = SafeAddMonths(startDate, 6);
            while (current <= rangeEnd)
            {
                if (current >= rangeStart)
                    results.Add(current);
                current = current.AddYears(1);
            }

            return results;
        }

        /// <summary>
        /// Works in two steps. First it accrues by elapsed weeks. Then, at each anniversary in
        /// start..end at least 365 days after employment start, it moves accrued units into Earned.
        /// Accrual happens even when EmploymentStartDate is null; only the rollover needs that
        /// date.
        /// </summary>
        private async Task<List<LeaveAdjustment>> HandleAnnualEntitlementsAsync(User user, LeaveBalance balance, DateTime start, DateTime end)
        {
            var adjustments = new List<LeaveAdjustment>();
            var startDate = user.EmploymentStartDate;

            // Weekly accrual: 0.07692307692307693 units per week (full rate)
            // Calculate weeks precisely based on the actual days in the period
            // For a one year period (52 weeks), this will be exactly 4 days
            double weeks = (end - start).TotalDays / 7.0;
            // Weeks are fractional: 10.5 days is 1.5 weeks and accrues 0.115 after rounding. A
            // 364-day span is 52 weeks and gives 4.
            double accrual = Math.Round(0.07692307692307693 * weeks, 3);
            // When end is not after start, the accrual is zero or negative and nothing is added.
            if (accrual > 0)
            {
                adjustments.Add(new LeaveAdjustment
                {
                    FullName = user.FullName,
                    UserId = user.Id,
                    LeaveBalanceId = balance.Id,
                    EntitlementId = balance.EntitlementId,
                    DateAdjusted = DateTime.Now,
                    UpdatedTo = end,
                    LastUpdated = start,
                    AccruedOpeningBalance = Math.Round(balance.Accrual, 3),
                    EarnedOpeningBalance = Math.Round(balance.Earned, 3),
                    AccruedAdjustment = accrual,
                    EarnedAdjustment = 0,
                    EarnedClosingBalance = Math.Round(balance.Earned, 3),
                    AccruedClosingBalance = Math.Round(balance.Accrual + accrual, 3),
                    Description = $"Accrual for {(end-start).TotalDays / 7.0:0.###} weeks",
                    Entitlement = true,
                    ManualAdjustment = false
                });

                // Accrual is raised before the rollover loop, so a rollover can move units accrued
                // in this same call.
                balance.Accrual += accrual;
            }

            // Rollover detection (anniversary logic)
            if (startDate.HasValue)
            {
                var anniversaries = GetAnnualEntitlementAnniversaries(startDate.Value, start, end);
                foreach (var anniversary in anniversaries)
                {
                    // The anniversary in the employment start year is 0 days from the start and is
                    // skipped, so the first one counted is a year later.
                    var empDays = (anniversary - startDate.Value).TotalDays;
                    if (empDays < 365) continue;

                    // At most 4 units move per anniversary. Accrual 5.2 moves 4 and leaves 1.2;
                    // Accrual 2.5 moves all 2.5.
                    double entitlement = Math.Min(balance.Accrual, 4);
                    entitlement = Math.Round(entitlement, 3);
                    if (entitlement <= 0) continue;

                    adjustments.Add(new LeaveAdjustment
                    {
                        FullName = user.FullName,
                        UserId = user.Id,
                        LeaveBalanceId = balance.Id,
                        EntitlementId = balance.EntitlementId,
                        DateAdjusted = DateTime.Now,
                        UpdatedTo = end,
                        LastUpdated = start,
                        AccruedOpeningBalance = Math.Round(balance.Accrual, 3),
                        EarnedOpeningBalance = Math.Round(balance.Earned, 3),
                        EarnedAdjustment = entitlement,
                        AccruedAdjustment = -entitlement,
                        EarnedClosingBalance = Math.Round(balance.Earned + entitlement, 3),
                        AccruedClosingBalance = Math.Round(balance.Accrual - entitlement, 3),
                        Description = $"Annual Leave Rollover ({anniversary:yyyy-MM-dd})",
                        Entitlement = true,
                        ManualAdjustment = false
                    });

                    // Both fields change, so a later anniversary in the same range starts from the
                    // reduced Accrual.
                    balance.Accrual -= entitlement;
                    balance.Earned += entitlement;
                }
            }

            return adjustments;
        }

        /// <summary>
        /// The first candidate is GetAdjustedAnniversaryDate for rangeStart's year, or for the next
        /// year when that date falls before rangeStart. Candidates then step yearly with AddYears,
        /// up to rangeEnd inclusive.
        /// </summary>
        private List<DateTime> GetAnnualEntitlementAnniversaries(DateTime startDate, DateTime rangeStart, DateTime rangeEnd)
        {
            var results = new List<DateTime>();

            var current = GetAdjustedAnniversaryDate(startDate, rangeStart.Year);
            if (current < rangeStart)
                current = GetAdjustedAnniversaryDate(startDate, rangeStart.Year + 1);

            while (current <= rangeEnd)
            {
                results.Add(current);
                current = current.AddYears(1);
            }

            return results;
        }

        /// <summary>
        /// Reports whether start..end holds a rollover anniversary. For annual leave it applies the
        /// same 365-day rule as HandleAnnualEntitlementsAsync; for sick leave any anniversary
        /// counts. It returns false when there is no employment start, when end is less than 365
        /// days after that start, or for any other leave type.
        /// </summary>
        private bool IsRolloverPeriod(User user, DateTime start, DateTime end, Shared.Enums.Leave.LeaveBalanceType leaveType)
        {
            if (user.EmploymentStartDate is not DateTime startDate) return false;
            if ((end - startDate).TotalDays < 365) return false;

            switch (leaveType)
            {
                case Shared.Enums.Leave.LeaveBalanceType.Annual:
                    return GetAnnualEntitlementAnniversaries(startDate, start, end).Any(anniversary =>
                        (anniversary - startDate).TotalDays >= 365);

                case Shared.Enums.Leave.LeaveBalanceType.Sick:
                    return GetSickEntitlementAnniversaries(startDate, start, end).Any();
            }

            return false;
        }

        /// <summary>
        /// Earns one unit for each public holiday on which the user has a completed appointment
        /// flagged WorkedPublicHoliday, lying wholly inside that day. Several such appointments on
        /// one holiday still give 1. userAppointments is already cut to effectiveStart..end, so
        /// holidays before effectiveStart find no appointments.
        /// </summary>
        private async Task<List<LeaveAdjustment>> HandleAlternativeEntitlementsAsync(User user, LeaveBalance balance, List<Appointment> userAppointments, List<PublicHolidayDate> publicHolidays, DateTime start, DateTime end)
        {
            var adjustments = new List<LeaveAdjustment>();
            double count = 0;

            foreach (var ph in publicHolidays)
            {
                var phStart = ph.Date;
                // phEnd is the last second of the holiday, so an appointment ending at the
                // following midnight does not count.
                var phEnd = phStart.AddDays(1).AddSeconds(-1);

                if (userAppointments.Any(a => a.Start >= phStart && a.End <= phEnd &&
                                              a.AppointmentType.Type.HasFlag(Shared.Enums.Appointments.SubAppointmentType.WorkedPublicHoliday) &&
                                              a.Status == Shared.Enums.Appointments.AppointmentStatus.Completed))
                {
                    count++;
                }
            }
            count = Math.Round(count, 3);

            if (count > 0)
            {
                adjustments.Add(new LeaveAdjustment
                {
                    FullName = user.FullName,
                    UserId = user.Id,
                    LeaveBalanceId = balance.Id,
                    EntitlementId = balance.EntitlementId,
                    DateAdjusted = DateTime.Now,
                    UpdatedTo = end,
                    LastUpdated = start,
                    EarnedAdjustment = count,
                    EarnedOpeningBalance = Math.Round(balance.Earned, 3),
                    EarnedClosingBalance = Math.Round(balance.Earned + count, 3),
                    AccruedOpeningBalance = Math.Round(balance.Accrual, 3),
                    AccruedClosingBalance = Math.Round(balance.Accrual, 3),
                    Description = "Alternate Leave Earned (Worked Public Holidays)",
                    Entitlement = true,
                    ManualAdjustment = false
                });

                // Earned is raised on the passed balance, so the spent-leave step that follows
                // sees the new total.
                balance.Earned += count;
            }

            return adjustments;
        }

    }
}

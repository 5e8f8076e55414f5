/*
 * Works out how much leave a user has spent over a date range, and fetches appointment lists for
 * public-holiday, missing-service-line, roster and completed-hours checks. CalculateSpentLeave
 * splits the range into sub-ranges with DateRangeUtilties and sums non-cancelled appointment hours
 * per sub-range through GetAppointmentsByTypeAndRange, combining them with the user's
 * HumanResources figures in a way that depends on the balance type. The other methods each open
 * their own context from DbContextFactory, filter AppointmentEntity rows with LINQ, and map the
 * results with MapAppointment(true) before the context is disposed.
 */
using Raldalio.Entity;
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Entity.Entity;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Linq;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : IAppointmentContract
    {
        /// <summary>
        /// Returns a different unit for each balance type, each rounded to two decimals: Sick gives
        /// a sum of hour ratios per range, FourWeek gives the fraction of available hours spent
        /// summed over the week ranges, and Sleepover gives a count of days. Any other balance type
        /// falls through to double.MinValue.
        /// </summary>
        public double CalculateSpentLeave(int userId, LeaveBalanceType balanceType, DateTime start, DateTime end)
        {
            UserService service = new UserService();

            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                // The user is read untracked with HumanResources included, because the Sick and
                // FourWeek branches read IsSalary, FourWeekAverage and AvailableHours from it.
                UserEntity user = _context.Users.Include(p => p.HumanResources).AsNoTracking().SingleOrDefault(p => p.Id == userId);

                if (balanceType == LeaveBalanceType.Sick)
                {
                    // Only the Sick branch trims start and end to their dates before splitting, so
                    // it covers whole days.
                    List<Tuple<DateTime, DateTime>> weeks = DateRangeUtilties.GetDaysFromDateRange(start.Date, end.Date);
                    double weeksApplicable = 0;

                    foreach (Tuple<DateTime, DateTime> week in weeks)
                    {
                        List<Appointment> sick = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, week.Item1, week.Item2).Where(p => p.RecurrenceType != RecurrenceType.Roster).ToList();
                        List<Appointment> salary = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.SalaryMovement, week.Item1, week.Item2).Where(p => !p.AppointmentType.Type.HasAny(SubAppointmentType.ApplyToEeoReports)).ToList();

                        // For salaried users the divisor is a fifth of FourWeekAverage. For other
                        // users it is the total hours of non-cancelled, non-roster sick
                        // appointments in the same range.
                        double fourWeekAverge = user.HumanResources.IsSalary ?
                                                user.HumanResources.FourWeekAverage * 0.2 :
                                                GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, week.Item1, week.Item2).Where(p => p.RecurrenceType != RecurrenceType.Roster && p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // The hours of salary-movement appointments not flagged for EEO reports.
                        double spentHours = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.SalaryMovement, week.Item1, week.Item2).Where(p => !p.AppointmentType.Type.HasAny(SubAppointmentType.ApplyToEeoReports) && p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // A range with no salary-movement hours adds nothing, so it never divides
                        // by a zero divisor. A range whose divisor is zero also adds nothing.
                        if (spentHours > 0 && fourWeekAverge > 0)
                        {
                            // Example: a salaried user with FourWeekAverage 38 has a divisor of
                            // 7.6, so 15.2 spent hours in one range add 2.0.
                            weeksApplicable = weeksApplicable + (spentHours / fourWeekAverge);
                        }
                    }

                    return Math.Round(weeksApplicable, 2);
                }
                else if (balanceType == LeaveBalanceType.FourWeek)
                {
                    // FourWeek uses week ranges from the untrimmed start and end, where the other
                    // branches use GetDaysFromDateRange.
                    List<Tuple<DateTime, DateTime>> ranges = DateRangeUtilties.GetWeekRanges(start, end);
                    double hours = 0;

                    foreach (Tuple<DateTime, DateTime> range in ranges)
                    {
                        // Salaried users use AvailableHours, with 40 when that is zero. Other
                        // users use the hours of every sick appointment in the week, whatever its
                        // status or recurrence.
                        double availableHours = user.HumanResources.IsSalary ?
                                   user.HumanResources.AvailableHours == 0 ? 40 : user.HumanResources.AvailableHours :
                                   GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, range.Item1, range.Item2).Sum(p => p.Duration.TotalHours);

                        List<Appointment> notAvailable = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.NotAvailable, range.Item1, range.Item2);

                        double spentHours = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.NotAvailable, range.Item1, range.Item2).Where(p => p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // FourWeekAverage acts as a floor on the divisor. With AvailableHours 0
                        // and FourWeekAverage 38 the divisor stays 40, but with FourWeekAverage 45
                        // it becomes 45.
                        if (availableHours < user.HumanResources.FourWeekAverage)
                            availableHours = user.HumanResources.FourWeekAverage;

                        // Example: 8 spent not-available hours over a divisor of 40 add 0.2 for
                        // that week.
                        hours += (spentHours / availableHours);
                    }

                    return Math.Round(hours, 2);
                }
                else if(balanceType == LeaveBalanceType.Sleepover)
                {
                    List<Tuple<DateTime, DateTime>> weeks = DateRangeUtilties.GetDaysFromDateRange(start, end);

                    double sleepovers = 0;
                    foreach(Tuple<DateTime, DateTime> day in weeks)
                    {
                        double spentHours = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sleepover, day.Item1, day.Item2).Where(p => p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);
                        // A day counts once if it has any non-cancelled sleepover time, however
                        // many hours. With three days and sleepovers on two of them, the result is
                        // 2.
                        if(spentHours > 0)
                        {
                            sleepovers++;
                        }
                    }

                    // The count is already whole, so rounding leaves it unchanged.
                    return Math.Round(sleepovers, 2);

                }
            }

            // Reached only when balanceType matches none of the three branches, because each
            // branch returns from inside the using block.
            return double.MinValue;
        }

        /// <summary>
        /// Returns true when the user has at least one completed appointment overlapping the
        /// calendar day of start whose type carries the flags tested below.
        /// </summary>
        public bool WorkedOnPublicHoliday(int userId, DateTime start)
        {
            LookupService lookupService = new LookupService();

            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                DateTime day1 = start.Date;
                // day2 is one second before the next midnight, so together with day1 the pair
                // spans the day containing start.
                DateTime day2 = day1.AddDays(1).AddSeconds(-1);

                // The overlap test keeps appointments that begin before day2 and end after day1,
                // so appointments that only partly fall on the day still count. HasFlag with the
                // combined value requires both Work and PublicHoliday to be set.
                IQueryable<AppointmentEntity> result = _context
                    .Appointments
                    .Include(p => p.AppointmentType)
                    .Where(p =>
                        p.Start < day2 &&
                        p.End > day1 &&
                        p.StaffId == userId &&
                        p.AppointmentType.Type.HasFlag(SubAppointmentType.Work | SubAppointmentType.PublicHoliday) &&
                        (int)p.Status == (int)AppointmentStatus.Complete);

                if (result.Count() > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Finds client appointments with no service line, and loads each client's service lines
        /// and their documents so the mapped appointments carry them.
        /// </summary>
        public List<Appointment> GetAppointmentsWithMissingServiceLine()
        {
            List<Appointment> result = new List<Appointment>();
            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                IQueryable<AppointmentEntity> entities = _context
                    .Appointments
                    .Include(p => p.Client)
                    .Include(p => p.Client.ServiceLines)
                    .Include(p => p.Client.ServiceLines.Select(s => s.ServiceDocuments))
                    .Include(p => p.AppointmentType)
                    .Where(p => p.ServiceLineId == null && p.ClientId != null);

                if(entities != null)
                {
                    // The query runs and is mapped inside the using block, because the context is
                    // disposed when the block ends.
                    result = entities.AsEnumerable().Select(p => p.MapAppointment(true)).ToList();
                }

            }

            return result;
        }

        /// <summary>
        /// The date parameter does not narrow the window. The window starts at the current period
        /// of the date ten months before now and has no upper bound.
        /// </summary>
        public List<Appointment> GetRosterAppointments(int userId, DateTime date)
        {
            ILookupContract lookupService = new LookupService();

            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                TimePeriod period = lookupService.GetCurrentPeriod(DateTime.Now.AddMonths(-10));
                DateTime start = period.Start;
                // With end at DateTime.MaxValue, the overlap test reduces to the appointment
                // ending after the period start.
                DateTime end = DateTime.MaxValue;

                // Matches appointments where the user is either staff or client. Pattern
                // recurrences match whatever their dates. Cancelled appointments are excluded only
                // when they do not recur, so cancelled recurring ones are still returned.
                IQueryable < AppointmentEntity >result = _context
                    .Appointments
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceDocuments)
                    .Include(p => p.Client)
                    .Include(p => p.Staff)
                    .Include(p => p.Client.Parent)
                    .Include(p => p.Staff.Parent)
                    .Include(p => p.Staff.Role)
                    .Include(p => p.Client.Role)
                    .Include(p => p.AppointmentType.AppointmentColor)
                    .Include(p => p.AppointmentType)
                    .Where(p => (p.StaffId == userId || p.ClientId == userId) &&
                           ((p.Start < end && p.End > start) || p.RecurrenceType == RecurrenceType.Pattern) &&
                           !(p.RecurrenceType == RecurrenceType.None && p.Status == AppointmentStatus.Cancelled));

                // Mapping happens in memory through AsEnumerable, while the context is still open
                // so the included navigation properties can be used.
                return result?.AsEnumerable().Select(p => p.MapAppointment(true)).ToList() ?? new List<Appointment>();
            }
        }

        /// <summary>
        /// Selects appointments from every user that start within the lookup period containing
        /// date, plus every Pattern recurrence.
        /// </summary>
        public List<Appointment> GetCompletedHoursAppointments(DateTime date)
        {
            ILookupContract lookupService = new LookupService();

            List<Appointment> result = new List<Appointment>();

            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                TimePeriod period = lookupService.GetCurrentPeriod(date);

                // Because && binds tighter than ||, the filter reads (start within [period.Start,
                // period.End)) or Pattern. One-off cancelled appointments are dropped from both
                // groups, and ToList runs the query before the context closes.
                List<AppointmentEntity> entities = _context
                    .Appointments
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType.PayrollCode)
                    .Include(p => p.Staff.Role)
                    .Include(p => p.Client.Role)
                    .Include(p => p.AppointmentType)
                    .Where(p => (p.Start >= period.Start && p.Start < period.End || p.RecurrenceType == RecurrenceType.Pattern) &&
                         !(p.RecurrenceType == RecurrenceType.None && p.Status == AppointmentStatus.Cancelled)).ToList();

                if (entities != null)
                {
                    result = entities.Select(p => p.MapAppointment(true)).ToList();
                }
            }

            return result;
        }
    }
}

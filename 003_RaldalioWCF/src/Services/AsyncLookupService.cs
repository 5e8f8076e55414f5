/*
 * Serves lookup data over WCF: date ranges, time periods, roles filtered by flag and public
 * holidays, read through contexts from DbContextFactory, plus the calendar arithmetic that turns
 * stored holiday rules into concrete dates. Each database read opens and disposes its own context,
 * and the class is created per call, so no state is kept between requests.
 * GetPublicHolidayDatesAsync loads the holiday rows once through GetPublicHolidaysAsync. For every
 * year in the requested span it then either places a row's stored date or asks GetDateByType to
 * compute it, and filters the results through inRange. GetDateByType dispatches to the weekday,
 * nearest-Monday and Easter helpers and applies the weekend Monday moves.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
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
	/// PerCall gives every request a fresh instance, so fields would not survive between calls.
	/// IncludeExceptionDetailInFaults sends exception details to clients inside faults.
	/// </summary>
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	[ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
	public class AsyncLookupService : IAsyncLookupContract
	{
        public async Task<DateRange> GetRolloverDatesAsync()
        {
            using (var context = DbContextFactory.Create())
            {
                // Reads the DateRanges row with Id 1. SingleOrDefaultAsync yields null when no row
                // matches, and that result is passed to Mapper.MapDateRange as is.
                return Mapper.MapDateRange(await context.DateRanges.SingleOrDefaultAsync(p => p.Id == 1));
            }
        }

        public async Task<DateRange> GetDateRangeAsync(DateRangeType dateRangeType)
        {
            using (var context = DbContextFactory.Create())
            {
                // Both sides are cast to int before comparing. A type that matches several rows
                // makes SingleOrDefaultAsync throw, and a type that matches none gives null.
                return Mapper.MapDateRange(await context.DateRanges.SingleOrDefaultAsync(p => (int)p.Type == (int)dateRangeType));
            }
        }

        public async Task<List<TimePeriod>> GetTimePeriodsAsync()
        {
            using (var context = DbContextFactory.Create())
            {
                // The rows are materialised first, so Mapper.MapTimePeriod runs in memory rather
                // than inside the query.
                return (await context.TimePeriods.ToListAsync()).Select(p =>
                {
                    return Mapper.MapTimePeriod(p);
                }).ToList();
            }
        }

        public async Task<List<Role>> GetRolesByTypeAsync(Raldalio.Shared.Enums.Administration.RoleType roleType)
        {
            using (var context = DbContextFactory.Create())
            {
                // RoleType is tested as a bit set: a role is returned when it shares at least one
                // flag with roleType. Passing A|B returns roles flagged A, B or both, while a
                // roleType of zero returns nothing. The projection to Role happens inside the
                // query.
                return await context.Roles.Where(r => (r.RoleType & roleType) != 0).Select(r => new Role() { Id = r.Id, Value = r.Value, RoleType = r.RoleType }).ToListAsync();
            }                
        }

        /// <summary>
        /// Expands the stored holiday rules into dates for every calendar year touched by
        /// startDate..endDate and keeps those that inRange accepts. The holidays are read once,
        /// before the loops, so the database is hit a single time whatever the span.
        /// </summary>
        public async Task<List<PublicHolidayDate>> GetPublicHolidayDatesAsync(DateTime startDate, DateTime endDate)
        {
            List<PublicHolidayDate> resultDates = new List<PublicHolidayDate>();

            var dbHolidays = await GetPublicHolidaysAsync();
            // One entry per calendar year, inclusive: 15 Nov 2023 to 10 Feb 2025 gives 2023, 2024
            // and 2025. An endDate in the year before startDate yields no years, and an earlier
            // one makes Enumerable.Range throw for the negative count.
            List<int> dates = Enumerable.Range(startDate.Year, (endDate.Year - startDate.Year) + 1).ToList();

            foreach (var year in dates)
            {
                foreach (var holiday in dbHolidays)
                {
                    PublicHolidayDate modelDate = null;

                    // General and Anniversary rows carry their own date, which GetDateByType does
                    // not compute (it returns MinValue for them), so they are placed here.
                    if (holiday.Type == PublicHolidayType.General || holiday.Type == PublicHolidayType.Anniversary)
                    {
                        // A non-recurring row counts only in the year of its stored Date. A
                        // recurring row keeps its month and day in each year of the loop, e.g. a
                        // stored 14 Mar 2019 gives 14 Mar 2024 for year 2024.
                        DateTime? holidyDate = !holiday.IsRecurring ? holiday.Date.Year == year ? holiday.Date : (DateTime?)null : (DateTime?)(new DateTime(year, holiday.Date.Month, holiday.Date.Day));
                        if (holidyDate.HasValue)
                        {
                            // On this path a weekend date replaces Date itself with the following
                            // Monday, and MondayDate is not assigned.
                            modelDate = new PublicHolidayDate()
                            {
                                Name = holiday.Name,
                                Date = holiday.IsMondayized ? GetMondayizedDate(holidyDate.Value) : holidyDate.Value,
                                HolidayType = holiday.Type
                            };
                        }
                    }
                    else
                    {
                        // Computed types come back dated in the loop's year, since nextOccurrence
                        // is false and no roll into the next year happens. RegionalSpecial and
                        // unrecognised types come back with both dates at MinValue.
                        modelDate = GetDateByType(holiday, false, year);
                    }

                    // A null modelDate means a non-recurring row from another year.
                    if (modelDate != null && inRange(startDate, endDate, modelDate))                    
                        resultDates.Add(modelDate);
                }
            }
            return resultDates;
        }


        /// <summary>
        /// A holiday is kept when its Date lies within start..end inclusive. Failing that, it is
        /// still kept when its MondayDate does, so Saturday 25 Dec 2021 with MondayDate 27 Dec
        /// passes a range that starts on 27 Dec. The comparisons include the time of day of start
        /// and end.
        /// </summary>
        private static bool inRange(DateTime start, DateTime end, PublicHolidayDate CheckDate)
        {
            bool inRange = true;

            if (CheckDate.Date != DateTime.MaxValue || CheckDate.Date != DateTime.MinValue)
            {
                if (CheckDate.Date < start || CheckDate.Date > end)
                {
                    if(CheckDate.MondayDate != DateTime.MaxValue || CheckDate.MondayDate != DateTime.MinValue)
                    {
                        if(CheckDate.MondayDate < start || CheckDate.MondayDate > end)
                            inRange = false;
                    }
                    else
                        inRange = false;                    
                }
            }            
            return inRange;
        }

        /// <summary>
        /// Saturday moves forward 2 days and Sunday 1, both landing on the following Monday, and
        /// weekdays are returned unchanged. Example: Sunday 6 Feb 2022 becomes Monday 7 Feb.
        /// </summary>
        private DateTime GetMondayizedDate(DateTime date)
        {
            DateTime timeCheck;

            switch (date.DayOfWeek)
            {
                case (DayOfWeek.Sunday):
                    {
                        timeCheck = date.AddDays(1);
                        break;
                    }
                case (DayOfWeek.Saturday):
                    {
                        timeCheck = date.AddDays(2);
                        break;
                    }
                default:
                    {
                        timeCheck = date;
                        break;
                    }
            }
            return timeCheck;
        }

        public async Task<List<PublicHoliday>> GetPublicHolidaysAsync()
        {
            using (var context = DbContextFactory.Create())
            {
                // Projects straight to the contract type inside the query, so only these six
                // columns are read. Every holiday row is returned, unfiltered.
                return (await context.PublicHolidays.Select(p => new PublicHoliday()
                {
                    Id = p.Id,
                    Name = p.Name,
                    Date = p.Date,
                    Type = p.Type,
                    IsRecurring = p.IsRecurring,
                    IsMondayized = p.IsMondayized,

                }).ToListAsync());
            }
        }
       
        /// <summary>
        /// Finds the first Monday of June by stepping a day at a time from 1 June, at most six
        /// steps. In 2024, 1 June is a Saturday, so the result is 3 June.
        /// </summary>
        public DateTime QueensBirthday(int year)
        {
            DateTime date = new DateTime(year, 6, 1);
            while (date.DayOfWeek != DayOfWeek.Monday)
            {
                date = date.AddDays(1);
            }
            return date;
        }

        /// <summary>
        /// Adds three weeks to the first Monday of October, which gives the fourth Monday. In 2024,
        /// 1 Oct is a Tuesday, the first Monday is 7 Oct and the result is 28 Oct.
        /// </summary>
        public DateTime LabourDay(int year)
        {
            DateTime dt = new DateTime(year, 10, 1);
            while (dt.DayOfWeek != DayOfWeek.Monday)
            {
                dt = dt.AddDays(1);
            }
            dt = dt.AddDays(21);
            return dt;
        }

        /// <summary>
        /// The Monday closest to 29 January, found by NearestDayOfWeekToDate.
        /// </summary>
        public DateTime AucklandAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 1, 29), DayOfWeek.Monday);
        }

        /// <summary>
        /// Searches outward from date, alternating forward and back: dateToCheck moves by a growing
        /// dayCount (+1, -2, +3, -4, +5, -6), which visits offsets +1, -1, +2, -2, +3, -3 after the
        /// date itself. Those seven offsets cover every weekday exactly once, so the loop ends
        /// within six moves and the nearest match has no tie. Example: 29 Jan 2025 is a Wednesday,
        /// so Thursday, Tuesday and Friday are passed over and Monday 27 Jan is returned.
        /// </summary>
        public DateTime NearestDayOfWeekToDate(DateTime date, DayOfWeek dayOfWeek)
        {
            var dateToCheck = date;
            int dayCount = 1;
            bool addCount = false;

            // date changes only when a candidate matches, and that change is what ends the loop.
            while (date.DayOfWeek != dayOfWeek)
            {
                if (dateToCheck.DayOfWeek == dayOfWeek)
                {
                    date = dateToCheck;
                }
                else
                {
                    if (addCount)
                    {
                        dateToCheck = dateToCheck.AddDays(-dayCount);
                        addCount = false;
                    }
                    else
                    {
                        dateToCheck = dateToCheck.AddDays(dayCount);
                        addCount = true;
                    }
                    dayCount++;
                }
            }
            return date;
        }

        /// <summary>
        /// Adds 21 days to the first Monday of September, which gives the fourth Monday. In 2024, 1
        /// Sep is a Sunday, so the first Monday is 2 Sep and the result is 23 Sep.
        /// </summary>
        public DateTime CanterburySouthAnniversary(int year)
        {
            DateTime date = new DateTime(year, 9, 1);
            while (date.DayOfWeek != DayOfWeek.Monday)
            {
                date = date.AddDays(1);
            }
            date = date.AddDays(21);
            return date;
        }

        public DateTime ChathamIslandsAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 11, 30), DayOfWeek.Monday);
        }

        public DateTime HawkesBayAnniversary(int year)
        {
            // Three days before the LabourDay result, which is a Monday, so the result is always a
            // Friday.
            return (LabourDay(year).AddDays(-3));
        }

        public DateTime MarlboroughAnniversary(int year)
        {
            // The Monday one week after the LabourDay result.
            return (LabourDay(year).AddDays(7));
        }

        public DateTime NelsonAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 2, 1), DayOfWeek.Monday);
        }

        public DateTime OtagoAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 3, 23), DayOfWeek.Monday);
        }

        public DateTime SouthlandAnniversary(int year)
        {
            // The Tuesday after EasterSunday.
            return EasterSunday(year).AddDays(2);
        }

        /// <summary>
        /// Adds 7 days to the first Monday of March, which gives the second Monday.
        /// </summary>
        public DateTime TaranakiAnniversary(int year)
        {
            DateTime date = new DateTime(year, 3, 1);
            while (date.DayOfWeek != DayOfWeek.Monday)
            {
                date = date.AddDays(1);
            }
            date = date.AddDays(7);
            return date;
        }

        public DateTime WellingtonAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 1, 22), DayOfWeek.Monday);
        }

        public DateTime WestlandAnniversary(int year)
        {
            return NearestDayOfWeekToDate(new DateTime(year, 12, 1), DayOfWeek.Monday);
        }

        /// <summary>
        /// Adds 10 days to the first Tuesday of November, so the result is always a Friday. In
        /// 2024, 1 Nov is a Friday, the first Tuesday is 5 Nov and the result is 15 Nov.
        /// </summary>
        public DateTime CanterburyAnniversary(int year)
        {
            DateTime date = new DateTime(year, 11, 1);
            while (date.DayOfWeek != DayOfWeek.Tuesday)
            {
                date = date.AddDays(1);
            }
            date = date.AddDays(10);
            return date;
        }

        /// <summary>
        /// Computes Gregorian Easter Sunday by integer arithmetic. g is the year's place in the
        /// 19-year cycle, c is the century, and i counts days from 21 March to the paschal full
        /// moon. The %7 term then steps back to a Sunday. day starts as a March day, and a value
        /// over 31 becomes an April day. A positive year is expected, since the divisions truncate.
        /// </summary>
        public DateTime EasterSunday(int year)
        {
            int day = 0;
            int month = 0;

            int g = year % 19;
            int c = year / 100;
            int h = (c - (c / 4) - ((8 * c + 13) / 25) + 19 * g + 15) % 30;
            // The h/28 terms change i only when h is 28 or 29: 29 becomes 28, and 28 becomes 27
            // when g is 11 or more.
            int i = h - (h / 28) * (1 - (h / 28) * (29 / (h + 1)) * ((21 - g) / 11));

            // Traced for 2024: g=10, c=20, h=4, i=4, weekday term 1, so day 31 gives 31 March. For
            // 2025: g=11, h=23, i=23, weekday term 0, so day 51 gives 20 April.
            day = i - ((year + (year / 4) + i + 2 - c + (c / 4)) % 7) + 28;
            month = 3;

            if (day > 31)
            {
                month++;
                day -= 31;
            }
            return new DateTime(year, month, day);

        }

        /// <summary>
        /// Computes one holiday's date for inYear when it is positive, otherwise for the current
        /// local year from DateTime.Now. General, Anniversary, RegionalSpecial and any unlisted
        /// type return at once with Date and MondayDate left at MinValue. The recursive call passes
        /// nextOccurrence false, so at most one further year is tried.
        /// </summary>
        public PublicHolidayDate GetDateByType(PublicHoliday holiday, bool nextOccurrence, int inYear = 0)
        {
            PublicHolidayDate date = new PublicHolidayDate()
            {
                Name = holiday.Name,
                HolidayType = holiday.Type,
                Date = DateTime.MinValue,
                MondayDate = DateTime.MinValue
            };
            DateTime dt;

            switch (holiday.Type)
            {
                case (PublicHolidayType.General):
                case (PublicHolidayType.Anniversary):
                case (PublicHolidayType.RegionalSpecial):
                    {
                        return date;
                    }
                // Fixed-date types build dt straight from month and day, and the others call the
                // helpers above.
                case (PublicHolidayType.NewYearsDay):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 1, 1);
                        break;
                    }
                case (PublicHolidayType.DayAfterNewYearsDay):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 1, 2);
                        break;
                    }
                case (PublicHolidayType.Waitangi):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 2, 6);
                        break;
                    }
                case (PublicHolidayType.GoodFriday):
                    {
                        dt = EasterSunday((inYear > 0 ? inYear : DateTime.Now.Year)).AddDays(-2);
                        break;
                    }
                case (PublicHolidayType.EasterMonday):
                    {
                        dt = EasterSunday((inYear > 0 ? inYear : DateTime.Now.Year)).AddDays(1);
                        break;
                    }
                case (PublicHolidayType.Anzac):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 4, 25);
                        break;
                    }
                case (PublicHolidayType.QueensBirthday):
                    {
                        dt = QueensBirthday((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.ChristmasDayOld):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 12, 25);
                        break;
                    }
                case (PublicHolidayType.BoxingDay):
                    {
                        dt = new DateTime((inYear > 0 ? inYear : DateTime.Now.Year), 12, 26);
                        break;
                    }
                case (PublicHolidayType.LabourDay):
                    {
                        dt = LabourDay((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.AucklandAnniversary):
                    {
                        dt = AucklandAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.CSAnniversary):
                    {
                        dt = CanterburySouthAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.CanterburyAnniversary):
                    {
                        dt = CanterburyAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.ChathamIslandsAnniversary):
                    {
                        dt = ChathamIslandsAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.HawkesBayAnniversary):
                    {
                        dt = HawkesBayAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.MarlboroughAnniversary):
                    {
                        dt = MarlboroughAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.NelsonAnniversary):
                    {
                        dt = NelsonAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.OtagoAnniversary):
                    {
                        dt = OtagoAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.SouthlandAnniversary):
                    {
                        dt = SouthlandAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.TaranakiAnniversary):
                    {
                        dt = TaranakiAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.WellingtonAnniversary):
                    {
                        dt = WellingtonAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                case (PublicHolidayType.WestlandAnniversary):
                    {
                        dt = WestlandAnniversary((inYear > 0 ? inYear : DateTime.Now.Year));
                        break;
                    }
                default:
                    {
                        return date;
                    }
            }
            // A passed date is calculated again for the following year, so weekday-based and
            // Easter-based dates are recalculated rather than shifted.
            if (nextOccurrence)
                if (dt < DateTime.Now)
                    return GetDateByType(holiday, false, dt.Year + 1);
            date.Date = dt;

            // Only a holiday that falls on a weekend gets a MondayDate: Saturday moves forward 2
            // days and Sunday moves forward 1, but 2 for the Christmas and New Year pairs, whose
            // other day holds that Monday. Otherwise MondayDate stays DateTime.MinValue.
            if (holiday.IsMondayized)
            {
                if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
                {
                    // Example: ChristmasDayOld on Saturday 25 Dec 2021 gets MondayDate 27 Dec.
                    // BoxingDay on Sunday 26 Dec 2021 is a pair type, so it gets 28 Dec rather
                    // than 27 Dec.
                    bool pair = holiday.Type == PublicHolidayType.NewYearsDay || holiday.Type == PublicHolidayType.DayAfterNewYearsDay || holiday.Type == PublicHolidayType.ChristmasDayOld || holiday.Type == PublicHolidayType.BoxingDay;
                    date.MondayDate = dt.DayOfWeek == DayOfWeek.Saturday || pair ? dt.AddDays(2) : dt.AddDays(1);
                }
            }
            return date;
        }
    }
}

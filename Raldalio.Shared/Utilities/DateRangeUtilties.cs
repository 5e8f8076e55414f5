using System;
using System.Collections.Generic;

namespace Raldalio.Utilities
{
    /// <summary>
    /// Splits date ranges into days and weeks.
    /// </summary>
    public static class DateRangeUtilties
    {
        /// <summary>
        /// Midnight of the last startDay on or before date.
        /// </summary>
        public static DateTime StartOfWeek(DateTime date, DayOfWeek startDay)
        {
            int diff = (7 + (date.DayOfWeek - startDay)) % 7;
            return date.Date.AddDays(-diff);
        }

        /// <summary>
        /// One range a day, from the day of start to the day of end, both included; each runs from
        /// the day's midnight to its last second.
        /// </summary>
        public static List<Tuple<DateTime, DateTime>> GetDaysFromDateRange(DateTime start, DateTime end)
        {
            var days = new List<Tuple<DateTime, DateTime>>();
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
                days.Add(Tuple.Create(day, day.AddDays(1).AddSeconds(-1)));
            return days;
        }

        /// <summary>
        /// Seven-day ranges from start, the last one cut at end.
        /// </summary>
        public static List<Tuple<DateTime, DateTime>> GetWeekRanges(DateTime start, DateTime end)
        {
            var weeks = new List<Tuple<DateTime, DateTime>>();
            for (var week = start; week < end; week = week.AddDays(7))
                weeks.Add(Tuple.Create(week, week.AddDays(7) < end ? week.AddDays(7) : end));
            return weeks;
        }

        public static IEnumerable<Tuple<DateTime, DateTime>> GetWeeksFromDateRange(DateTime start, DateTime end)
        {
            return GetWeekRanges(start, end);
        }

        /// <summary>
        /// The weeks from one date to another, a part week counting as a whole one.
        /// </summary>
        public static int GetNumberOfWeeks(DateTime from, DateTime to)
        {
            return (int)Math.Ceiling((to - from).TotalDays / 7);
        }
    }
}

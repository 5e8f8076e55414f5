/*
 * Builds a fee-for-service invoicing report from report lines, adds a header with totals and 15%
 * GST, and holds the helpers that produce or adjust those lines. Each database helper opens its
 * own context from DbContextFactory and disposes it once its query has been fully materialised, so
 * no context outlives a call. The static helpers measure appointment hours clipped to a date
 * range. AllocateVolumeWithinPeriod then changes the lines of one period in place, capping each
 * line's volume at its net planned hours and moving surplus claims onto lines that still have
 * room. The service runs with a new instance per call.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed), ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <summary>
        /// Awaits the report lines from GenerateFFSReportAsync, passing in a log builder whose text
        /// is returned as Log. It then works out the header from those lines and from the time
        /// period that contains invoiceDate.
        /// </summary>
        public async Task<FFSInvoicingReportResult> GetFFSInvoicingReportAsync(DateTime invoiceDate, string invoiceId, IEnumerable<int> clientIdsFilter = null)
        {
            StringBuilder log = new StringBuilder();
            Stopwatch overall = Stopwatch.StartNew();

            List<FFSInvoiceReportLine> result = await GenerateFFSReportAsync(invoiceDate, invoiceId, log, clientIdsFilter);

            // header
            double total = result.Sum(p => p.LineTotal);
            // GST is 15% of the summed line totals, rounded on its own before it is added. For
            // example, a total of 200 gives GST 30 and a Total of 230.
            double gst = MathUtilities.Round2(total * 0.15);
            var cur = await GetCurrentPeriodEntityAsync(invoiceDate);
            // InvBegin is the earliest ServiceStart among lines with a non-zero Volume, or
            // invoiceDate if every line is zero. InvEnd falls back to invoiceDate when no period
            // contains that date.
            var header = new FFSHeaderReportItem
            {
                InvId = invoiceId,
                Provider = "Example Care Services Ltd",
                InvDate = DateTime.Now,
                InvBegin = result.Any(p => p.Volume != 0) ? result.Where(p => p.Volume != 0).Min(p => p.ServiceStart) : invoiceDate,
                InvEnd = cur?.End ?? invoiceDate,
                InvTotal = MathUtilities.Round2(total),
                GST = gst,
                Total = MathUtilities.Round2(total + gst)
            };

            overall.Stop();

            return new FFSInvoicingReportResult { Items = result, Header = header, Log = log.ToString() };
        }

        // =========================== helpers (async DB) ===========================

        private async Task<TimePeriodEntity> GetCurrentPeriodEntityAsync(DateTime date)
        {
            using (var context = DbContextFactory.Create())
            {
                // Both ends are inclusive, so a date equal to one period's End and the next
                // period's Start matches whichever row the database returns first. The result is
                // null when no period contains the date.
                return await context.TimePeriods.FirstOrDefaultAsync(p => date >= p.Start && date <= p.End);
            }
        }

        private async Task<List<UserEntity>> GetSILInvoicingUsersAsync(DateTime maximum)
        {
            using (var context = DbContextFactory.Create())
            {
                // The model keeps SIL team membership as the users of the team named SIL, with
                // no manual or automatic kind and no deleted, active or ceased state on users;
                // the team leader is its managing member and is left out.
                var members = await context.Teams
                    .Where(t => t.Name == "SIL")
                    .SelectMany(t => t.Users.Where(u => u.Id != t.LeaderId).Select(u => u.Id))
                    .Distinct()
                    .ToListAsync();
                // Member ids are collected in a first query and the users are loaded in a second.
                // Distinct stops a user from appearing twice when several teams are named SIL.
                return await context.Users.Where(p => members.Contains(p.Id)).ToListAsync();
            }
        }

        private async Task<List<AppointmentEntity>> GetAppointmentsForServiceLinesAsync(List<int> serviceLineIds, DateTime start, DateTime end)
        {
            using (var context = DbContextFactory.Create())
            {
                // Only appointments that lie wholly inside start..end (inclusive) are returned, so
                // one that crosses either bound is left out. This differs from Overlaps, which
                // also accepts partial overlaps.
                return await context.Appointments
                    .Where(p => serviceLineIds.Contains((int)p.ServiceLineId) && p.Status != AppointmentStatus.Cancelled && p.Start >= start && p.End <= end)
                    .ToListAsync();
            }
        }

        private async Task<Dictionary<int, List<AppointmentEntity>>> GetAppointmentsByPatternIdsAsync(List<int> patternIds)
        {
            using (var context = DbContextFactory.Create())
            {
                var items = await context.Appointments.Where(p => p.PatternId != null && patternIds.Contains(p.PatternId.Value)).ToListAsync();
                // Cancelled appointments are included here. A pattern id with no appointments has
                // no key, so callers must look ids up with TryGetValue rather than the indexer.
                return items.GroupBy(p => p.PatternId.Value).ToDictionary(k => k.Key, v => v.ToList());
            }
        }

        // =========================== logic ===========================

        private static bool Overlaps(DateTime start, DateTime end, DateTime rangeStart, DateTime rangeEnd)
            => start < rangeEnd && end > rangeStart;

        /// <summary>
        /// Hours of the appointment that fall inside the range, or 0 if they do not intersect.
        /// Overlaps uses strict comparisons, so ranges that only touch, such as 9:00–10:00 and
        /// 10:00–11:00, do not count.
        /// </summary>
        private static double ClippedHours(AppointmentEntity a, DateTime rangeStart, DateTime rangeEnd)
        {
            // Example: an appointment from 8:00 to 12:00 against a range from 10:00 to 18:00 is
            // clipped to 10:00–12:00, giving 2.0 hours.
            var s = a.Start < rangeStart ? rangeStart : a.Start;
            var e = a.End > rangeEnd ? rangeEnd : a.End;
            if (e <= s) return 0.0;
            return (e - s).TotalHours;
        }

        private static double SumLockedHours(IEnumerable<AppointmentEntity> appts, DateTime start, DateTime end)
        {
            double h = 0;
            foreach (var a in appts)
                if (a.Status == AppointmentStatus.Locked && Overlaps(a.Start, a.End, start, end))
                    h += ClippedHours(a, start, end);
            // Rounding is done once on the total, not on each appointment, so small
            // per-appointment fractions add up before rounding.
            return MathUtilities.Round2(h);
        }

        /// <summary>
        /// Same as SumLockedHours but without the status filter; any filtering of cancelled
        /// appointments is left to the caller.
        /// </summary>
        private static double SumAllHours(IEnumerable<AppointmentEntity> appts, DateTime start, DateTime end)
        {
            double h = 0;
            foreach (var a in appts)
                if (Overlaps(a.Start, a.End, start, end))
                    h += ClippedHours(a, start, end);
            return MathUtilities.Round2(h);
        }

        private List<TimePeriodEntity> GetInvoicingPeriodsForServiceLine(
        int serviceLineId,
        DateTime maxDate,
        List<AppointmentEntity> serviceLineNonInvoicedAppointments,
        List<TimePeriodEntity> allTimePeriods)
        {
            // With no appointments, no period can overlap, so the loop is skipped.
            if (!serviceLineNonInvoicedAppointments.Any()) return new List<TimePeriodEntity>();
            // Keep time periods ending by maxDate that overlap at least one non-invoiced appointment.
            var candidates = new List<TimePeriodEntity>();
            foreach (var period in allTimePeriods)
            {
                // A period that ends after maxDate is skipped even when it overlaps, so a period
                // still in progress is never returned.
                if (period.End > maxDate) continue;
                if (serviceLineNonInvoicedAppointments.Any(a => Overlaps(a.Start, a.End, period.Start, period.End)))
                    candidates.Add(period);                       // strict overlap
            }

            // iterate in reverse chronological to process latest first
            return candidates.OrderByDescending(p => p.Id).ToList();
        }
        /// <summary>
        /// Turns Tuple pairs into named value tuples and yields lazily. The weeks sequence is read
        /// only when the result is enumerated, and again on each enumeration.
        /// </summary>
        private static IEnumerable<(DateTime Start, DateTime End)> IntersectingWeeks(IEnumerable<Tuple<DateTime, DateTime>> weeks, DateTime rangeStart, DateTime rangeEnd)
        {
            foreach (var w in weeks)
                if (Overlaps(w.Item1, w.Item2, rangeStart, rangeEnd))
                    yield return (w.Item1, w.Item2);
        }

        /// <summary>
        /// Writes Volume and LineTotal on every item, and may set RequiresCheck. Availability is
        /// WeeklyPlanned minus PreviouslyInvoiced, floored at 0. A line can end with more volume
        /// than it claimed when surplus claims from other lines are moved onto it.
        /// </summary>
        private static void AllocateVolumeWithinPeriod(List<FFSInvoiceReportLine> periodItems)
        {
            // NET availability per line in this period (never negative).
            double Avail(FFSInvoiceReportLine li) => MathUtilities.Round2(Math.Max(0, li.WeeklyPlanned - li.PreviouslyInvoiced));

            if (periodItems == null || periodItems.Count == 0) return;

            // Period aggregates
            double rawSum = MathUtilities.Round2(periodItems.Sum(i => i.RawVolume));
            double wkpSum = MathUtilities.Round2(periodItems.Sum(i => i.WeeklyPlanned));
            double invSum = MathUtilities.Round2(periodItems.Sum(i => i.PreviouslyInvoiced));
            double hrsSum = MathUtilities.Round2(periodItems.Sum(i => i.TimesheetHours));

            // Nominal target = min(claimed, planned) – already invoiced this period
            double target = MathUtilities.Round2(Math.Max(0, Math.Min(rawSum, wkpSum) - invSum));

            // ---------- Pass 1: capacity-limit raw (never exceed NET availability) ----------
            var capped = new Dictionary<FFSInvoiceReportLine, double>(periodItems.Count);
            double rounded = 0.0;
            double demandGE = 0.0, supplyDiff = 0.0;

            foreach (var it in periodItems)
            {
                double a = Avail(it);
                double v = MathUtilities.Round2(Math.Min(it.RawVolume, a));
                capped[it] = v;
                rounded += v;

                // demandGE adds up the hours claimed beyond availability, and supplyDiff adds up
                // the unused availability of lines that claimed less. Transfer is bounded by both,
                // and also by the gap to the target.
                if (it.RawVolume > a) demandGE += MathUtilities.Round2(it.RawVolume - a);
                if (it.RawVolume < a) supplyDiff += MathUtilities.Round2(a - it.RawVolume);
            }

            demandGE = MathUtilities.Round2(Math.Max(0, demandGE));
            supplyDiff = MathUtilities.Round2(Math.Max(0, supplyDiff));

            // If no line claims more than its availability, keep the raw volumes; nothing is moved
            // below, and the period-level check still runs.
            if (demandGE <= 0)
            {
                // Capped already equals the raw volume in this case, so the later assignment of
                // capped values leaves these volumes unchanged.
                foreach (var it in periodItems)
                {
                    it.Volume = MathUtilities.Round2(it.RawVolume);
                    it.LineTotal = MathUtilities.Round2(it.Volume * it.Rate);
                }
                // LineTotal is computed from the raw volume.
            }

            // How much we still want to "move" to reach the target (from capped sum)
            double remainingToTarget = MathUtilities.Round2(Math.Max(0, target - rounded));

            // Bound by: demand to redirect, and real slack available in underfunded lines
            double transfer = MathUtilities.Round2(Math.Min(demandGE, Math.Min(supplyDiff, remainingToTarget)));
            // ------------------------------------------------------------------------------

            // Start with capped values as current allocation
            foreach (var it in periodItems) it.Volume = capped[it];

            // Example: line A claims 10 with 6 available, and line B claims 2 with 8 available.
            // The target is min(12, 14) − 0 = 12, the capped sum is 8, and transfer is min(4, 6,
            // 4) = 4. A has no slack, so B rises to 6, and the period claims 12.
            if (transfer > 0)
            {
                // ---------- Pass 2: greedy redistribution (earliest start) ----------
                foreach (var it in periodItems.OrderBy(i => i.ServiceStart).ThenBy(i => i.ServiceEnd))
                {
                    // Lines are filled in ServiceStart then ServiceEnd order, so earlier lines
                    // take up the transfer first and later lines may get nothing.
                    double avail = Avail(it);
                    double slack = MathUtilities.Round2(Math.Max(0, avail - it.Volume));
                    if (slack <= 0) continue;

                    double inc = MathUtilities.Round2(Math.Min(slack, transfer));
                    it.Volume = MathUtilities.Round2(it.Volume + inc);
                    transfer = MathUtilities.Round2(transfer - inc);
                    if (transfer <= 0) break;
                }
                // --------------------------------------------------------------------
            }

            // ---------- Finalize lines ----------
            foreach (var it in periodItems)
                it.LineTotal = MathUtilities.Round2(it.Volume * it.Rate);

            // ---------- Period-level check ----------
            double claimed_after = MathUtilities.Round2(periodItems.Sum(i => i.Volume) + invSum);
            // This is an exact comparison of two rounded doubles. Any difference between volume
            // plus already-invoiced hours and timesheet hours flags every line in the period, not
            // only the lines that differ.
            if (claimed_after != hrsSum)
            {
                foreach (var it in periodItems)
                {
                    // The text is appended to any existing tooltip, so a line that is processed
                    // again gets the same sentence added once more.
                    it.RequiresCheck = true;
                    it.RequiresCheckTooltip =
                        string.IsNullOrWhiteSpace(it.RequiresCheckTooltip)
                        ? "Period-level mismatch: claimed (this period) ≠ timesheeted (this period)."
                        : it.RequiresCheckTooltip + " Period-level mismatch: claimed (this period) ≠ timesheeted (this period).";
                }
            }
        }
    }
}

/*
 * Turns leave usage into balance adjustments, applies them to stored leave balances, repairs
 * appointments when leave ran short, and builds a per-day payroll report for carers.
 * HandleSpentLeaveAdjustmentAsync computes an unsaved adjustment with opening, delta and closing
 * figures, and UpdateLeaveAdjustmentsAsync applies new adjustments to their LeaveBalance rows in
 * one save and audits them afterwards. FixLeaveAdjustmentsAsync takes adjustments flagged
 * NotEnoughLeave and, by entitlement type, moves uncovered appointment time onto an unpaid
 * appointment type. The date helpers clamp the day of month so shifted and anniversary dates stay
 * valid. The report walks every day of the range for each user, then appends cell phone, mileage
 * and expense rows.
 */
#region References

using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

#endregion


namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        #region Leave Adjustments

        #region Spent Leave

        // Handles "Spent Leave" adjustments consolidating entitlement leave and unpaid leave adjustments
        private async Task<List<LeaveAdjustment>> HandleSpentLeaveAdjustmentAsync(
            User user,
            LeaveBalance balance,
            List<Appointment> userAppointments,
            DateTime start,
            DateTime end)
        {
            var adjustments = new List<LeaveAdjustment>();

            var totalSpentLeave = await CalculateSpentLeaveAsync(user.Id, balance.EntitlementId, start, end, userAppointments, user.HumanResources);
            // Rounding to three decimals stops tiny floating residues from producing an
            // adjustment; for example, 0.0004 rounds to 0 and the check below returns no
            // adjustment.
            totalSpentLeave = Math.Round(totalSpentLeave, 3);
            // Zero or negative spent leave yields an empty list, so the method returns at most one
            // adjustment.
            if (totalSpentLeave <= 0)
            {
                return adjustments; // No leave to adjust
            }

            // The opening figures are rounded the same way, so the deltas and closing balances
            // below work on three-decimal values.
            double earned = Math.Round(balance.Earned, 3);
            double accrued = Math.Round(balance.Accrual, 3);

            // Earned balance is used first. If spent leave exceeds earned, the remainder may come
            // from accrual or becomes a deficit; for example, earned 3 and spent 5 give
            // earnedToDeduct 3.
            double earnedToDeduct = Math.Min(earned, totalSpentLeave);
            double accruedToDeduct = 0.0; // Declare here so it persists into the next block

            // Handle Annual Leave accrual logic (Only deduct if minus spent leave goes below 2)
            if (balance.EntitlementId == LeaveBalanceType.Annual && !IsRolloverPeriod(user, start, end, balance.EntitlementId))
            {
                // Only accrual above a floor of 2 can cover what earned does not. With earned 3,
                // accrued 4.5 and spent 5, the remainder is 2 and the available accrual is 2.5, so
                // accruedToDeduct is 2 and the deficit is 0. With accrued 1.5, the Max yields 0
                // and the whole remainder stays uncovered.
                accruedToDeduct = Math.Min(Math.Max(0, accrued - 2.0), totalSpentLeave - earnedToDeduct);
            }

            var totalDeducted = earnedToDeduct + accruedToDeduct;
            // A positive deficit is the leave that neither balance could cover. It sets
            // NotEnoughLeave, which is the flag FixLeaveAdjustmentsAsync selects on.
            var deficit = totalSpentLeave - totalDeducted;

            // Convert from "Total Leave Spent" to "Earned and Accrued Deltas" (What happens to balances)
            double earnedDelta = totalSpentLeave - accruedToDeduct;
            double accruedDelta = accruedToDeduct;

            // Calculated closing balance here and write it alongside the adjustment so editing does not require recalculation
            double earnedClosing = earned - earnedDelta;
            // Everything not taken from accrual is charged to earned, even below zero. With earned
            // 3, accrued 1.5 and spent 5, earnedDelta is 5, so earned closes at -2 and accrual
            // stays at 1.5.
            double accruedClosing = accrued - accruedDelta;

            // The adjustment is built but not saved. LastUpdated holds the period start and
            // UpdatedTo the period end, and the deltas are stored negated so that applying them
            // subtracts from the balances. ManualAdjustment false means
            // UpdateLeaveAdjustmentsAsync will move the balance's LastUpdated when it applies this
            // adjustment.
            adjustments.Add(new LeaveAdjustment
            {
                FullName = user.FullName,
                UserId = user.Id,
                LeaveBalanceId = balance.Id,
                EntitlementId = balance.EntitlementId,
                DateAdjusted = DateTime.Now,
                UpdatedTo = end,
                LastUpdated = start,
                EarnedOpeningBalance = earned,
                AccruedOpeningBalance = accrued,
                EarnedAdjustment = -earnedDelta,
                AccruedAdjustment = -accruedDelta,
                EarnedClosingBalance = earnedClosing,
                AccruedClosingBalance = accruedClosing,
                Description = $"Spent {balance.EntitlementId} Leave",
                NotEnoughLeave = deficit > 0,
                Entitlement = false,
                ManualAdjustment = false
            });

            return adjustments;
        }

        #endregion
        #region Business logic

        // Helper method to safely add months (avoids invalid dates like February 31)
        public static DateTime SafeAddMonths(DateTime date, int months)
        {
            // AddMonths already clamps to the last valid day of the target month, and the Min
            // keeps the original day where it fits. For example, 31 January plus one month gives
            // the last day of February, while 15 January stays on the 15th.
            var result = date.AddMonths(months);
            var rollback = Math.Min(DateTime.DaysInMonth(result.Year, result.Month), date.Day);
            // Building the result from year, month and day drops the time of day, so the returned
            // value is at midnight.
            return new DateTime(result.Year, result.Month, rollback);
        }



        // Helper method to get the an anniversary date for the target year
        public static DateTime GetAdjustedAnniversaryDate(DateTime startDate, int targetYear)
        {
            // Clamping keeps a 29 February start valid in other years: a target of 2023 gives 28
            // February 2023, while 2024 gives 29 February. The time of day is not carried over.
            var day = Math.Min(DateTime.DaysInMonth(targetYear, startDate.Month), startDate.Day);
            return new DateTime(targetYear, startDate.Month, day);
        }

        #endregion
        #region Create and Fix

        // Updates or confirms leave adjustments
        public async Task<List<int>> UpdateLeaveAdjustmentsAsync(List<LeaveAdjustment> adjustments, int auditUserId)
        {
            // updatedIds keeps one slot per input adjustment, in input order. Existing Ids go in
            // directly, and new adjustments get a placeholder that is filled after saving.
            var updatedIds = new List<int>();
            var pendingAudits = new List<Action>();

            using (var context = DbContextFactory.Create())
            {
                foreach (var adjustment in adjustments)
                {
                    // An adjustment that already has an Id is taken as confirmed. Its Id is
                    // returned, and neither the row nor its balance is touched, so resubmitting a
                    // saved adjustment does not apply it twice.
                    if (adjustment.Id != 0)
                    {
                        updatedIds.Add(adjustment.Id);
                        continue;
                    }

                    var entity = Mapper.MapLeaveAdjustment(adjustment);
                    // The balance is tracked by this context, so the changes below are written by
                    // the same SaveChangesAsync as the new adjustment row.
                    var balance = await context.LeaveBalances.SingleOrDefaultAsync(p => p.Id == adjustment.LeaveBalanceId); // Update values in the DB
                    if (balance == null)
                    {
                        throw new InvalidOperationException($"LeaveBalance with ID {adjustment.LeaveBalanceId} not found.");
                    }

                    // The opening balances come from the stored balance and overwrite whatever the
                    // caller sent, so the recorded opening is the balance at the moment it is
                    // applied.
                    entity.AccruedOpeningBalance = balance.Accrual; // Set accrued opening balance
                    entity.EarnedOpeningBalance = balance.Earned; // Set earned opening balance

                    // Computed adjustments always advance LastUpdated. Manual ones do so only when
                    // UpdateLastUpdated is set, so a manual correction can leave the balance's
                    // LastUpdated unchanged.
                    if (!adjustment.ManualAdjustment || adjustment.UpdateLastUpdated)
                    {
                        balance.LastUpdated = entity.UpdatedTo; // Update the last updated date to the new adjustment update end date
                    }
                    // Adjustment values are signed deltas added to the balance, so spent leave,
                    // stored negative, reduces it. Because Entity Framework returns the instance
                    // it already tracks, a second adjustment for the same balance in one batch
                    // reads the first one's change as its opening figures.
                    balance.Earned += entity.EarnedAdjustment; // Update the leave balance with the new adjustment values
                    balance.Accrual += entity.AccruedAdjustment;

                    // ClosingBalance is recomputed from the sum, so it stays equal to Earned plus
                    // Accrual after each adjustment is applied.
                    balance.ClosingBalance = balance.Earned + balance.Accrual; // Update closing balance


                    context.LeaveAdjustments.Add(entity);
                    // entity.Id is only assigned once the batch is saved, so the audit row and the
                    // returned Id for new adjustments are filled in after saving.
                    var index = updatedIds.Count;
                    updatedIds.Add(0);
                    // The closure captures this iteration's index and entity, so each deferred
                    // action fills its own slot once the generated Id is known.
                    pendingAudits.Add(() =>
                    {
                        AuditTrail.Audit(context, auditUserId, null, null, entity.Id, AuditObject.LeaveAdjustment, AuditType.Create);
                        updatedIds[index] = entity.Id;
                    });
                }

                // The adjustments are saved together in one SaveChanges: if any balance is missing,
                // the exception above is thrown before saving and nothing in the batch is written.
                await context.SaveChangesAsync();

                // Audit rows need the generated Ids, so they are created only after the first
                // save, and the second SaveChangesAsync writes them. If that second save fails,
                // the adjustments and balance changes have already been written.
                foreach (var pendingAudit in pendingAudits)
                {
                    pendingAudit();
                }

                await context.SaveChangesAsync();
            }

            // The result order matches the input list and holds saved Ids for both existing and
            // new adjustments.
            return updatedIds;
        }

        // Fixes adjustments that did not have enough leave
        public async Task<List<int>> FixLeaveAdjustmentsAsync(List<LeaveAdjustment> adjustments, int auditUserId)
        {
            // Collects the Ids of appointments that the fix helpers change or create; only the
            // helpers add to it.
            var updatedAppointmentIds = new List<int>();

            using (var context = DbContextFactory.Create())
            {
                // Only adjustments flagged NotEnoughLeave are processed, and the rest of the input
                // list is ignored.
                var noLeaveAdjustments = adjustments.Where(a => a.NotEnoughLeave);

                foreach (var adjustment in noLeaveAdjustments)
                {
                    // A missing user or balance skips just that adjustment, and the rest of the
                    // batch continues.
                    var user = await context.Users.FirstOrDefaultAsync(u => u.Id == adjustment.UserId);
                    if (user == null)
                    {
                        continue; // skip silently if no user found
                    }

                    var balance = await context.LeaveBalances.FirstOrDefaultAsync(b => b.Id == adjustment.LeaveBalanceId);
                    if (balance == null)
                    {
                        continue; // skip silently if no balance found
                    }

                    // Each entitlement type picks its own repair. Annual leave passes the average
                    // hours over the adjustment's week count to its own helper. Sick and domestic
                    // leave use FixProportionalAsync with the sub-type that marks their
                    // appointments and the appointment type id that receives uncovered time. Other
                    // entitlement types are left untouched.
                    if (adjustment.EntitlementId == LeaveBalanceType.Annual)
                    {
                        int weeks = DateRangeUtilties.GetNumberOfWeeks(adjustment.LastUpdated, adjustment.UpdatedTo);
                        double averageHours = await GetAverageHoursAsync(user.Id, weeks);
                        await FixAnnualLeaveProportionalAsync(context, adjustment, averageHours, 6, updatedAppointmentIds);
                    }
                    else if (adjustment.EntitlementId == LeaveBalanceType.Sick)
                    {
                        await FixProportionalAsync(context, adjustment, SubAppointmentType.SickLeave, 42, updatedAppointmentIds);
                    }
                    else if (adjustment.EntitlementId == LeaveBalanceType.Domestic)
                    {
                        await FixProportionalAsync(context, adjustment, SubAppointmentType.DomesticLeave, 6, updatedAppointmentIds);
                    }
                }

                // This single save writes all appointment edits made by every helper call.
                await context.SaveChangesAsync();
            }

            return updatedAppointmentIds;
        }

        #endregion
        #region Helpers

        // Helper to convert appointments for other proportional leave balance types - based on specified number of days of leave
        private async Task FixProportionalAsync(RaldalioDevDB context, LeaveAdjustment adjustment, SubAppointmentType subType, int unpaidTypeId, List<int> updatedAppointmentIds)
        {
            var userId = adjustment.UserId;

            // The adjustment's period is split into days and walked in order, spending the
            // adjustment's opening earned balance one day at a time.
            var days = DateRangeUtilties.GetDaysFromDateRange(adjustment.LastUpdated, adjustment.UpdatedTo);
            double remainingLeaveDays = adjustment.EarnedOpeningBalance;

            // Appointments are loaded one day at a time. Locked appointments and series masters
            // are excluded, and an appointment must both start and end within the day. The leave
            // sub-type flag is then tested in memory on the loaded AppointmentType.
            foreach (var (dayStart, dayEnd) in days)
            {
                // Fetch all appointments sorted by Start ascending
                var appointments = (await context.Appointments
                    .Include(p => p.AppointmentType)
                    .Where(p => p.StaffId == userId && p.Status != AppointmentStatus.Locked && p.RecurrenceType != RecurrenceType.Series && p.Start >= dayStart && p.End <= dayEnd)
                    .ToListAsync())
                    .Where(a => a.AppointmentType.Type.HasFlag(subType))
                    .OrderBy(a => a.Start)
                    .ToList();

                // A day with no matching leave appointments consumes no balance.
                if (appointments.Any())
                {
                    double totalMinutes = appointments.Sum(a => a.Duration.TotalMinutes);

                    // A day with leave appointments costs one whole day however many minutes it
                    // holds, so the balance covers the earliest days first.
                    if (remainingLeaveDays >= 1.0)
                    {
                        // Counts as whole day, remove day of leave
                        remainingLeaveDays -= 1.0;
                        continue;
                    }

                    // A fractional remainder keeps that share of the day's minutes as paid leave
                    // and makes the rest unpaid. For 480 minutes with 0.4 days left, 192 is
                    // floored to 180 minutes, and these stay on the earliest appointments in start
                    // order.
                    if (remainingLeaveDays > 0.0)
                    {
                        // Counts as part day
                        double unpaidMinutes = (Math.Floor(totalMinutes * remainingLeaveDays / 15) * 15); // Round down to nearest 15 minutes
                        foreach (var appointment in appointments)
                        {
                            var appointmentMinutes = appointment.Duration.TotalMinutes;
                            // An appointment that fits entirely inside the covered minutes keeps
                            // its leave type.
                            if (unpaidMinutes >= appointmentMinutes)
                            {
                                unpaidMinutes -= appointmentMinutes;
                                continue;
                            }

                            // The appointment that straddles the boundary is split. The original
                            // keeps the covered minutes and now ends at splitAt, and a new
                            // appointment running from splitAt to the old end takes the unpaid
                            // type. For example, with 180 covered minutes, a first appointment of
                            // 120 minutes and a second from 09:00 to 13:00, the second now ends at
                            // 10:00 and a new unpaid one runs from 10:00 to 13:00.
                            if (unpaidMinutes >= 15)
                            {
                                double minutesForThisAppointment = Math.Floor(unpaidMinutes / 15) * 15;
                                var splitAt = appointment.Start.AddMinutes(minutesForThisAppointment);
                                var unpaidAppointment = new AppointmentEntity
                                {
                                    Id = 0,
                                    Start = splitAt,
                                    End = appointment.End,
                                    StaffId = appointment.StaffId,
                                    ClientId = appointment.ClientId,
                                    AppointmentTypeId = unpaidTypeId, // unpaid leave
                                    Location = appointment.Location,
                                    Note = appointment.Note,
                                    Status = appointment.Status,
                                    RecurrenceInfo = string.Empty,
                                    RecurrenceType = RecurrenceType.None,
                                    OriginalOccurenceStart = appointment.Start,
                                    OriginalOccerenceEnd = appointment.End,
                                    CorrectMedicationTakenByClient = appointment.CorrectMedicationTakenByClient,
                                    MedicationTakenByClientComment = appointment.MedicationTakenByClientComment,
                                    UsedHopCard = appointment.UsedHopCard,
                                    Extras = appointment.Extras,
                                    Mileage = appointment.Mileage,
                                    MileageNotes = appointment.MileageNotes,
                                    InternalNotes = appointment.InternalNotes,
                                    ServiceLineId = appointment.ServiceLineId,
                                    HistoryId = appointment.HistoryId,
                                    RecurrenceIndex = 0,
                                    RecurrenceId = string.Empty,
                                    PatternId = null
                                };
                                appointment.End = splitAt;

                                context.Appointments.Add(unpaidAppointment);
                                updatedAppointmentIds.Add(unpaidAppointment.Id);

                                // Zeroing the counter sends every later appointment of positive
                                // length that day to the unpaid branch below.
                                unpaidMinutes = 0;
                                continue;
                            }

                            // Remaining small-leave appointments are turned unpaid
                            appointment.AppointmentTypeId = unpaidTypeId;
                            updatedAppointmentIds.Add(appointment.Id);
                        }

                        // The fraction is used up on this day, so every later day falls through to
                        // the all-unpaid loop.
                        remainingLeaveDays = 0.0;
                        continue;
                    }

                    // With no balance left, every matching leave appointment of the day is
                    // switched to the unpaid type in place and keeps its own Id.
                    foreach (var appointment in appointments)
                    {
                        // Not enough leave, turn all unpaid
                        appointment.AppointmentTypeId = unpaidTypeId;
                        updatedAppointmentIds.Add(appointment.Id);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each listed field of source except three: Id is set to 0 so a context treats the
        /// copy as a new row, and Start and End come from the caller. The copy is not added to any
        /// context here.
        /// </summary>
        private AppointmentEntity CloneAppointment(AppointmentEntity source, DateTime newStart, DateTime newEnd)
        {
            return new AppointmentEntity
            {
                Id = 0,
                Start = newStart,
                End = newEnd,
                Status = source.Status,
                ProcessingStatus = source.ProcessingStatus,
                RecurrenceInfo = source.RecurrenceInfo,
                RecurrenceType = source.RecurrenceType,
                OriginalOccurenceStart = source.OriginalOccurenceStart,
                OriginalOccerenceEnd = source.OriginalOccerenceEnd,
                UsedHopCard = source.UsedHopCard,
                CorrectMedicationTakenByClient = source.CorrectMedicationTakenByClient,
                MedicationTakenByClientComment = source.MedicationTakenByClientComment,
                Extras = source.Extras,
                Note = source.Note,
                Location = source.Location,
                MileageNotes = source.MileageNotes,
                InternalNotes = source.InternalNotes,
                Mileage = source.Mileage,
                ServiceLineId = source.ServiceLineId,
                AppointmentTypeId = source.AppointmentTypeId,
                ClientId = source.ClientId,
                StaffId = source.StaffId,
                HistoryId = source.HistoryId,
                RecurrenceIndex = source.RecurrenceIndex,
                RecurrenceId = source.RecurrenceId,
                PatternId = source.PatternId
            };
        }

        #endregion

        #endregion

        #region Leave Information

        // Determine the next rollover date based on the leave type
        private static DateTime CalculateRolloverDate(LeaveBalanceType type, DateTime employmentStart)
        {
            // Rollover dates are computed from today and from the month and day of the employment
            // start, with the day clamped for short months. An anniversary less than 14 days away
            // counts as already passed.
            DateTime today = DateTime.Today;

            // Get the adjusted anniversary date for the employee's start date
            int year = today.Year;
            int safeDay = Math.Min(employmentStart.Day, DateTime.DaysInMonth(year, employmentStart.Month));
            var thisYearAnniversary = new DateTime(year, employmentStart.Month, safeDay);

            // Business logic for different leave types
            if (type == LeaveBalanceType.Sick)
            {
                // Sick leave rolls over at the half-year points around this year's anniversary.
                // With today 1 March and an anniversary of 1 October, the earlier point, 1 April,
                // is at least 14 days ahead and is returned. If today is 20 March, 1 April is
                // under 14 days away, so 1 April of next year is returned.
                var sixMonthRollover = thisYearAnniversary.AddMonths(6);
                var earlierRollover = thisYearAnniversary.AddMonths(-6);
                if (earlierRollover >= today.AddDays(14))
                {
                    return earlierRollover;
                }
                if (sixMonthRollover < today.AddDays(14))
                {
                    sixMonthRollover = sixMonthRollover.AddYears(1);
                }
                return sixMonthRollover;
            }
            else if (type == LeaveBalanceType.Annual)
            {
                // Adjust the anniversary date if it has already passed
                if (thisYearAnniversary < today.AddDays(14))
                {
                    thisYearAnniversary = thisYearAnniversary.AddYears(1);
                }
                return thisYearAnniversary.AddYears(1);
            }

            // Any other leave type gets this year's anniversary, even when that date has already
            // passed.
            return thisYearAnniversary;
        }

        #endregion
        #region Payroll report for Paysauce

        /// <summary>
        /// Gets payroll report for Paysauce. Includes appointments, claims, expenses and mileage.
        /// </summary>
        public async Task<List<PaysaucePayrollReportItem>> GetPaysaucePayrollReportAsync(DateTime minimumDate, DateTime maximumDate)
        {
            var reportItems = new List<PaysaucePayrollReportItem>();

            var userService = new AsyncUserService();
            // Users come from the carer role lookup. Those for which Terminated(minimumDate) is
            // true are removed, and the rest are sorted by UserId, which sets the order of the
            // per-user rows in the result.
            var users = await userService.GetUsersByRoleAsync(RoleType.Carer, true);
            users = users
                .Where(u => !u.Terminated(minimumDate))
                .OrderBy(u => u.UserId)
                .ToList();
            var payrollCodes = await GetPayrollCodesAsync();
            var lookupService = new AsyncLookupService();
            // Holidays, payroll codes and the appointments of every listed user are loaded once,
            // and the per-day loop below only filters them in memory.
            var publicHolidays = await lookupService.GetPublicHolidayDatesAsync(minimumDate, maximumDate);
            var appointments = await GetPayrollAppointmentsAsync(users.Select(u => u.Id).ToList(), minimumDate, maximumDate);
            foreach (var user in users)
            {
                // Test users, and users that fail the termination or Inactive role checks, produce
                // no rows.
                if (user.IsTestUser)
                {
                    continue;
                }

                if (user.Terminated(minimumDate))
                {
                    continue;
                }

                if (!user.Role.RoleType.Missing(RoleType.Inactive))
                {
                    continue;
                }

                // Travel hours and mileage accumulate over the whole range for one user. They feed
                // the cell phone and mileage rows added after the day loop.
                float travelHours = 0;
                float mileage = 0;
                for (var currentDate = minimumDate; currentDate <= maximumDate; currentDate = currentDate.AddDays(1))
                {
                    // A day counts as a public holiday when it matches either a holiday's Date or
                    // its MondayDate.
                    var isPublicHoldiay = publicHolidays.Any(h => h.Date == currentDate.Date || h.MondayDate == currentDate.Date);
                    var result = appointments.Where(p => p.StaffId == user.Id && p.Start.Date == currentDate.Date).ToList();
                    // total caps bank hours at 8 across all of the user's appointments on that
                    // day.
                    var total = 0.0;
                    foreach (var appointment in result)
                    {
                        // Billable time that is neither PublicHoliday2 nor RosteredWork takes its
                        // code from its service line's service type, and every other appointment
                        // takes its code from its appointment type. When the code is missing, a
                        // new PayrollCode is used, and it passes the check below only if its Type
                        // is not None.
                        var code = (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.BillableTime) && appointment.AppointmentType.Type.HasNoneOf(SubAppointmentType.PublicHoliday2, SubAppointmentType.RosteredWork))
                            ? appointment.ServiceLine?.ServiceType?.PayrollCode ?? new PayrollCode()
                            : appointment.AppointmentType?.PayrollCode ?? new PayrollCode();
                        // Only approved appointments with a payroll code type
                        // produce rows.
                        if (appointment.Status == AppointmentStatus.Approved && code.Type != PayrollCodeType.None)
                        {
                            // For salaried users, Factor uses SalaryName when one is set and
                            // otherwise the code's Name. Each approved appointment becomes its own
                            // row, with no merging per day or per code.
                            var isSalaried = user.HumanResources?.IsSalary ?? false;
                            var reportItem = new PaysaucePayrollReportItem
                            {
                                IRDNO = user.UserId,
                                Name = string.IsNullOrEmpty(user.LegalName) ? user.FirstName + " " + user.LastName : user.LegalName,
                                Code = code,
                                PayrollCode = code.ToString(),
                                Date = currentDate,
                                Factor = isSalaried && !string.IsNullOrEmpty(code.SalaryName) ? code.SalaryName : code.Name
                            };

                            // Salaried users get a row only for ZeroPayAllowance codes.
                            if (isSalaried)
                            {
                                if (code.Type == PayrollCodeType.ZeroPayAllowance)
                                {
                                    reportItem.Total += appointment.Duration.TotalHours;
                                    reportItem.Allowance = "Zero-rated timesheet";
                                    reportItems.Add(reportItem);
                                }
                            }
                            else
                            {
                                // Hourly users get one row per approved appointment, carrying its
                                // hours.
                                reportItem.Total += appointment.Duration.TotalHours;
                                if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.RosteredWork))
                                {
                                    var totalDuration = appointment.Duration.TotalHours;
                                    // On a public holiday, billable rostered work that is not a
                                    // timesheet entry adds bank hours up to 8 per day. For
                                    // example, appointments of 5 and then 4 hours add 5 and then 3
                                    // bank hours.
                                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.BillableTime) && !appointment.AppointmentType.Type.HasFlag(SubAppointmentType.TimeSheet) && isPublicHoldiay)
                                    {
                                        if (total + totalDuration > 8)
                                        {
                                            totalDuration = 8 - total;
                                        }

                                        reportItem.BankHours += totalDuration;
                                        total += totalDuration;
                                    }

                                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.PublicHoliday2))
                                    {
                                        // An appointment flagged PublicHoliday2 adds a fixed 23.50
                                        // to RatePHW on its row.
                                        reportItem.RatePHW += 23.50;
                                    }
                                }

                                reportItems.Add(reportItem);
                            }

                            // Travel hours and mileage are summed for every approved, coded
                            // appointment, for salaried and hourly users alike, whether or not a
                            // row was added for it.
                            if (code.Type == PayrollCodeType.TravelCosts)
                            {
                                travelHours += (float)appointment.Duration.TotalHours;
                            }

                            if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Mileage))
                            {
                                mileage += appointment.Mileage;
                            }
                        }
                    }
                }

                // Each user gets at most one cell phone row, using the first code flagged
                // CellPhoneAllowance and dated at maximumDate. A user on a phone plan gets 2 with
                // more than 40 travel hours, 1 with any travel and otherwise 0, and a zero total
                // adds no row.
                var cell = payrollCodes.FirstOrDefault(p => p.CellPhoneAllowance);
                if (cell != null && user.HumanResources != null)
                {
                    var reportItem = new PaysaucePayrollReportItem
                    {
                        IRDNO = user.UserId,
                        Name = string.IsNullOrEmpty(user.LegalName) ? user.FirstName + " " + user.LastName : user.LegalName,
                        Code = cell,
                        PayrollCode = cell.ToString(),
                        Factor = string.Empty,
                        Allowance = "CELL",
                        Date = maximumDate,
                    };

                    reportItem.Total = user.HumanResources.OnPhonePlan
                        ? (travelHours > 40 ? 2 : travelHours > 0 ? 1 : 0)
                        : 0;
                    if (reportItem.Total > 0)
                    {
                        reportItems.Add(reportItem);
                    }
                }

                // The mileage row uses the first code flagged Mileage and the range total rounded
                // to one decimal, so 12.34 becomes 12.3.
                var mile = payrollCodes.FirstOrDefault(p => p.Mileage);
                if (mileage > 0 && mile != null)
                {
                    var reportItem = new PaysaucePayrollReportItem
                    {
                        IRDNO = user.UserId,
                        Name = string.IsNullOrEmpty(user.LegalName) ? user.FirstName + " " + user.LastName : user.LegalName,
                        Code = mile,
                        PayrollCode = mile.ToString(),
                        Factor = string.Empty,
                        Allowance = "Mileage",
                        Total = (float)Math.Round(mileage, 1),
                        Date = maximumDate,
                    };

                    reportItems.Add(reportItem);
                }
            }

            // Merge expenses
            var expenses = await this.GetPayrollExpensesAsync(minimumDate, maximumDate);
            // Each expense returned for the range adds a row dated at maximumDate, with the
            // approved amount as Total. These rows set no Code or PayrollCode.
            foreach (var expense in expenses)
            {
                var reportItem = new PaysaucePayrollReportItem
                {
                    IRDNO = expense.User.UserId,
                    Name = expense.User.FirstName + " " + expense.User.LastName,
                    Date = maximumDate,
                    Factor = "Reimbursement",
                    Total = (double)expense.ApprovedAmount,
                    ExpenseId = expense.Id
                };

                reportItems.Add(reportItem);
            }

            // The final filter drops every row whose Factor is "PL", whatever its source, after
            // all rows have been built.
            return reportItems.Where(p => p.Factor != "PL").ToList();
        }

        #endregion
    }
}

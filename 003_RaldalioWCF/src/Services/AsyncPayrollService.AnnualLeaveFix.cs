/*
 * Spends a leave balance, converted to hours, across a staff member's scheduled appointments in
 * the adjustment's date range, earliest first. Appointments the balance covers stay as they are.
 * The first one it only partly covers is split, and any later ones are moved to the unpaid
 * appointment type. Changes are only tracked on the passed context, not saved here. Touched
 * appointment ids are appended to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : Raldalio.WCF.Contracts.IAsyncPayrollContract
    {
        
        private async Task FixAnnualLeaveProportionalAsync(Raldalio.Data.RaldalioDevDB context, Raldalio.Entity.Items.LeaveAdjustment adjustment, double averageHoursPerWeek, int unpaidTypeId, List<int> updatedAppointmentIds)
        {
            var userId = adjustment.UserId;
            var rangeStart = adjustment.LastUpdated;
            var rangeEnd = adjustment.UpdatedTo;
            // Only appointments lying wholly inside the range count; cancelled ones and recurrence
            // pattern masters are excluded, and start order decides which appointments the balance
            // covers first.
            var appointments = await context.Appointments.Include(p => p.AppointmentType).Where(p => p.StaffId == userId && p.AppointmentType.Type.HasFlag(Raldalio.Shared.Enums.Appointments.SubAppointmentType.Scheduled) && p.Status != Raldalio.Shared.Enums.Appointments.AppointmentStatus.Canceled && p.RecurrenceType != Raldalio.Shared.Enums.Appointments.RecurrenceType.Pattern && p.Start >= rangeStart && p.End <= rangeEnd).OrderBy(p => p.Start).ToListAsync();
            Raldalio.Entity.Entity.LeaveBalanceEntity balance = await context.LeaveBalances.FirstOrDefaultAsync(b => b.Id == adjustment.LeaveBalanceId);
            // Without a matching balance no appointment is changed.
            if (balance != null)
            {
                // The sequence holds the adjustment only when Entitlement is set, so its earned
                // and accrued amounts are added at most once, or not at all.
                using (IEnumerator<Raldalio.Entity.Items.LeaveAdjustment> enumerator = (adjustment.Entitlement ? new[] { adjustment } : Enumerable.Empty<Raldalio.Entity.Items.LeaveAdjustment>()).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Raldalio.Entity.Items.LeaveAdjustment calculation = enumerator.Current;
                        balance.Earned += calculation.EarnedAdjustment;
                        balance.Accrual += calculation.AccruedAdjustment;
                    }
                }

                // The accrual counts only above 2, rounded to three decimals and never negative;
                // for example, an accrual of 2.4 contributes 0.4 and an accrual of 1.5 contributes
                // 0.
                double num = Math.Max(0.0, Math.Round(balance.Accrual - 2.0, 3));
                // The result is an hours budget, because it is compared with appointment durations
                // in hours below.
                double num2 = (balance.Earned + num) * averageHoursPerWeek;
                foreach (Raldalio.Entity.Entity.AppointmentEntity item in appointments)
                {
                    double totalHours = item.Duration.TotalHours;
                    // An appointment the remaining budget fully covers keeps its type and reduces
                    // the budget.
                    if (num2 >= totalHours)
                    {
                        num2 -= totalHours;
                        continue;
                    }

                    if (num2 >= 0.25)
                    {
                        // The leftover is rounded down to whole quarter hours and turned into
                        // minutes; for example, 1.6 hours gives 6 quarters, or 90 minutes, and a
                        // 3-hour appointment keeps 90 minutes unpaid.
                        double num3 = Math.Floor(num2 / 0.25) * 0.25 * 60.0;
                        double num4 = item.Duration.TotalMinutes - num3;
                        // A split happens only when both pieces would last at least 15 minutes;
                        // otherwise the whole appointment becomes unpaid.
                        if (num3 >= 15.0 && num4 >= 15.0)
                        {
                            DateTime dateTime = item.Start.AddMinutes(num3);

                            // The copy is the unpaid tail: it starts at the split point and keeps
                            // the original end and the appointment's details.
                            Raldalio.Entity.Entity.AppointmentEntity appointmentCopy = new
                                Raldalio.Entity.Entity.AppointmentEntity
                                {
                                    Id = 0,
                                    Start = dateTime,
                                    End = item.End,
                                    StaffId = item.StaffId,
                                    ClientId = item.ClientId,
                                    AppointmentTypeId = unpaidTypeId,
                                    Location = item.Location,
                                    Note = item.Note,
                                    Status = item.Status,
                                    RecurrenceInfo = string.Empty,
                                    RecurrenceType = Raldalio.Shared.Enums.Appointments.RecurrenceType.None,
                                    OriginalOccurenceStart = item.Start,
                                    OriginalOccerenceEnd = item.End,
                                    CorrectMedicationTakenByClient = item.CorrectMedicationTakenByClient,
                                    MedicationTakenByClientComment = item.MedicationTakenByClientComment,
                                    UsedHopCard = item.UsedHopCard,
                                    Extras = item.Extras,
                                    Mileage = item.Mileage,
                                    MileageNotes = item.MileageNotes,
                                    InternalNotes = item.InternalNotes,
                                    ServiceLineId = item.ServiceLineId,
                                    HistoryId = item.HistoryId,
                                    RecurrenceIndex = 0,
                                    RecurrenceId = string.Empty,
                                    PatternId = null
                                };
                            // The original is shortened to the covered part, so the two pieces
                            // meet without overlap.
                            item.End = dateTime;
                            context.Appointments.Add(appointmentCopy);
                            // The new appointment has no id until the context is saved, so 0 is
                            // recorded for it.
                            updatedAppointmentIds.Add(0);
                        }
                        else
                        {
                            item.AppointmentTypeId = unpaidTypeId;
                            updatedAppointmentIds.Add(item.Id);
                        }

                        // The budget is used up after the partial appointment, so every later
                        // appointment goes to the last branch.
                        num2 = 0.0;
                    }
                    else
                    {
                        // Less than a quarter hour remains, so the whole appointment becomes
                        // unpaid.
                        item.AppointmentTypeId = unpaidTypeId;
                        updatedAppointmentIds.Add(item.Id);
                    }
                }
            }
        }
    }
}

/*
 * Computes roster and invoicing figures from appointments. CalculateRosterHoursByAppointment works
 * only on the lists it is given. Each of the other three methods opens its own database context.
 * Each leaves out cancelled appointments and those whose RecurrenceType is Weekly or Fortnightly,
 * and works only with client-flagged types. GetSILInvoicingAppointmentsInPeriod and
 * CalculateHoursByService can also move appointments to ReadyToInvoice and save that change, so
 * calling them alters what later queries return.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using RecurrenceOption = Raldalio.Shared.Enums.Appointments.RecurrenceType;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : Raldalio.WCF.Contracts.IAppointmentContract
    {
        /// <summary>
        /// Totals appointment hours over [start, end) one roster week at a time. Each appointment
        /// is counted in the week holding its start, so one that spans a week boundary is counted
        /// once. The isStaff argument is never read.
        /// </summary>
        public Raldalio.Entity.Items.RosterInformation CalculateRosterHoursByAppointment(
            bool isStaff,
            Raldalio.Entity.Items.ServiceDocument document,
            List<Raldalio.Entity.Items.Appointment> appointments,
            DateTime start,
            DateTime end)
        {
            var roster = new Raldalio.Entity.Items.RosterInformation();

            // The loop makes one pass per seven days. For example, start Monday the 1st and end
            // Monday the 15th give two passes. The last pass still covers a full week even when
            // end falls inside it, because appointments are filtered against endTime rather than
            // end.
            while (start < end)
            {
                // The window ends at 23:59 on the sixth day after start. For example, a start of
                // Monday 00:00 gives an endTime of Sunday 23:59:00.
                var endTime = start.AddDays(6).AddHours(23).AddMinutes(59);

                if (document != null)
                {
                    // Planned figures are added once per pass, not once overall. For example,
                    // three passes with WeeklyHours 10 and AnnualAllocation 2 give PlannedHours
                    // 36.
                    roster.PlannedHours += document.WeeklyHours;
                    roster.PlannedHours += document.AnnualAllocation;
                    roster.PlannedCoordinationHours += document.CoordinationHours;
                    // This is recomputed from the running totals on each pass, so after the last
                    // pass it equals all planned hours minus all planned coordination hours.
                    roster.PlannedSLFHours = roster.PlannedHours - roster.PlannedCoordinationHours;
                    roster.ReviewDate = roster.ReviewDate;
                }
                else
                {
                    // Without a service document the planned figures stay at zero and only this
                    // flag is set.
                    roster.ServiceEndsMidPeriod = true;
                }

                var filtered = appointments.Where(
                    p => p.Start >= start && p.Start <= endTime);

                foreach (var entity in filtered)
                {
                    // Only Client or NonClient types enter this hour breakdown. The mileage,
                    // payable, claimable and cancelled totals further down sit outside this check
                    // and see every appointment in the window.
                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Client) || entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClient))
                    {
                        roster.TotalHours += (float)entity.Duration.TotalHours;

                        if (entity.Status == AppointmentStatus.Accepted)
                        {
                            roster.TotalAcceptedHours += (float)entity.Duration.TotalHours;
                        }
                        // A new LookupService is created and queried for each counted appointment.
                        // The range runs from one month before the current pass start to one month
                        // after the overall end.
                        var service = new LookupService();

                        // Only dates are compared, so the holiday test depends on the day the
                        // appointment starts, whatever its time or length.
                        if (service.GetPublicHolidayDates(start.Date.AddMonths(-1), end.Date.AddMonths(1)).Any(p => p.Date == entity.Start.Date))
                        {
                            roster.PublicHolidayHours += (float)entity.Duration.TotalHours;
                            roster.PublicHolidayAppointmentCount += 1;

                            // Holiday hours are split further only for client types: AwakeShift
                            // hours go to the sleepover figure and the rest to worked hours.
                            // Non-client holiday hours stay only in the overall holiday total and
                            // count.
                            if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Client))
                            {
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.AwakeShift))
                                {
                                    roster.PublicHolidaySleepoverHours += (float)entity.Duration.TotalHours;
                                }
                                else
                                {
                                    roster.PublicHolidayWorkedHours += (float)entity.Duration.TotalHours;
                                }
                            }
                        }

                        // A type carrying both Client and NonClient flags is handled as client
                        // here, so it never adds to NonClientHours.
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Client))
                        {
                            roster.ClientHours += (float)entity.Duration.TotalHours;

                            if (entity.Status == AppointmentStatus.Accepted)
                            {
                                roster.AcceptedClientHours += (float)entity.Duration.TotalHours;
                            }

                            // Coordination appointments never add to SLFHours. The three sub-flags
                            // below are tested independently, so one appointment can add to
                            // several of them.
                            if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Coordination))
                            {
                                roster.CoordinationHours += (float)entity.Duration.TotalHours;

                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.OfficeMeeting))
                                {
                                    roster.OfficeCoordinationHours += (float)entity.Duration.TotalHours;
                                }
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.SiteVisit))
                                {
                                    roster.VisitCoordinationHours += (float)entity.Duration.TotalHours;
                                }
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.SLFReview))
                                {
                                    roster.CoordinatorReviewHours += (float)entity.Duration.TotalHours;
                                }

                                // This also depends on the staff member's role, so entity.Staff
                                // and its Role must be loaded for every client coordination
                                // appointment.
                                if (entity.Staff.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.UserNoCoordinator)
                                    && entity.AppointmentType.Type.HasFlag(SubAppointmentType.SLFReview))
                                {
                                    roster.SLFReviewHours += (float)entity.Duration.TotalHours;
                                }
                            }
                            else
                            {
                                // AwakeShift client hours are tallied as sleepover and counted.
                                // Both sleepover and support hours then feed SLFHours.
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.AwakeShift))
                                {
                                    roster.SleepoverHours += (float)entity.Duration.TotalHours;
                                    roster.SleepoverAppointmentCount++;
                                }
                                else
                                {
                                    roster.SupportHours += (float)entity.Duration.TotalHours;
                                }

                                roster.SLFHours += (float)entity.Duration.TotalHours;
                            }
                        }
                        else
                        {
                            roster.NonClientHours += (float)entity.Duration.TotalHours;

                            if (entity.Status == AppointmentStatus.Accepted)
                            {
                                roster.AcceptedNonClientHours += (float)entity.Duration.TotalHours;
                            }
                        }
                    }

                    // Mileage is summed for every appointment in the window, whatever its type.
                    roster.Mileage += entity.Mileage;

                    // Payable hours take NonClient types and claimable hours take Client types, so
                    // a type with both flags adds to both.
                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClient))
                    {
                        roster.PayableHours += (float)entity.Duration.TotalHours;
                    }

                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Client))
                    {
                        roster.ClaimableHours += (float)entity.Duration.TotalHours;
                    }

                    // Cancellation is read from the type flag, not from Status. Such hours are
                    // still in the earlier totals when the type also has Client or NonClient.
                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Cancelled))
                    {
                        roster.CancelledHours += (float)entity.Duration.TotalHours;
                    }
                }

                start = start.AddDays(7);
            }

            return roster;
        }

        /// <summary>
        /// Returns time periods, highest Id first, that wholly contain at least one pending client
        /// appointment of the service line starting before maxDate. It adds up to two periods just
        /// below the lowest matched Id.
        /// </summary>
        public List<Raldalio.Entity.Items.TimePeriod> GetSILInvoicingPeriods(int serviceLineId, DateTime maxDate)
        {
            var entities = new List<Raldalio.Entity.Items.TimePeriod>();

            using (var context = DbContextFactory.Create())
            {
                // Here pending means a ProcessingStatus of ReadyToInvoice or Active.
                var appointments = context.Appointments
                    .Include(p => p.AppointmentType)
                    .Where(
                        p =>
                        p.Start < maxDate &&
                        p.RecurrenceType != RecurrenceOption.Weekly &&
                        p.RecurrenceType != RecurrenceOption.Fortnightly &&
                        p.Status != AppointmentStatus.Cancelled &&
                        p.ServiceLineId == serviceLineId &&
                        p.AppointmentType.Type.HasFlag(SubAppointmentType.Client) &&
                        (p.ProcessingStatus == AppointmentProcessingStatus.ReadyToInvoice || p.ProcessingStatus == AppointmentProcessingStatus.Active)).ToList();

                // Every time period is loaded and matched in memory. A period qualifies only if
                // some appointment lies wholly inside it, so an appointment crossing a period
                // boundary selects neither period.
                entities = context.TimePeriods.ToList()
                    .Where(p => appointments.Any(c => c.Start >= p.Start && c.End <= p.End))
                    .Select(p => Mapper.MapTimePeriod(p)).ToList();

                // When nothing matched, the result is empty and no earlier periods are added.
                if (entities.Count > 0)
                {
                    // For example, a lowest matched Id of 10 adds the periods with Id 9 and 8,
                    // where they exist. These cannot duplicate matched periods because they lie
                    // below the minimum.
                    var minPeriod = entities.Min(p => p.Id);
                    entities.AddRange(context.TimePeriods.Where(p => p.Id < minPeriod && p.Id >= (minPeriod - 2)).ToList().Select(p => Mapper.MapTimePeriod(p)));
                }
            }

            return entities.OrderByDescending(p => p.Id).ToList();
        }

        /// <summary>
        /// Returns client appointments of the service line that start strictly between min and max.
        /// Before mapping, it moves any Active ones to ReadyToInvoice, so the returned items
        /// already show the new status.
        /// </summary>
        public List<Raldalio.Entity.Items.Appointment> GetSILInvoicingAppointmentsInPeriod(int serviceLineId, DateTime min, DateTime max)
        {
            var entities = new List<Raldalio.Entity.Items.Appointment>();

            using (var context = DbContextFactory.Create())
            {
                // Unlike the other two queries, this one has no processing-status filter, so
                // appointments in any processing status are returned. Only Active ones are
                // changed.
                var appointmentEntities = context.Appointments
                    .Include(p => p.AppointmentType)
                    .Where(
                        p =>
                        p.Start < max && p.Start > min &&
                        p.ServiceLineId == serviceLineId &&
                        p.RecurrenceType != RecurrenceOption.Weekly &&
                        p.RecurrenceType != RecurrenceOption.Fortnightly &&
                        p.Status != AppointmentStatus.Cancelled &&
                        p.AppointmentType.Type.HasFlag(SubAppointmentType.Client)).ToList();

                foreach (var appointment in appointmentEntities)
                {
                    if (appointment.ProcessingStatus == AppointmentProcessingStatus.Active)
                    {
                        appointment.ProcessingStatus = AppointmentProcessingStatus.ReadyToInvoice;
                    }
                }

                // Saving happens inside the using block and before mapping, so the status change
                // is persisted even if the caller never uses the result.
                context.SaveChanges();

                entities = appointmentEntities.Select(p => Mapper.MapAppointment(p, true)).ToList();
            }

            return entities;
        }

        /// <summary>
        /// Sums the hours of client-type appointments for client id on the service line, for start
        /// times in [minimum, maximum). The query keeps only Active or ReadyToInvoice processing
        /// status.
        /// </summary>
        public float CalculateHoursByService(int id, int serviceLineId, bool acceptedOnly, DateTime minimum, DateTime maximum)
        {
            float hours = 0;

            using (var context = DbContextFactory.Create())
            {
                var appointments = context.Appointments
                    .Include(p => p.AppointmentType)
                    .Where(
                        p => p.ClientId == id &&
                        p.Start < maximum && p.Start >= minimum &&
                        p.RecurrenceType != RecurrenceOption.Weekly &&
                        p.RecurrenceType != RecurrenceOption.Fortnightly &&
                        p.Status != AppointmentStatus.Cancelled &&
                        p.ServiceLineId == serviceLineId &&
                        (p.ProcessingStatus == AppointmentProcessingStatus.Active || p.ProcessingStatus == AppointmentProcessingStatus.ReadyToInvoice)).ToList();

                foreach (var appointment in appointments)
                {
                    // The client-type test runs in memory after loading, so other types are
                    // fetched but skipped.
                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Client))
                    {
                        // With acceptedOnly, only appointments whose Status is Approved count, and
                        // each one counted is marked ReadyToInvoice. For example, Approved
                        // appointments of 1.5 h and 2 h give 3.5, while one that is Active but not
                        // Approved adds nothing and stays Active.
                        if (acceptedOnly)
                        {
                            if (appointment.Status == AppointmentStatus.Approved)
                            {
                                hours += (float)appointment.Duration.TotalHours;
                                appointment.ProcessingStatus = AppointmentProcessingStatus.ReadyToInvoice;
                            }
                        }
                        else
                        {
                            // Without acceptedOnly, every client appointment counts and no status
                            // is changed, so SaveChanges below has nothing from this loop to
                            // write.
                            hours += (float)appointment.Duration.TotalHours;
                        }
                    }
                }

                context.SaveChanges();
            }

            return hours;
        }
    }
}

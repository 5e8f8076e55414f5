/*
 * Totals appointment durations into roster summaries per service line, over either the
 * Monday-to-Sunday week of a date or a stored time period that contains it. CalculateRosterHours
 * works on appointments the caller passes in, groups them by service line and builds one summary
 * for each line. CalculateRosterHoursByService loads one service line and its appointments from
 * the database itself. Both methods pick the period and filter appointments to it. They then walk
 * the period in seven-day steps, adding planned hours once per step and sorting each appointment
 * in that step into hour buckets by its type flags and status.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using Raldalio.Utilities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : IAppointmentContract
    {
        /// <summary>
        /// Calcluates Staff Roster Hours for each service line of the given appointments
        /// </summary>
        /// <param name="id">Id stored on each result</param>
        /// <param name="date">Date inside the period to calculate</param>
        /// <param name="appointments">Appointments list</param>
        /// <param name="weekly">Use the week of the date instead of the stored time period</param>
        /// <returns>Returns the roster information for each service line</returns>
        public List<RosterInformation> CalculateRosterHours(int id, DateTime date, List<Appointment> appointments , bool weekly = true)
        { 
            // The date is copied to a local so the period query and the week arithmetic below read
            // the same value.
            var startDate = date;
            List<RosterInformation> rosterInformation = new List<RosterInformation>();
            // The context is only queried when weekly is false, to look up a stored TimePeriod; in
            // weekly mode it is opened and left unused.
            using (var db = DbContextFactory.Create())
            {
                        // Created once and reused for every service line. In weekly mode its Start
                        // and End are rewritten on each pass with the same values, and in
                        // stored-period mode it is replaced by the matching row.
                        TimePeriodEntity period = new TimePeriodEntity();

                        ServicesService services = new ServicesService();
                         
                        List<ServiceLine> selectedStaffServiceLines = new List<ServiceLine>();
                        // Picks one ServiceLine per distinct Id, in order of first appearance.
                        // Appointments with no service line form their own group under a null key,
                        // so a null entry can appear in the list. For a null appointments argument
                        // the list stays null; for an empty list no groups form and the result
                        // comes back empty.
                        selectedStaffServiceLines = appointments != null ? appointments.Select(a => a.ServiceLine).GroupBy(p=>p?.Id).Select(p=>p.FirstOrDefault()).ToList() : null;
                        // Only a null appointments argument reaches this early return. Its result
                        // is the empty list created above.
                        if (selectedStaffServiceLines == null)
                        {

                            return rosterInformation;
                        }
                        // Each pass produces exactly one RosterInformation, so the result has one
                        // entry per distinct service line found above.
                        foreach (var serviceLine in selectedStaffServiceLines)
                        {


                            // Every counter starts at its default, and the loops below only ever
                            // add to it.
                            RosterInformation ri = new RosterInformation();
                            // Matches on ServiceLineId rather than on the navigation object. When
                            // serviceLine is null, the comparison is made against a null Id.
                            List<Appointment> appointments1 = appointments.Where(p => p.ServiceLineId == serviceLine?.Id).ToList();
                            // When weekly is false, the stored TimePeriod containing the date is
                            // used, and its Start and End bounds are both inclusive. When none
                            // holds the date, the period stays empty and nothing is counted.
                            if (!weekly)
                            {
                               // The query applies no ordering, so if several stored periods
                               // contain the date, the first row the database returns is used.
                               period = db.TimePeriods.Where(p => (startDate >= p.Start) && (startDate <= p.End)).FirstOrDefault() ?? period;
                            }
                            else
                            {
                                // Moves back to Monday and strips hours and minutes. For a
                                // Wednesday at 14:30, DayOfWeek is 3, (3 + 6) % 7 is 2, and the
                                // start becomes that Monday at 00:00. A Sunday gives (0 + 6) % 7 =
                                // 6, so it goes back six days. Seconds and smaller parts of the
                                // date are not removed.
                                period.Start = startDate.AddDays(-(((int)startDate.DayOfWeek + 6) % 7)).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute); //Monday tobe first day of the week 
                            // Uses the same Monday offset plus six days, then sets the time to
                            // 23:59. For the Wednesday example, -2 + 6 moves forward four days,
                            // giving Sunday at 23:59.
                            period.End = startDate.AddDays(-(((int)startDate.DayOfWeek + 6) % 7) + 6).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute).AddHours(23).AddMinutes(59);
                        }
                        // Both period bounds are inclusive, and only an appointment's Start is
                        // tested, so an appointment that begins inside the period counts in full
                        // even if it ends after it.
                        appointments1 = appointments1.Where(p => p.Start >= period.Start && p.Start <= period.End).ToList();
                            ri.Id = id;
                            // The loop below reads its bounds from this mapped copy, not from the
                            // entity.
                            ri.Period = Mapper.MapTimePeriod(period);
                            // A null service line comes from the group of appointments that have
                            // no service line.
                            if (serviceLine != null)
                            {

                                ri.ServiceTypeId = serviceLine.ServiceTypeId;
                                ri.ServiceType = serviceLine.ServiceType.ToString();
                            }
                            else
                            {
                                // Zero and "No Service" mark the summary for appointments that
                                // have no service line.
                                ri.ServiceTypeId = 0;
                                ri.ServiceType = "No Service";
                            }
                            // With a weekly period this loop runs once, from Monday 00:00 to
                            // Sunday 23:59. A stored period is walked in seven-day chunks from its
                            // Start. If Start is not earlier than End, the loop never runs and
                            // every total stays zero.
                            DateTime start = ri.Period.Start;
                            // For each week return info
                            while (start < ri.Period.End)
                            {

                                // Planned hours are added once per seven-day step, so they scale
                                // with the number of weeks in the period.
                                if (serviceLine != null)
                                    {
                                        ri.PlannedHours = ri.PlannedHours + (serviceLine.CurrentHours);
                                        ri.PlannedCoordinationHours = ri.PlannedCoordinationHours + serviceLine.CurrentCoordinationHours;
                                        // Recomputed from the running totals on every step, so
                                        // after the last step it equals total planned hours minus
                                        // total planned coordination hours. Example: CurrentHours
                                        // 10 and CurrentCoordinationHours 2 over two steps give
                                        // 20, 4 and 16.
                                        ri.PlannedSLFHours = ri.PlannedHours - ri.PlannedCoordinationHours;
                                        ri.ReviewDate = ri.ReviewDate;
                                        }
                                        else
                                        {
                                            // Set on every step when there is no service line, so
                                            // planned hours stay zero for that summary.
                                            ri.ServiceEndsMidPeriod = true;
                                        }
                                        // The chunk ends six days, 23 hours and 59 minutes after
                                        // it starts. The last chunk of a stored period can reach
                                        // past the period End, but appointments outside the period
                                        // were already removed above.
                                        var weekEnd = start.AddDays(6).AddHours(23).AddMinutes(59);

                                        // Appointments are assigned to a chunk by their Start
                                        // only, with both ends inclusive.
                                        foreach (var entity in appointments1.Where(p => p.Start >= start && p.Start <= weekEnd))
                                        {
                                          // Only appointments carrying ClientAccepted or
                                          // ClientProposed enter the detailed breakdown. Mileage
                                          // and the payable, claimable, cancelled and
                                          // did-not-attend totals below are counted for every
                                          // appointment in the chunk.
                                          if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted) || entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientProposed))
                                          {

                                            // Every bucket adds the appointment's full Duration in
                                            // hours as a float. For example, 90 minutes adds 1.5.
                                            ri.TotalHours = ri.TotalHours + (float)entity.Duration.TotalHours;

                                            // Any status other than Unknown is treated as
                                            // accepted.
                                            if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                                            {
                                                ri.TotalAcceptedHours = ri.TotalAcceptedHours + (float)entity.Duration.TotalHours;
                                            }
                                            //PublicHoliday
                                            ILookupContract to = new LookupService();
                                            // A new LookupService is created for every appointment
                                            // and asked for holidays from the appointment's start
                                            // date to its end date. If any entry is named "Public
                                            // Holiday", the whole duration counts. So an overnight
                                            // appointment that starts on a holiday and ends the
                                            // next day adds all of its hours.
                                            if (to.GetPublicHolidayDates(entity.Start.Date, entity.End.Date).Any(p => p.Name == "Public Holiday"))
                                            {
                                                ri.PublicHolidayHours = ri.PublicHolidayHours + (float)entity.Duration.TotalHours;
                                                ri.PublicHolidayAppointmentCount += 1;
                                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                                                {
                                                    ri.PublicHolidayWorkedHours = ri.PublicHolidayWorkedHours + (float)entity.Duration.TotalHours;
                                                }
                                            }


                                            // Appointments in this detailed block that lack
                                            // ClientAccepted carry only ClientProposed. These go
                                            // to the leave and non-client branch further down.
                                            if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                                            {
                                                
                                                    ri.ClientHours = ri.ClientHours + (float)entity.Duration.TotalHours;
                                                    if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                                                    {
                                                        ri.AcceptedClientHours = ri.AcceptedClientHours + (float)entity.Duration.TotalHours;
                                                    }

                                                // Coordination appointments count only toward the
                                                // coordination buckets. They never count toward
                                                // SLFHours, support hours or sleepover hours.
                                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClient))
                                                {
                                                    ri.CoordinationHours = ri.CoordinationHours + (float)entity.Duration.TotalHours;
                                                    // The office, visit and report checks are
                                                    // independent of each other. An appointment with
                                                    // several of these flags adds its hours to each
                                                    // matching bucket.
                                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationOffice))
                                                    {
                                                        ri.OfficeCoordinationHours += (float)entity.Duration.TotalHours;
                                                    }
                                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationVisit))
                                                    {
                                                        ri.VisitCoordinationHours += (float)entity.Duration.TotalHours;
                                                    }
                                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClientReport))
                                                    {
                                                        ri.CoordinatorReviewHours = ri.CoordinatorReviewHours + (float)entity.Duration.TotalHours;
                                                    }
                                                    // The appointment's Staff and its Role must be
                                                    // loaded. Appointments passed in from outside need
                                                    // that navigation data populated, or this line
                                                    // fails.
                                                    if (entity.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.ServiceLineCoordinator) && entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClientReport))
                                                    {
                                                        ri.SLFReviewHours = ri.SLFReviewHours + (float)entity.Duration.TotalHours;
                                                    }
                                                }
                                                else
                                                {
                                                    // A non-coordination client appointment counts as
                                                    // either sleepover or support, never both. Both
                                                    // kinds then add to SLFHours on the next lines.
                                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.SleepOver))
                                                    {
                                                        ri.SleepoverHours = ri.SleepoverHours + (float)entity.Duration.TotalHours;
                                                        ri.SleepoverAppointmentCount++;
                                                    }
                                                    else
                                                    {
                                                        ri.SupportHours = ri.SupportHours + (float)entity.Duration.TotalHours;

                                                    }
                                                    // SLFHours therefore equals SleepoverHours plus
                                                    // SupportHours, summed over the accepted
                                                    // non-coordination appointments.
                                                    ri.SLFHours = ri.SLFHours + (float)entity.Duration.TotalHours;
                                                }
                                            }
                                            else
                                            {
                                                // This branch is only reached for appointments that
                                                // are proposed but not accepted, because the
                                                // enclosing check lets in only these two client
                                                // flags.
                                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClientLeave))
                                                {
                                                    ri.LeaveHours = ri.LeaveHours + (float)entity.Duration.TotalHours;
                                                }
                                                else
                                                {

                                                        ri.NonClientHours = ri.NonClientHours + (float)entity.Duration.TotalHours;
                                                }
                                                // Accepted leave and accepted non-client hours
                                                // follow the same split as the lines above, but
                                                // count only when the status is not Unknown.
                                                if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                                                {
                                                    if (!entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClientLeave))
                                                    {
                                                            ri.AcceptedNonClientHours = ri.AcceptedNonClientHours + (float)entity.Duration.TotalHours;
                                                }
                                                    else
                                                    {
                                                            ri.AcceptedLeaveHours = ri.AcceptedLeaveHours + (float)entity.Duration.TotalHours;
                                                }
                                            }


                                        }
                                          }

                                        // Mileage is added for every appointment in the chunk,
                                        // whatever its type.
                                        ri.Mileage = ri.Mileage + entity.Mileage;
                                    // Payable and claimable hours are tested separately, so an
                                    // appointment carrying both flags adds its hours to both
                                    // totals.
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientProposed))
                                    {
                                        ri.PayableHours = ri.PayableHours + (float)entity.Duration.TotalHours;
                                    }
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                                    {
                                        ri.ClaimableHours = ri.ClaimableHours + (float)entity.Duration.TotalHours;
                                    }
                                    // Cancellation and did-not-attend are flag checks on the
                                    // appointment type and do not depend on the appointment's
                                    // status.
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Cancellation))
                                        {
                                            ri.CancelledHours = ri.CancelledHours + (float)entity.Duration.TotalHours;
                                        }
                                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.StaffDidNotAttend))
                                        {
                                            ri.StaffDidNotAttend = ri.StaffDidNotAttend + (float)entity.Duration.TotalHours;
                                        }
                                    }

                                // Moves to the next seven-day chunk. The loop stops once the chunk
                                // start is no longer earlier than the period End.
                                start = start.AddDays(7);
                            }
                            // The summary is added after all of its chunks have been processed.
                            rosterInformation.Add(ri);
                        }
                
                return rosterInformation;
            }
        }
        /// <summary>
        /// Calcluates Staff Roster Hours for a startDate based on the service
        /// </summary>
        /// <param name="id">Id stored on the result</param>
        /// <param name="date">Date inside the period to calculate</param>
        /// <param name="serviceLineId">Service line whose appointments are counted</param>
        /// <param name="weekly">Use the week of the date instead of the stored time period</param>
        /// <returns>Returns the roster information for the service line</returns>
        public RosterInformation CalculateRosterHoursByService(int id, DateTime date, int serviceLineId,bool weekly = true)
        {
            // The parameters are copied to locals, which the Entity Framework queries below then
            // use.
            var startDate = date;
            var servicelineId = serviceLineId;
            RosterInformation rosterInformation = new RosterInformation();
            using (var db = DbContextFactory.Create())
            {
                // When no stored period contains the date, this empty entity is kept as the
                // period.
                TimePeriodEntity period = new TimePeriodEntity();

                if (!weekly)
                {
                    // As in CalculateRosterHours, both bounds are inclusive and no ordering is
                    // applied. If several periods contain the date, the first row returned is
                    // used.
                    period = db.TimePeriods.Where(p => (startDate >= p.Start) && (startDate <= p.End)).FirstOrDefault() ?? period;
                }
                else
                {
                    // This is the same Monday-based week arithmetic as in CalculateRosterHours. A
                    // Wednesday at 14:30 gives Monday at 00:00 as the start and Sunday at 23:59 as
                    // the end.
                    period.Start = startDate.AddDays(-(((int)startDate.DayOfWeek + 6) % 7)).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute); //Monday tobe first day of the week 
                    period.End = startDate.AddDays(-(((int)startDate.DayOfWeek + 6) % 7) + 6).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute).AddHours(23).AddMinutes(59);
                }
                // Returns null when no row has this Id. The service type is loaded eagerly so that
                // its Name can be read below.
                var selectedStaffServiceLines = db.ServiceLines.Include(p => p.ServiceType).Where(p => p.Id == servicelineId).SingleOrDefault();

                // The type and the staff role are loaded eagerly because the classification reads
                // AppointmentType.Type and Staff.Role.RoleType. Appointments with Cancelled status
                // are excluded in the database query itself.
                var appointments = db.Appointments.Include(p => p.AppointmentType).Include(p => p.Staff.Role).Where(p => p.ServiceLineId == servicelineId && p.Status != Shared.Enums.Appointments.AppointmentStatus.Cancelled).ToList();
                    // The period filter runs in memory after loading. Both bounds are inclusive,
                    // and only Start is compared.
                    appointments = appointments.Where(p => p.Start >= period.Start && p.Start <= period.End).ToList();
                    rosterInformation.Id = id;
                    rosterInformation.Period = Mapper.MapTimePeriod(period);
                    if (selectedStaffServiceLines != null)
                    {

                        rosterInformation.ServiceTypeId = selectedStaffServiceLines.ServiceTypeId;
                        // The label comes from the loaded ServiceType's Name.
                        rosterInformation.ServiceType = selectedStaffServiceLines.ServiceType.Name;
                    }
                    else
                    {
                        rosterInformation.ServiceTypeId = 0;
                        rosterInformation.ServiceType = "No Service";
                    }
                    // A weekly period gives one pass. A stored period gives one pass per seven-day
                    // chunk from its Start. If Start is not earlier than End, the loop does not
                    // run and all totals stay zero.
                    DateTime start = rosterInformation.Period.Start;
                    // For each week return info
                    while (start < rosterInformation.Period.End)
                    {
                        if (selectedStaffServiceLines != null)
                        {
                            // Planned hours accumulate once per chunk, so a four-chunk period adds
                            // CurrentHours four times.
                            rosterInformation.PlannedHours = rosterInformation.PlannedHours + (selectedStaffServiceLines.CurrentHours);
                            rosterInformation.PlannedCoordinationHours = rosterInformation.PlannedCoordinationHours + selectedStaffServiceLines.CurrentCoordinationHours;
                            // Recomputed after each addition, so after the last chunk it holds
                            // total planned hours minus total planned coordination hours.
                            rosterInformation.PlannedSLFHours = rosterInformation.PlannedHours - rosterInformation.PlannedCoordinationHours;
                            rosterInformation.ReviewDate = rosterInformation.ReviewDate;
                            rosterInformation.ServiceTypeId = selectedStaffServiceLines.ServiceTypeId;
                        }
                        // An appointment belongs to the chunk whose inclusive range contains its
                        // Start.
                        var weekEnd = start.AddDays(6).AddHours(23).AddMinutes(59);

                        foreach (var entity in appointments.Where(p => p.Start >= start && p.Start <= weekEnd))
                        {
                          // Only client-accepted or client-proposed appointments enter the
                          // detailed buckets. The totals after this block count every appointment
                          // in the chunk.
                          if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted) || entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientProposed))
                          {

                            rosterInformation.TotalHours = rosterInformation.TotalHours + (float)entity.Duration.TotalHours;

                            if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                            {
                                rosterInformation.TotalAcceptedHours = rosterInformation.TotalAcceptedHours + (float)entity.Duration.TotalHours;
                            }

                            //PublicHoliday
                            ILookupContract to = new LookupService();
                            // A LookupService is created for every appointment. The full duration
                            // counts if any holiday named "Public Holiday" falls between the
                            // appointment's start date and end date.
                            if (to.GetPublicHolidayDates(entity.Start.Date, entity.End.Date).Any(p => p.Name == "Public Holiday"))
                            {
                                rosterInformation.PublicHolidayHours = rosterInformation.PublicHolidayHours + (float)entity.Duration.TotalHours;
                                rosterInformation.PublicHolidayAppointmentCount += 1;
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                                {
                                    rosterInformation.PublicHolidayWorkedHours = rosterInformation.PublicHolidayWorkedHours + (float)entity.Duration.TotalHours;
                                }
                            }


                            // Appointments in this block that lack ClientAccepted are
                            // proposed-only and are counted in the leave and non-client branch
                            // below.
                            if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                            {

                                    rosterInformation.ClientHours = rosterInformation.ClientHours + (float)entity.Duration.TotalHours;
                                    if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                                    {
                                        rosterInformation.AcceptedClientHours = rosterInformation.AcceptedClientHours + (float)entity.Duration.TotalHours;
                                    }

                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClient))
                                {
                                    rosterInformation.CoordinationHours = rosterInformation.CoordinationHours + (float)entity.Duration.TotalHours;
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationOffice))
                                    {
                                        rosterInformation.OfficeCoordinationHours += (float)entity.Duration.TotalHours;
                                    }
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationVisit))
                                    {
                                        rosterInformation.VisitCoordinationHours += (float)entity.Duration.TotalHours;
                                    }
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClientReport))
                                    {
                                        rosterInformation.CoordinatorReviewHours = rosterInformation.CoordinatorReviewHours + (float)entity.Duration.TotalHours;
                                    }
                                    // Staff.Role is available here because it was loaded eagerly
                                    // in the appointment query.
                                    if (entity.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.ServiceLineCoordinator) && entity.AppointmentType.Type.HasFlag(SubAppointmentType.CoordinationClientReport))
                                    {
                                        rosterInformation.SLFReviewHours = rosterInformation.SLFReviewHours + (float)entity.Duration.TotalHours;
                                    }
                                }
                                else
                                {
                                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.SleepOver))
                                    {
                                        rosterInformation.SleepoverHours = rosterInformation.SleepoverHours + (float)entity.Duration.TotalHours;
                                        rosterInformation.SleepoverAppointmentCount++;
                                    }
                                    else
                                    {
                                        rosterInformation.SupportHours = rosterInformation.SupportHours + (float)entity.Duration.TotalHours;

                                    }
                                    // SLFHours adds up sleepover and support hours for accepted
                                    // non-coordination appointments, and coordination appointments
                                    // are left out.
                                    rosterInformation.SLFHours = rosterInformation.SLFHours + (float)entity.Duration.TotalHours;
                                }
                            }
                            else
                            {
                                // Proposed-only appointments are counted here, as leave when they
                                // carry NonClientLeave and as non-client hours otherwise.
                                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClientLeave))
                                {
                                    rosterInformation.LeaveHours = rosterInformation.LeaveHours + (float)entity.Duration.TotalHours;
                                }
                                else
                                {

                                    rosterInformation.NonClientHours = rosterInformation.NonClientHours + (float)entity.Duration.TotalHours;
                                }
                                // Any status other than Unknown counts as accepted. Cancelled
                                // appointments never get this far, because the query excluded
                                // them.
                                if (entity.Status != Shared.Enums.Appointments.AppointmentStatus.Unknown)
                                {
                                    if (!entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClientLeave))
                                    {

                                        rosterInformation.AcceptedNonClientHours = rosterInformation.AcceptedNonClientHours + (float)entity.Duration.TotalHours;
                                    }
                                    else
                                    {

                                        rosterInformation.AcceptedLeaveHours = rosterInformation.AcceptedLeaveHours + (float)entity.Duration.TotalHours;
                                    }
                                }
                            }


                          }

                        // Mileage, payable, claimable, cancellation and did-not-attend totals are
                        // checked for every appointment in the chunk, independently of each other.
                        rosterInformation.Mileage = rosterInformation.Mileage + entity.Mileage;
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientProposed))
                        {
                            rosterInformation.PayableHours = rosterInformation.PayableHours + (float)entity.Duration.TotalHours;
                        }
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ClientAccepted))
                        {
                            rosterInformation.ClaimableHours = rosterInformation.ClaimableHours + (float)entity.Duration.TotalHours;
                        }
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.Cancellation))
                        {
                            rosterInformation.CancelledHours = rosterInformation.CancelledHours + (float)entity.Duration.TotalHours;
                        }
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.StaffDidNotAttend))
                        {
                            rosterInformation.StaffDidNotAttend = rosterInformation.StaffDidNotAttend + (float)entity.Duration.TotalHours;
                        }
                    }

                    // Advancing seven days ends the loop once the next chunk would start at or
                    // after the period End.
                    start = start.AddDays(7);
                }
                return rosterInformation;
            }
        }
    }
}

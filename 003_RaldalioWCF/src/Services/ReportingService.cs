/*
 * Produces the service's reports, mostly as flat lists of report items and once as a single
 * summary item, filled from the database and from the appointment, lookup, user, services and
 * forms services. Each public method stands alone: methods that read the database open a context
 * from DbContextFactory in a using block, run Include-laden queries, then filter, group and sum in
 * memory before mapping rows. The service is created per call, so no state is shared between
 * requests. Most reports only read; the QUAVAVAN and EGL invoicing reports mark the claims they
 * pick up as Pending and save them, so running those reports changes stored data.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.NeedsAndRisk;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// WCF builds a new instance for every call, so fields would not persist between requests;
    /// IncludeExceptionDetailInFaults passes server exception details to the caller in faults, and
    /// ASP.NET compatibility mode is allowed but not required.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ReportingService : IReportingContract
    {
        /// <summary>
        /// Maps each holiday that LookupService returns for the range into a report item, in the
        /// order returned; no database access happens here.
        /// </summary>
        public List<PublicHolidayReportItem> PublicHolidayReport(DateTime minimum, DateTime maximum)
        {
            var publicHolidayReportItems = new List<PublicHolidayReportItem>();

            ILookupContract lookups = new LookupService();
            foreach (var holiday in lookups.GetPublicHolidayDates(minimum, maximum))
            {
                var item = new PublicHolidayReportItem();
                item.Name = holiday.Name;
                item.Date = holiday.Date;
                // A holiday that is not moved off a weekend is kept on its own date.
                item.MondayizedDate = holiday.MondayDate == DateTime.MinValue ? holiday.Date : holiday.MondayDate;

                publicHolidayReportItems.Add(item);
            }

            return publicHolidayReportItems;
        }

        /// <summary>
        /// The id is matched against both StaffId and ClientId, so the same call gives a staff
        /// member's or a client's timesheet. Start must fall within minimum and maximum, both
        /// inclusive, and NoShow appointments are left out while every other status stays. Rows
        /// keep the query's order, as no sorting is applied.
        /// </summary>
        public List<TimesheetReportItem> TimeSheetReport(int id, DateTime minimum, DateTime maximum)
        {
            var reportItems = new List<TimesheetReportItem>();
            using (var db = DbContextFactory.Create())
            { 
                // Client, Staff and AppointmentType are loaded in the same query because the
                // mapping below reads them after the rows are materialised; AppointmentType.Value
                // is read without a null check, so each appointment is expected to have a type.
                var shiftRecords = db.Appointments.Include(p => p.Client).Include(p => p.Staff).Include(p => p.AppointmentType).AsNoTracking()
                                     .Where(p => (p.StaffId == id || p.ClientId == id) && p.Start >= minimum && p.Start <= maximum  && (p.Status != AppointmentStatus.NoShow)).ToList();

                foreach (var item in shiftRecords)
                {
                    var reportItem = new TimesheetReportItem();
                    // Only the time of day is kept for start and end, and Date comes from Start,
                    // so an appointment from 22:00 to 02:00 shows the start's date with StartTime
                    // 22:00 and EndTime 02:00.
                    reportItem.StartTime = item.Start.TimeOfDay;
                    reportItem.EndTime = item.End.TimeOfDay;
                    reportItem.AppointmentType = item.AppointmentType.Value;
                    reportItem.ClientName = item.Client?.FullName;
                    reportItem.StaffName = item.Staff?.FullName;
                    reportItem.Date = item.Start.Date;
                    // Duration is a TimeSpan turned into fractional hours, e.g. 1 hour 30 minutes
                    // becomes 1.5.
                    reportItem.Duration = (float)item.Duration.TotalHours; 
                    reportItem.Mileage = item.Mileage;
                    reportItem.MileageNotes = item.MileageNotes;
                    reportItem.Notes = item.Note;
                    reportItem.MedicationTakenByClientComment = item.MedicationTakenByClientComment;
                    reportItem.CorrectMedicationTakenByClient = item.CorrectMedicationTakenByClient;
                    reportItem.Extras = item.Extras;

                    reportItems.Add(reportItem);

                }        
            }

            return reportItems;
        }

        /// <summary>
        /// Merges archived and live appointments into one list, using the start date of the single
        /// Go date range as the dividing point. Archived rows are read only when minimum is before
        /// that date and live rows only when maximum is after it, so a window of two weeks either
        /// side of the Go date reads both, archived rows first. Each set is filtered on Start
        /// within minimum and maximum, both inclusive.
        /// </summary>
        public List<TimesheetReportItem> TimeSheetDetailReport(DateTime minimum, DateTime maximum)
        {
            var items = new List<TimesheetReportItem>();

            using (var db = DbContextFactory.Create())
            {
                // Single throws when no Go range or more than one exists, so the report needs
                // exactly one; the range is read again for the live check below.
                if (minimum < db.DateRanges.Single(p => p.Type == DateRangeType.Go).StartDate)
                {
                    // Unlike the live query, this one does not drop NoShow appointments;
                    // Client.Parent and Staff.Parent are included so Coordinator and Supervisor
                    // can be filled without further queries.
                    var archived = db.ArcivedAppointments.Include(p => p.Client).Include(p => p.Staff).Include(p => p.AppointmentType).Include(p => p.ServiceType)
                                     .Include(p => p.Client.Parent).Include(p => p.Staff.Parent)
                                     .AsNoTracking()
                                     .Where(p => p.Start >= minimum && p.Start <= maximum)
                                     .ToList();

                    foreach (var item in archived)
                    {
                        var ti = new TimesheetReportItem();

                        ti.StartTime = item.Start.TimeOfDay;
                        ti.EndTime = item.End.TimeOfDay;
                        ti.AppointmentType = item.AppointmentType.Value;
                        // The archived appointment carries its service type directly, while the
                        // live branch reaches it through the service line.
                        ti.ServiceType = item.ServiceType?.Name;
                        ti.ClientName = item.Client?.FullName;
                        ti.StaffName = item.Staff?.FullName;
                        ti.Date = item.Start.Date;
                        ti.Duration = (float)item.Duration.TotalHours;
                        ti.UsedHopCard = item.UsedHopCard;
                        ti.Mileage = item.Mileage;
                        ti.MileageNotes = item.MileageNotes;
                        ti.Notes = item.Note;
                        // Coordinator is the client's parent user and Supervisor the staff
                        // member's parent user; either is null when the appointment, or the user,
                        // lacks that link.
                        ti.Coordinator = item.Client?.Parent?.FullName;
                        ti.Supervisor = item.Staff?.Parent?.FullName;
                        ti.SubType = item.AppointmentType.Type;
                        // These four values are not read from the archived row: every archived
                        // appointment is reported as non-recurring, Processed and Scheduled, and
                        // its medication fields stay unset.
                        ti.RecurrenceType = RecurrenceType.None;
                        ti.RecurrenceInfo = string.Empty;
                        ti.ProcessingStatus = AppointmentProcessingStatus.Processed;
                        ti.AppointmentStatus = AppointmentStatus.Scheduled;

                        items.Add(ti);
                    }
                }

                // The comparison is strict, so a window ending exactly on the Go start date reads
                // no live appointments; the archived check above is strict as well, so a window
                // starting exactly on that date reads no archived ones.
                if (maximum > db.DateRanges.Single(p => p.Type == DateRangeType.Go).StartDate)
                {
                    var appointments = db.Appointments.Include(p => p.Client).Include(p => p.Staff).Include(p => p.AppointmentType)
                                         .Include(p => p.Client.Parent).Include(p => p.Staff.Parent).Include(p => p.ServiceLine.ServiceType)
                                         .AsNoTracking()
                                         .Where(p => p.Start >= minimum && p.Start <= maximum && (p.Status != AppointmentStatus.NoShow))
                                         .ToList();

                    foreach (var item in appointments)
                    {
                        var ti = new TimesheetReportItem();

                        ti.StartTime = item.Start.TimeOfDay;
                        ti.EndTime = item.End.TimeOfDay;
                        ti.AppointmentType = item.AppointmentType.Value;
                        // Both links are null-checked, so an appointment without a service line or
                        // without a service type gets a null ServiceType.
                        ti.ServiceType = item.ServiceLine?.ServiceType?.Name;
                        ti.ClientName = item.Client?.FullName;
                        ti.StaffName = item.Staff?.FullName;
                        ti.Date = item.Start.Date;
                        ti.Duration = (float)item.Duration.TotalHours;
                        ti.UsedHopCard = item.UsedHopCard;
                        ti.Mileage = item.Mileage;
                        ti.MileageNotes = item.MileageNotes;
                        ti.Notes = item.Note;
                        ti.Coordinator = item.Client?.Parent?.FullName;
                        ti.Supervisor = item.Staff?.Parent?.FullName;
                        ti.SubType = item.AppointmentType.Type;
                        ti.RecurrenceInfo = item.RecurrenceInfo;
                        ti.RecurrenceType = item.RecurrenceType;
                        ti.MedicationTakenByClientComment = item.MedicationTakenByClientComment;
                        ti.CorrectMedicationTakenByClient = item.CorrectMedicationTakenByClient;
                        ti.ProcessingStatus = item.ProcessingStatus;
                        ti.AppointmentStatus = item.Status;
                        items.Add(ti);
                    }
                }


            }
            return items;
        }

        /// <summary>
        /// Pairs each client with each staff member who has any appointment with them and passes
        /// the Administrator check, and reports the latest Support Review between the two in the
        /// past 14 days and the earliest in the next 14 days. A pairing row is added even when both
        /// windows are empty, so the list holds every such pairing, not only those with reviews.
        /// </summary>
        public List<SupportReviewReportItem> SupportReviewReport()
        {
            var reviewItems = new List<SupportReviewReportItem>();
            using (var db = DbContextFactory.Create())
            {
                // All Support Review appointments are loaded once, matched on the exact text of
                // the type's Value; the per-pairing window filters below run on this in-memory
                // list.
                var appointments = db.Appointments.AsNoTracking().Where(p => p.AppointmentType.Value == "Support Review").ToList();
                // RoleType is tested with HasFlag, so any role that includes the User flag counts
                // as a client, even if it carries other flags; Parent is loaded for the
                // coordinator name.
                foreach (var client in db.Users.AsNoTracking().Include(p => p.Parent).Where(p => p.Role.RoleType.HasFlag(RoleType.User)).ToList())
                {
                    // A client's bookings without a staff member pair with no one.
                    foreach (var staff in db.Appointments.AsNoTracking().Where(p => p.ClientId == client.Id && p.StaffId != null).Select(o => o.Staff).Distinct().Include(p => p.Role).ToList())
                    {
                        // The staff member's role is checked against Administrator through
                        // EnumUtilities.Missing before a row is made, which is why Role is
                        // included in the staff query.
                        if (EnumUtilities.Missing(staff.Role.RoleType, RoleType.Administrator))
                        {
                            // The past window runs from midnight 14 days ago up to but not
                            // including today's midnight, and the upcoming window from today's
                            // midnight to midnight 14 days on, inclusive. With today as day 10, an
                            // appointment at 00:00 on day 24 falls inside, one at 09:00 on day 24
                            // falls outside, and one earlier today counts as upcoming.
                            var historicalAppointments = appointments.Where(p => p.ClientId == client.Id && p.StaffId == staff.Id && p.Start < DateTime.Today && p.Start >= DateTime.Today.AddDays(-14)).ToList();
                            var upcomingAppointments = appointments.Where(p => p.ClientId == client.Id && p.StaffId == staff.Id && p.Start >= DateTime.Today && p.Start <= DateTime.Today.AddDays(14)).ToList();

                            var item = new SupportReviewReportItem()
                            {
                                ClientName = client.FullName,
                                Coordinator = client.Parent?.FullName,
                                StaffName = staff.FullName
                            };

                            // Review dates stay unset when a window holds no reviews, because Max
                            // and Min on an empty list would throw. The next review is the earliest
                            // upcoming one.
                            if (historicalAppointments.Count > 0)
                            {
                                item.LastReviewDate = historicalAppointments.Max(p => p.Start);
                            }

                            if (upcomingAppointments.Count > 0)
                            {
                                item.NextReviewDate = upcomingAppointments.Min(p => p.Start);
                            }

                            reviewItems.Add(item);
                        }
                    }
                }
            }
            return reviewItems;
        }

        /// <summary>
        /// Reports planned and rostered SLF and coordination hours per service line across all pay
        /// periods touching the window. Each period's completed-hours appointments are grouped by
        /// service line, rostered through CalculateRosterHours, and added into a dictionary keyed
        /// by the line's Id, so a line met in several periods keeps one row. The next period is
        /// looked up from the day after the current one ends, and the walk stops when the lookup
        /// returns null. Whole periods count: with fortnights starting on days 1 and 15, minimum on
        /// day 5 and maximum on day 20 take in days 1 to 28.
        /// </summary>
        public List<CompletedHoursReportItem> CompletedHoursReport(DateTime minimum, DateTime maximum)
        {
            var completedHoursItems = new Dictionary<int, CompletedHoursReportItem>();
            IAppointmentContract appointmentService = new AppointmentService();
            ILookupContract lookups = new LookupService();

            using (var db = DbContextFactory.Create())
            {
                // Each pay period from the one holding minimum to the one holding maximum is
                // rostered on its own, and a service line's hours add up over the periods.
                for (var period = lookups.GetCurrentPeriod(minimum); period != null && period.Start <= maximum; period = lookups.GetCurrentPeriod(period.End.AddDays(1)))
                {
                    // Only the period's start is passed, so the whole period's appointments are
                    // fetched regardless of minimum and maximum; those without a service line are
                    // dropped because hours are grouped by line.
                    var appointments = appointmentService.GetCompletedHoursAppointments(period.Start).Where(p => p.ServiceLine != null).ToList();
                    foreach (var lineAppointments in appointments.GroupBy(p => p.ServiceLine.Id))
                    {
                        var serviceLine = lineAppointments.First().ServiceLine;
                        // Roster hours are worked out for one line from this period's appointments
                        // only; Single expects exactly one result and throws otherwise.
                        var roster = appointmentService.CalculateRosterHours(serviceLine.Id, period.Start, lineAppointments.ToList(), false).Single();

                        CompletedHoursReportItem item;
                        // The first period in which a line appears creates its row, loading the
                        // client by the line's UserId, where Single throws if that user is absent;
                        // later periods only add hours, so Status, EndDate and ServiceType come
                        // from the line as first seen.
                        if (!completedHoursItems.TryGetValue(serviceLine.Id, out item))
                        {
                            var client = db.Users.AsNoTracking().Include(p => p.Parent).Single(p => p.Id == serviceLine.UserId);
                            item = new CompletedHoursReportItem();
                            item.ClientName = client.FullName;
                            item.Coordinator = client.Parent?.FullName;
                            item.CoordinatorId = client.ParentId;
                            item.ServiceType = serviceLine.ServiceType?.Name;
                            item.Status = serviceLine.Status;
                            item.EndDate = serviceLine.End;
                            completedHoursItems.Add(serviceLine.Id, item);
                        }

                        item.SLFPlanned += roster.PlannedSLFHours;
                        item.CoordinationPlanned += roster.PlannedCoordinationHours;
                        item.SLFRostered += roster.SLFHours;
                        item.CoordinationRostered += roster.CoordinationHours;
                    }
                }
            }

            foreach (var item in completedHoursItems.Values)
            {
                // Derived only after every period is added. Example: planned 20 SLF plus 5
                // coordination and rostered 18 plus 4 give TotalPlanned 25, TotalRostered 22,
                // UnusedHours 3 and Percentage 88; rostering beyond plan makes UnusedHours
                // negative and Percentage above 100.
                item.TotalPlanned = item.SLFPlanned + item.CoordinationPlanned;
                item.TotalRostered = item.SLFRostered + item.CoordinationRostered;
                item.UnusedHours = item.TotalPlanned - item.TotalRostered;
                // Rostered as a percentage of planned; a line with nothing planned shows 0.
                item.Percentage = item.TotalPlanned > 0 ? Math.Round(item.TotalRostered / item.TotalPlanned * 100.00, 2) : 0;
            }

            return completedHoursItems.Values.ToList();
        }

        /// <summary>
        /// Builds a coordination row for each active client with appointments in the window. A user
        /// counts as active when TerminationDate is today or later, null, or DateTime.MinValue,
        /// which stands for no date; staff and other roles are loaded but skipped by the User flag
        /// check.
        /// </summary>
        public List<CoordinationHoursReportItem> CoordinationHoursReport(DateTime minimum, DateTime maximum)
        {
            AppointmentService appointmentService = new AppointmentService();
            var items = new List<CoordinationHoursReportItem>();


            using (var db = DbContextFactory.Create())
            {
                var activeUsers = db.Users.AsNoTracking().Include(p => p.Profile).Include(p => p.Role).Include(p => p.Parent).Where(p => DateTime.Today <= p.TerminationDate || p.TerminationDate == null || p.TerminationDate == DateTime.MinValue).ToList();
                foreach (var item in activeUsers)
                {


                    if (item.Role.RoleType.HasFlag(RoleType.User))
                    {
                        // The client's roster over the window, planned by the document of the
                        // client's service line in force at its start. A client with no
                        // appointments in the window gets no row.
                        var appointments = appointmentService.GetAppointmentsByRange(item.Id, minimum, maximum);
                        // The document passed is the first non-null one found by asking each
                        // appointment's service line for the document in force at minimum; if none
                        // is found, null is passed, and a null roster result also yields no row.
                        RosterInformation rosterInfo = appointments.Count == 0 ? null : appointmentService.CalculateRosterHoursByAppointment(false, appointments.Select(p => p.ServiceLine?.GetCurrentServiceDocument(minimum)).FirstOrDefault(p => p != null), appointments, minimum, maximum);
                        if (rosterInfo != null)
                        {
                            var reportItem = new CoordinationHoursReportItem();
                            reportItem.ClientName = item.FullName;
                            reportItem.Coordinator = item.Parent?.FullName;
                            reportItem.PlannedCoordination = rosterInfo.PlannedCoordinationHours;
                            reportItem.RosteredCoordination = rosterInfo.CoordinationHours;
                            // Difference is planned minus rostered, so it is positive when
                            // coordination is under-rostered, e.g. 10 planned and 7 rostered give
                            // 3.
                            reportItem.Difference = reportItem.PlannedCoordination - reportItem.RosteredCoordination;
                            reportItem.CoordinatorSupportReview = rosterInfo.CoordinatorReviewHours;
                            reportItem.SLFSupportReview = rosterInfo.SLFReviewHours;
                            // Review hours are taken out of office coordination so they are not
                            // shown twice: 10 office hours with 2 coordinator and 1 SLF review
                            // hours leave OfficeHours 7.
                            reportItem.OfficeHours = rosterInfo.OfficeCoordinationHours - reportItem.CoordinatorSupportReview - reportItem.SLFSupportReview;
                            reportItem.VisitHours = rosterInfo.VisitCoordinationHours;
                            items.Add(reportItem);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Lists every appointment starting within the window, both ends inclusive, with no status
        /// filter, so NoShow and all other statuses appear, each with its Id.
        /// </summary>
        public List<AcceptingReportItem> AcceptingReport(DateTime minimum, DateTime maximum)
        {
            var reportItems = new List<AcceptingReportItem>();

            using (var db = DbContextFactory.Create())
            {
                var appointments = db.Appointments.AsNoTracking().Include(p => p.Client).Include(p => p.Staff).Include(p => p.AppointmentType)
                                     .Where(p => p.Start >= minimum && p.Start <= maximum)
                                     .ToList();

                foreach (var appointment in appointments)
                {
                    var item = new AcceptingReportItem();

                    item.Id = appointment.Id;
                    item.StartTime = appointment.Start.TimeOfDay;
                    item.EndTime = appointment.End.TimeOfDay;
                    item.ClientName = appointment.Client?.FullName;
                    item.StaffName = appointment.Staff?.FullName;
                    item.Date = appointment.Start.Date;

                    reportItems.Add(item);
                }

            }

            return reportItems;
        }

        /// <summary>
        /// For each payroll user, sums the hours of their payroll appointments per day and payroll
        /// code, then appends that user's rows sorted by date; users follow the order
        /// GetPayrollUsers returns, and a user with no appointments adds nothing.
        /// </summary>
        public List<PayrollReportItem> PayrollReport(DateTime minimum, DateTime maximum)
        {
            var reportItems = new List<PayrollReportItem>();
            IUserContract userService = new UserService();
            IAppointmentContract appointmentService = new AppointmentService();

            foreach (var user in userService.GetPayrollUsers())
            {
                var userItems = new List<PayrollReportItem>();
                foreach (var appointment in appointmentService.GetPayrollAppointments(user.Id, minimum, maximum))
                {
                    // Time on a service line is paid by its service type's code, other time by the
                    // appointment type's code. Hours add up per day and code.
                    var code = appointment.ServiceLine?.ServiceType?.PayrollCode ?? appointment.AppointmentType.PayrollCode;
                    // A row is only created when no match exists, so SingleOrDefault finds at most
                    // one; the day comes from Start, so a shift past midnight counts wholly on its
                    // start day. Two 3-hour shifts on one day under one code give a single 6-hour
                    // row, and appointments with no code at all share one row whose PayrollCode is
                    // null.
                    var item = userItems.SingleOrDefault(p => p.Date == appointment.Start.Date && p.PayrollCode == code?.Name);
                    if (item == null)
                    {
                        item = new PayrollReportItem();
                        item.Date = appointment.Start.Date;
                        item.StaffName = user.FullName;
                        item.UserId = user.UserId;
                        item.PayrollCode = code?.Name;
                        // With no code the allowance is false.
                        item.CellPhoneAllowance = code?.CellPhoneAllowance ?? false;
                        userItems.Add(item);
                    }
                    item.Hours += (float)appointment.Duration.TotalHours;
                }
                reportItems.AddRange(userItems.OrderBy(p => p.Date));
            }

            return reportItems;
        }

        /// <summary>
        /// Builds a coordinator's report for the pay period holding date, returning an empty list
        /// when there is no such period. Users whose ParentId is the given id and who were not
        /// terminated before the period start get rows: clients one per service line running on
        /// date, staff one each with accident-form counts and their latest review. Users with
        /// neither the User nor the Staff flag are skipped, and a user with both is treated as a
        /// client.
        /// </summary>
        public List<CoordinatorReportItem> CoordinatorWeeklyReport(int id, DateTime date)
        {
            var reportItems = new List<CoordinatorReportItem>();
            var forms = new FormsService() as IFormsContract;

            using (var db = DbContextFactory.Create())
            {
                ILookupContract lookups = new LookupService();
                TimePeriod period = lookups.GetCurrentPeriod(date);

                if (period != null)
                {
                    // Termination is compared with the period start, so a user terminated
                    // mid-period still appears; null or MinValue mean not terminated.
                    var users = db.Users.AsNoTracking().Include(p => p.Role).Where(p => p.ParentId == id && (period.Start <= p.TerminationDate || p.TerminationDate == null || p.TerminationDate == DateTime.MinValue)).ToList();
                    foreach (var user in users)
                    {
                        if (user.Role.RoleType.HasFlag(RoleType.User))
                        {
                            // get serviceLines for client...
                            var serviceLines = ((IServiceContract)new ServicesService()).GetServiceLinesWithDocuments(user.Id, true, false);
                            // get incident forms for client...
                            var incidentForms = forms.GetIncidentFormsByUser(user.Id);

                            // Only notes this coordinator wrote about the client count, and
                            // LastNote, their latest date, is the same on every service-line row
                            // of the client.
                            var progressNotes = db.Notes.Where(p => p.UserId == user.Id && (p.AuthorId == id)).ToList();

                            foreach (var serviceLine in serviceLines)
                            {
                                // Both bounds are strict: a line that starts on date, or ends on
                                // it, is skipped, so a line must have started before and end after
                                // the given date.
                                if (serviceLine.Start >= date || serviceLine.End <= date) { continue; }

                                var item = new CoordinatorReportItem();
                                item.Period = period;
                                item.FullName = user.FullName;
                                item.IsStaff = false;
                                item.Status = serviceLine.Status;
                                item.UserId = user.Id;
                                item.ServiceLineId = serviceLine.Id;
                                if (progressNotes.Count > 0)
                                {
                                    item.LastNote = progressNotes.Max(p => p.Date);
                                }

                                // Adds the weekly hours of the document in force on each 7-day
                                // step from the period start to its end; a 14-day period is
                                // sampled on its first and eighth days, so a document that begins
                                // on day 9 adds nothing in that period.
                                for (DateTime date2 = period.Start; date2 <= period.End; date2 = date2.AddDays(7))
                                {
                                    var document = serviceLine.GetCurrentServiceDocument(date2);
                                    if (document != null)
                                    {
                                        item.PlannedHours += document.WeeklyHours;
                                    }
                                }

                                item.ServiceType = serviceLine.ServiceType.Code;
                                // Incident counts cover all of the client's incident forms, not
                                // only this line, so each of the client's rows repeats them; a
                                // DateClosed of MinValue marks a form as open.
                                item.OpenIncidents = incidentForms.Where(p => p.DateClosed == DateTime.MinValue).Count();
                                item.ClosedIncidents = incidentForms.Where(p => p.DateClosed != DateTime.MinValue).Count();
                                item.LastPlan = serviceLine.LastPlanSubmitted;
                                item.ServiceEnding = serviceLine.End;

                                reportItems.Add(item);
                            }
                        }
                        else if (user.Role.RoleType.HasFlag(RoleType.Staff))
                        {
                            var item = new CoordinatorReportItem();
                            item.Period = period;
                            item.UserId = user.Id;
                            item.FullName = user.FullName;
                            item.IsStaff = true;

                            // get accident forms for staff...
                            var incidentForms = forms.GetEmployeeAccidentFormsByUser(user.Id);
                            item.OpenIncidents = incidentForms.Where(p => p.DateClosed == DateTime.MinValue).Count();
                            item.ClosedIncidents = incidentForms.Where(p => p.DateClosed != DateTime.MinValue).Count();

                            // Last takes the final row in whatever order the query returns, as no
                            // ordering is applied; a staff member without reviews keeps the item's
                            // default review fields.
                            var staffReviews = db.StaffReviews.AsNoTracking().Where(p => p.UserId == user.Id).ToList();
                            if (staffReviews.Count > 0)
                            {
                                var lastReview = staffReviews.Last();
                                item.ReviewDate = lastReview.ReviewDate;
                                item.ReviewType = lastReview.ReviewType;
                            }

                            reportItems.Add(item);
                        }

                    }
                }
            }

            return reportItems;
        }

        /// <summary>
        /// Builds invoice lines for MonthlySIL service lines of every client, putting the given
        /// invoice id on each line. LineId counts from 1 across all clients and lines and increases
        /// only when a line is added, so periods with nothing to invoice leave no gaps.
        /// </summary>
        public List<FFSInvoicingReportItem> SILInvoicingReport(DateTime date, string invoiceId)
        {
            var reportItems = new List<FFSInvoicingReportItem>();

            IServiceContract services = new ServicesService();
            IAppointmentContract appointments = new AppointmentService();
            using (var db = DbContextFactory.Create())
            {
                int lineId = 1;

                var users = db.Users.AsNoTracking().Where(p => p.Role.RoleType.HasFlag(RoleType.User)).ToList();
                foreach (var user in users)
                {
                    foreach (var serviceLine in services.GetServiceLines(user.Id, true, false).Where(p => p.ServiceType.InvoicingType == InvoicingType.MonthlySIL))
                    {
                        // One line per period holding visits not yet invoiced, up to the date.
                        // Reading a period's visits marks its Active ones ReadyToInvoice; those are
                        // invoiced now, and processed ones were invoiced before.
                        foreach (var period in appointments.GetSILInvoicingPeriods(serviceLine.Id, date))
                        {
                            var visits = appointments.GetSILInvoicingAppointmentsInPeriod(serviceLine.Id, period.Start, period.End);
                            var toInvoice = visits.Where(p => p.ProcessingStatus == AppointmentProcessingStatus.ReadyToInvoice).ToList();
                            if (toInvoice.Count == 0)
                            {
                                continue;
                            }

                            var item = new FFSInvoicingReportItem();
                            item.InvId = invoiceId;
                            item.LineId = lineId++;
                            item.Name = user.FullName;
                            item.NHI = user.UserId;
                            item.ServiceId = serviceLine.ServiceType.Code;
                            item.ServiceStart = period.Start;
                            item.ServiceEnd = period.End;
                            // Volume is the ReadyToInvoice hours passed through Round2, and
                            // LineTotal is Volume times the service type's rate, e.g. 7.5 hours at
                            // a rate of 40 give 300.
                            item.Volume = MathUtilities.Round2(toInvoice.Sum(p => p.Duration.TotalHours));
                            item.LineTotal = MathUtilities.Round2(item.Volume * serviceLine.ServiceType.Rate);
                            // PreviouslyInvoiced sums Processed visits and TimesheetHours sums
                            // every visit the period returns whatever its status, so
                            // TimesheetHours can exceed the other two together.
                            item.PreviouslyInvoiced = MathUtilities.Round2(visits.Where(p => p.ProcessingStatus == AppointmentProcessingStatus.Processed).Sum(p => p.Duration.TotalHours));
                            item.TimesheetHours = MathUtilities.Round2(visits.Sum(p => p.Duration.TotalHours));
                            // Planned hours are the weekly hours of the document in force at each
                            // week's start, summed over the period's weeks.
                            for (DateTime week = period.Start; week <= period.End; week = week.AddDays(7))
                            {
                                item.WeeklyPlanned += serviceLine.GetCurrentServiceDocument(week)?.WeeklyHours ?? 0;
                            }
                            // Hours beyond the plan are invoiced but flagged for a check.
                            if (item.Volume + item.PreviouslyInvoiced > item.WeeklyPlanned)
                            {
                                // Example: 6 hours now plus 10 invoiced before against 14 planned
                                // hours sets the flag; the line is still added.
                                item.RequiresCheck = true;
                                item.RequiresCheckTooltip = "Hours in this period exceed the planned hours.";
                            }
                            // Only the ReadyToInvoice appointments are listed, and
                            // ServiceDocumentId is 0 when no document is in force at the period
                            // start.
                            item.AppointmentIds = toInvoice.Select(p => p.Id).ToList();
                            item.ClientId = user.Id;
                            item.ServiceDocumentId = serviceLine.GetCurrentServiceDocument(period.Start)?.Id ?? 0;

                            reportItems.Add(item);
                        }
                    }
                }
            }
            return reportItems;
        }

        /// <summary>
        /// Audits service lines whose service type does not use funding, week by week across the
        /// four-week period holding date. Claimed, timesheet and planned hours build up in one
        /// running item while consecutive weeks share the same service document; when the document
        /// changes, the running item is copied out and restarted, and a final copy is added after
        /// the weeks if it has planned hours. Example: document A in weeks 1–2 and B in weeks 3–4
        /// give one row for A covering two weeks and one for B.
        /// </summary>
        private List<SILAuditReportItem> OldSILAuditReport(DateTime date)
        {
            var reportItems = new List<SILAuditReportItem>();
            ILookupContract lookups = new LookupService();

            TimePeriod period = lookups.GetCurrentPeriod(date);
            TimePeriod[] fourWeekPeriod = lookups.GetFourWeekPeriodInWeeks(date);

            IServiceContract services = new ServicesService();

            IAppointmentContract appointments = new AppointmentService();

            using (var db = DbContextFactory.Create())
            {
                var users = db.Users.AsNoTracking().Include(p => p.Role).Where(p => p.Role.RoleType.HasFlag(RoleType.User)).ToList();
                foreach (var item in users)
                {
                    var serviceLines = services.GetServiceLines(item.Id, true, false).Where(p => !p.ServiceType.UseFunding).ToList();
                    foreach (var serviceLine in serviceLines)
                    {
                        var reportItem = new SILAuditReportItem();
                        var pastItem = new SILAuditReportItem();
                        var maxId = 0;
                        foreach (var test in fourWeekPeriod)
                        {
                            var document = serviceLine.GetCurrentServiceDocument(test.Start);

                            if (document != null)
                            {
                                // The copy constructor is used because reportItem keeps being
                                // changed afterwards; maxId of 0 means no document has been seen
                                // yet, and a run with no claimed hours is not copied out here.
                                if (document.Id != maxId && maxId != 0 && reportItem.ClaimedHours > 0.00f)
                                {
                                    if (reportItem.ClaimedHours > reportItem.PlannedHours)
                                    {
                                        reportItem.OverHours = true;
                                    }
                                    reportItem.Difference = reportItem.TimesheetHours - reportItem.ClaimedHours;
                                    reportItems.Add(new SILAuditReportItem(reportItem));
                                }

                                reportItem.ClientName = item.FullName;
                                reportItem.NHINumber = item.UserId;
                                reportItem.ServiceCode = serviceLine.ServiceType.Code;
                                // ServiceEnd is cut back to the current week's end and
                                // ServiceStart raised to the pay period start, not the week start.
                                reportItem.ServiceEnd = document.EndDate > test.End ? test.End : document.EndDate;
                                reportItem.ServiceStart = document.StartDate < period.Start ? period.Start : document.StartDate;

                                var claimedHours = appointments.CalculateHoursByService(item.Id, serviceLine.Id, true, test.Start, test.End);
                                var timesheetHours = appointments.CalculateHoursByService(item.Id, serviceLine.Id, false, test.Start, test.End);

                                // Counters restart only when the document changes, so weeks under
                                // one document accumulate; e.g. two weeks of 10 planned hours each
                                // give 20.
                                if (maxId != document.Id)
                                {
                                    reportItem.ClaimedHours = 0.00f;
                                    reportItem.PlannedHours = 0.00f;
                                    reportItem.TimesheetHours = 0.00f;
                                }

                                maxId = document.Id;

                                reportItem.PlannedHours += document.WeeklyHours;
                                reportItem.ClaimedHours += claimedHours;
                                reportItem.TimesheetHours += timesheetHours;
                            }
                            else
                            {
                                pastItem.ClientName = item.FullName;
                                pastItem.NHINumber = item.UserId;
                                pastItem.ExpiredService = true;

                                var claimedHours = appointments.CalculateHoursByNoService(item.Id, true, test.Start, test.End);
                                var timesheetHours = appointments.CalculateHoursByNoService(item.Id, false, test.Start, test.End);

                                pastItem.ClaimedHours += claimedHours;
                                pastItem.TimesheetHours += timesheetHours;
                            }

                        }
                        // Positive planned hours are needed for the last run to be reported;
                        // OverHours marks claims above plan, and Difference is timesheet minus
                        // claimed hours.
                        if (reportItem.PlannedHours > 0.00f)
                        {
                            if (reportItem.ClaimedHours > reportItem.PlannedHours)
                            {
                                reportItem.OverHours = true;
                            }
                            reportItem.Difference = reportItem.TimesheetHours - reportItem.ClaimedHours;
                            reportItems.Add(new SILAuditReportItem(reportItem));
                        }
                    }
                }
            }

            return reportItems;
        }


        /// <summary>
        /// Returns one summary for a service type: client counts, shares of reviewed agreements and
        /// funding kinds, and Maori cultural-relationship involvement. Clients are users with the
        /// User flag and a non-exited line of the type, kept when not terminated or terminated
        /// after minimum; all ratios are computed in memory from that list.
        /// </summary>
        public QUAVAVANPerformanceMonitoringReportItem QUAVAVANPerformanceMonitoringReport(int serviceTypeId, DateTime minimum, DateTime maximum, string author)
        {
            QUAVAVANPerformanceMonitoringReportItem reportItem = new QUAVAVANPerformanceMonitoringReportItem();

            reportItem.Author = author;
            reportItem.MinDate = minimum;
            reportItem.MaxDate = maximum;
            UserService userService = new UserService();

            using (var db = DbContextFactory.Create())
            {
                var users = db.Users.Include(u => u.Role)
                                  .Include(u => u.Ethnicities)
                                  .Include(u => u.MyLife)
                                  .Include(u => u.MyLife.CulturalRelationshipsDomain.Items)
                                  .Include(u => u.ServiceAgreements)
                                  .Include(u => u.ServiceLines.Select(p => p.ServiceType))
                                  .Include(u => u.ServiceLines.Select(p => p.Funding))
                                  .Where(u => u.Role.RoleType.HasFlag(RoleType.User) && u.ServiceLines.Any(p => p.ServiceTypeId == serviceTypeId && p.Status != ServiceLineStatus.Exited)).ToList();

                users = users.Where(u => (u.TerminationDate == DateTime.MinValue || u.TerminationDate == null || u.TerminationDate > minimum)).ToList();

                // SingleOrDefault takes each client's one line of the type that is either not
                // exited or had its exit processed after minimum; it throws if a client has two
                // such lines, and nulls are removed below.
                List<ServiceLineEntity> serviceLines = users.Select(p => p.ServiceLines.SingleOrDefault(s => s.ServiceTypeId == serviceTypeId && (s.Status != ServiceLineStatus.Exited || s.ExitProcessedDate > minimum))).ToList();

                // For each client with a Primary ethnicity, takes their single Maori item in the
                // cultural relationships domain, or null when there is no MyLife or no such item.
                List<CulturalRelationshipsDomainItemEntity> maoriCulturalRelationships = users.Where(p => p.Ethnicities.Any(e => e.Type.HasFlag(EthnicitySubType.Primary))).Select(p => p.MyLife?.CulturalRelationshipsDomain.Items.SingleOrDefault(t => t.Type == CulturalAndRelationshipsType.Maori)).ToList();
                maoriCulturalRelationships.RemoveAll(item => item == null);
                serviceLines.RemoveAll(item => item == null);
                reportItem.ClientTotal = users.Count();
                // New agreements are lines referred within the window, both ends inclusive, that
                // have a plan submitted, MinValue meaning none.
                reportItem.NewSupportAgreementsTotal = serviceLines.ToList().Where(s => s.ReferralDate >= minimum && s.ReferralDate <= maximum && (s.LastPlanSubmitted != DateTime.MinValue)).ToList().Count();

                var reviewedSAs = serviceLines.Where(p => p.End != DateTime.MinValue).ToList();
                // A line with an End counts as reviewed when its last plan was submitted less than
                // 14 months before End: 13 months before counts, 15 does not.
                reviewedSAs = reviewedSAs.Where(s => s.LastPlanSubmitted > s.End.AddMonths(-14)).ToList();

                // This is a fraction rounded to two places, with service lines as the denominator,
                // e.g. 3 of 8 gives 0.38.
                reportItem.ReviewedSupportAgreementsPercentage = Math.Round((double)(reviewedSAs.Count() / (double)serviceLines.Count()), 2);

                reportItem.DirectFundholdingTotal = serviceLines.Where(p => p.Status != ServiceLineStatus.Exited && p.Funding.BulkFundingType.HasFlag(BulkFundingType.DirectFundIndividual)).Count();
                // The fraction over all clients is rounded to two places before scaling, so 1 of 3
                // gives 0.33 and then 33; the other funding percentages follow the same steps.
                reportItem.DirectFundholdingPercentage = Math.Round(reportItem.DirectFundholdingTotal / (double)users.Count(), 2) * 100.00;

                // Lines with no bulk funding type at all count as flexible support.
                reportItem.FlexibleSupportTotal = serviceLines.Where(p => p.Status != ServiceLineStatus.Exited && (p.Funding.BulkFundingType.HasFlag(BulkFundingType.DirectFundFlexibleFund) || p.Funding.BulkFundingType == BulkFundingType.None)).Count();
                reportItem.FlexibleSupportPercentage = Math.Round(reportItem.FlexibleSupportTotal / (double)users.Count(), 2) * 100.00;

                reportItem.FacilitatedBuyingTotal = serviceLines.Where(p => p.Status != ServiceLineStatus.Exited && p.Funding.BulkFundingType.HasFlag(BulkFundingType.DirectFundFacilitatedBuying)).Count();
                reportItem.FacilitatedBuyingPercentage = Math.Round(reportItem.FacilitatedBuyingTotal / (double)users.Count(), 2) * 100.00;

                reportItem.MaoriTotal = users.Where(p => p.Ethnicities.Any(e => e.Type.HasFlag(EthnicitySubType.Primary))).Count();
                // A fraction, not scaled by 100: the Maori items with a non-empty Background
                // divided by MaoriTotal, the count of clients with a Primary ethnicity.
                reportItem.InvoledMaoriPercentage = Math.Round(maoriCulturalRelationships.Where(p => !string.IsNullOrEmpty(p.Background)).Count() / (double)reportItem.MaoriTotal, 2);
            }

            return reportItem;
        }

        /// <summary>
        /// Builds invoice lines from service claims on Entitlements service lines. For each
        /// document of each line, claims that are Processed or AwaitingPay, paid on or before date
        /// and not yet Invoiced are collected, set to Pending and saved, and summarised into one
        /// line. The claims are tracked by the context, so the Pending status is written by
        /// SaveChanges even when the line is later dropped for zero volume.
        /// </summary>
        public List<QUAVAVANInvoicingReportItem> QUAVAVANInvoicingReport(DateTime date, string invoiceId)
        {
            var reportItems = new List<QUAVAVANInvoicingReportItem>();

            IServiceContract services = new ServicesService();
            ILookupContract lookups = new LookupService();
            using (var db = DbContextFactory.Create())
            {
                int lineId = 1;

                var users = db.Users.AsNoTracking().Where(p => p.Role.RoleType.HasFlag(RoleType.User)).ToList();
                foreach (var user in users)
                {
                    var serviceLines = services.GetServiceLines(user.Id, true, true).Where(p => p.ServiceType.InvoicingType == InvoicingType.Entitlements).ToList();
                    foreach (var serviceLine in serviceLines)
                    {
                        foreach (var document in serviceLine.Documents)
                        {
                            // The cut-off for paid claims is the given date.
                            var claims = db.ServiceClaims.Include(p => p.ServiceDocument.ServiceLine).Where
                            (p => p.ServiceDocumentId == document.Id &&
                                    (p.Status == ClaimStatus.Processed || p.Status == ClaimStatus.AwaitingPay) &&
                                    p.DatePaid <= date &&
                                    p.InvoiceStatus != ClaimInvoiceStatus.Invoiced)
                            .ToList();

                            foreach (var item in claims)
                            {
                                item.InvoiceStatus = ClaimInvoiceStatus.Pending;
                            }

                            if (claims.Count > 0)
                            {
                                TimePeriod period = null;
                                // A document that has ended by date is billed for the fortnight
                                // holding its end date; otherwise the fortnight holding the day 14
                                // days before date is used, e.g. date on day 28 gives the
                                // fortnight holding day 14.
                                if (document.EndDate <= date)
                                {
                                    period = lookups.GetFortnightPeriod(document.EndDate);
                                }
                                else
                                {
                                    period = lookups.GetFortnightPeriod(date.AddDays(-14));
                                }

                                var item = new QUAVAVANInvoicingReportItem();

                                item.InvId = invoiceId;
                                item.ServiceId = serviceLine.ServiceType.Code;
                                item.NHI = user.UserId;
                                item.ServiceStart = period.Start;
                                item.ServiceEnd = period.End;
                                // Volume is the claim total divided by 10 and rounded to the
                                // nearest quarter, then LineTotal is rebuilt from Volume and the
                                // service type's rate. Example: claims of 123.40 give 12.34, times
                                // 4 is 49.36, rounding to 49 gives 12.25, so LineTotal is 12.25
                                // times the rate. Math.Round rounds halves to even, so 12.125
                                // becomes 48.5 and then 48, giving 12.
                                item.LineTotal = (float)Math.Round(claims.Sum(p => p.AmountExcludeGST), 2);
                                item.Volume = item.LineTotal / 10.00f;
                                item.Volume = (float)Math.Round(item.Volume * 4.00f) / 4.00f;
                                item.LineTotal = item.Volume * serviceLine.ServiceType.Rate;
                                item.Name = user.FullName;
                                item.ClientId = user.Id;
                                item.ServiceDocumentId = document.Id;
                                item.Claims = claims.Select(p => Mapper.MapClaim(p)).ToList();

                                // Lines with zero volume are dropped, and LineId is only taken by
                                // lines that are kept, counting from 1 across the whole report.
                                if (item.Volume > 0)
                                {
                                    item.LineId = lineId++;
                                    reportItems.Add(item);
                                }

                            }

                            // Saved once per document, after its claims were marked.
                            db.SaveChanges();
                        }
                    }
                }
            }
            return reportItems;
        }

        /// <summary>
        /// Builds one row per document of each EGL service line that has claims Processed or
        /// AwaitingPay, paid up to now and not Invoiced. Start is the earliest paid date among
        /// those claims and End is today, Amount is their unrounded total excluding GST, and the
        /// claims are set to Pending and saved per document as in the QUAVAVAN report.
        /// </summary>
        public List<EGLInvoicingReportItem> EGLInvoicingReport()
        {
            var reportItems = new List<EGLInvoicingReportItem>();

            ServicesService services = new ServicesService();
            LookupService lookups = new LookupService();
            using (var db = DbContextFactory.Create())
            {
                var serviceLines = db.ServiceLines.Include(p => p.User).Include(p => p.ServiceType).Include(p => p.ServiceDocuments)
                                     .Where(p => p.ServiceType.InvoicingType == InvoicingType.EGL).ToList();

                foreach (var serviceLine in serviceLines)
                {
                    foreach (var document in serviceLine.ServiceDocuments)
                    {
                        var claims = db.ServiceClaims.Include(p => p.ServiceDocument.ServiceLine).Include(p => p.PaymentInformation).Include(p => p.PaymentInformation.Contractor)
                                       .Where(p => p.ServiceDocumentId == document.Id && (p.Status == ClaimStatus.Processed || p.Status == ClaimStatus.AwaitingPay) && p.DatePaid <= DateTime.Now && p.InvoiceStatus != ClaimInvoiceStatus.Invoiced)
                                       .ToList();

                        foreach (var item in claims)
                        {
                            item.InvoiceStatus = ClaimInvoiceStatus.Pending;
                        }

                        if (claims.Count > 0)
                        {
                            var report = new EGLInvoicingReportItem();
                            report.Start = claims.Min(p => p.DatePaid).Date;
                            report.End = DateTime.Today;

                            report.ClientName = serviceLine.User.FullName;
                            report.NHINumber = serviceLine.User.UserId;
                            report.Claims = claims.Select(p => Mapper.MapClaim(p)).ToList();
                            report.Amount = claims.Sum(p => p.AmountExcludeGST);

                            reportItems.Add(report);
                        }

                        db.SaveChanges();
                    }
                }
            }
            return reportItems;
        }

        /// <summary>
        /// For each staff member, compares every pair of their StaffContract appointments over all
        /// time and reports overlapping ones. Each row shows the overlap, the later of the two
        /// starts and the earlier of the two ends, on appointment1's date, with the Id of
        /// appointment2.
        /// </summary>
        public List<ConflictingReportItem> ConflictReport()
        {
            var items = new List<ConflictingReportItem>();

            IUserContract userService = new UserService();

            using (var db = DbContextFactory.Create())
            {
                // The query is only built here; each staff member's Where below runs it as a
                // separate database query.
                var appointments = db.Appointments.Include(p => p.Staff).Include(p => p.AppointmentType);

                foreach (var user in userService.GetUsersByRole(RoleType.Staff, false))
                {
                    var shiftRecords = appointments.Where(p => p.StaffId == user.Id).ToList();

                    foreach (var appointment1 in shiftRecords)
                    {
                        foreach (var appointment2 in shiftRecords)
                        {
                            if (appointment1.Id != appointment2.Id && appointment1.AppointmentType.Type.HasFlag(SubAppointmentType.StaffContract) && appointment2.AppointmentType.Type.HasFlag(SubAppointmentType.StaffContract))
                            {
                                // The overlap test is strict, so back-to-back appointments such as
                                // 09:00–10:00 and 10:00–11:00 do not conflict, while 09:00–11:00
                                // and 10:00–12:00 overlap from 10:00 to 11:00.
                                if (appointment1.Start < appointment2.End && appointment2.Start < appointment1.End)
                                {
                                    var item = new ConflictingReportItem();

                                    item.FullName = appointment1.Staff.FullName;
                                    item.AppointmentId = appointment2.Id;
                                    item.StartTime = (appointment1.Start > appointment2.Start) ? appointment1.Start.TimeOfDay : appointment2.Start.TimeOfDay;
                                    item.EndTime = (appointment1.End < appointment2.End) ? appointment1.End.TimeOfDay : appointment2.End.TimeOfDay;
                                    item.Date = appointment1.Start.Date;


                                    // Each pair is met twice, as (A, B) and (B, A); the first adds
                                    // a row with B's Id and the second is skipped because a row
                                    // already names B. Any existing row naming either appointment
                                    // blocks the pair, so an appointment that overlaps several
                                    // others is reported under at most one of those pairings.
                                    if (items.Where(p => p.AppointmentId == appointment1.Id || p.AppointmentId == appointment2.Id).ToList().Count == 0)
                                    {
                                        items.Add(item);
                                    }
                                }
                            }
                        }
                    }

                }

            }

            return items;
        }

        public List<MissingAppointmentsReportItem> MissingAppointmentsReport(DateTime minimum, DateTime maximum)
        {
            var items = new List<MissingAppointmentsReportItem>();

            using (var db = DbContextFactory.Create())
            {
                // Client appointments starting in the window that no service line covers, as
                // GetAppointmentsWithMissingServiceLine finds them.
                var appointments = db.Appointments.AsNoTracking().Include(p => p.Client).Include(p => p.Staff)
                                     .Where(p => p.ServiceLineId == null && p.ClientId != null && p.Start >= minimum && p.Start <= maximum)
                                     .OrderBy(p => p.Start)
                                     .ToList();

                // Rows follow the query's order by Start, and DayOfWeek is taken from Start.
                foreach (var appointment in appointments)
                {
                    var item = new MissingAppointmentsReportItem();
                    item.Id = appointment.Id;
                    item.StaffName = appointment.Staff?.FullName;
                    item.ClientName = appointment.Client?.FullName;
                    item.Start = appointment.Start;
                    item.End = appointment.End;
                    item.DayOfWeek = appointment.Start.DayOfWeek;

                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Lists every user with the User role flag, whatever their termination state, with address
        /// zone, primary disability name and age.
        /// </summary>
        public List<AuditReportItem> AuditReport()
        {
            var items = new List<AuditReportItem>();

            using (var db = DbContextFactory.Create())
            {
                IUserContract userService = new UserService();

                var activeUsers = db.Users.AsNoTracking().Include(p => p.Address).Include(p => p.Profile).Where(p => p.Role.RoleType.HasFlag(RoleType.User)).ToList();

                foreach (var user in activeUsers)
                {
                    if (user != null)
                    {
                        var item = new AuditReportItem();
                        item.ClientName = user.FullName;

                        if (user.Address != null)
                        {
                            // Zone stays unset when the user has no address.
                            item.Zone = user.Address?.Zone;
                        }

                        // A client without a primary disability gets none.
                        var id = userService.GetPrimaryDisability(user.Id)?.PrimaryDisabilityId;
                        // A null id matches no row, so SingleOrDefault gives null and so does the
                        // name.
                        item.Disability = db.Disabilities.SingleOrDefault(p => p.Id == id)?.Name;
                        // A client without a profile has no date of birth, so no age.
                        item.Age = CalculateYourAge(user.Profile?.DateOfBirth ?? DateTime.MaxValue);

                        items.Add(item);
                    }

                }

            }


            return items;

        }
        /// <summary>
        /// Returns the age as "years.months", or an empty string when dob is not before now. Years
        /// come from the elapsed time read as a date counted from year 1, minus 1, and months are
        /// found by stepping whole months forward from the last birthday. The month part is not
        /// padded, so one month gives "30.1" and ten months "30.10".
        /// </summary>
        private string CalculateYourAge(DateTime dob)

        {

            if (dob < DateTime.Now)

            {
                // Save today's date.
                var today = DateTime.Now;

                // Calculate the age.

                var yearsInt = new DateTime(DateTime.Now.Subtract(dob).Ticks).Year - 1;

                var dobPlusYearsInt = dob.AddYears(yearsInt);



                var monthInt = 0;
                // Example: if the last birthday was 3 months and 10 days ago, adding 1 to 3 months
                // stays before now and adding 4 first passes it, so monthInt is 3; landing exactly
                // on now keeps that month.
                for (int i = 1; i <= 12; i++)
                {
                    if (dobPlusYearsInt.AddMonths(i) == today)
                    {
                        monthInt = i;
                        break;
                    }
                    else
                    {
                        if (dobPlusYearsInt.AddMonths(i) >= today)
                        {
                            monthInt = i - 1;
                            break;
                        }
                    }

                }

                return yearsInt.ToString() + "." + monthInt.ToString();
            }
            return "";

        }

        /// <summary>
        /// One row per goal of every client GetUsersByRole returns for the User role, with the
        /// client's coordinator name and the goal's status.
        /// </summary>
        public List<GoalCompletionReportItem> GoalCompletionReport()
        {
            var reportItems = new List<GoalCompletionReportItem>();

            IUserContract userService = new UserService();

            using (var db = DbContextFactory.Create())
            {
                var clients = userService.GetUsersByRole(RoleType.User, false);

                foreach (var client in clients)
                {
                    var goals = userService.GetGoalsByUser(client.Id);

                    foreach (var goal in goals)
                    {
                        var report = new GoalCompletionReportItem();

                        report.Client = client.FullName;
                        report.Coordinator = client.Coordinator?.FullName;
                        report.Goal = goal.Value;
                        report.Status = goal.Status;
                        // The completion date is shown only once the goal has one.
                        report.Completed = goal.DateCompleted == DateTime.MinValue ? string.Empty : goal.DateCompleted.ToString("dd/MM/yyyy");

                        reportItems.Add(report);
                    }
                }
            }

            return reportItems;
        }

        /// <summary>
        /// One row per user with the Staff role flag, with no termination filter. Without a
        /// HumanResources record the text fields are null and both statuses 0, and each date is
        /// only copied when present, so missing dates keep the item's defaults.
        /// </summary>
        public List<StaffReportItem> StaffReport()
        {
            var reportItems = new List<StaffReportItem>();

            var userService = new UserService();

            using (var db = DbContextFactory.Create())
            {
                var activeUsers = db.Users.AsNoTracking().Include(p => p.HumanResources).Where(p => p.Role.RoleType.HasFlag(RoleType.Staff)).ToList();

                foreach (var user in activeUsers)
                {
                    var report = new StaffReportItem();
                    report.Name = user.FullName;
                    report.HopcardNumber = user.HumanResources?.HopCardNumber;
                    report.ImmigrationStatus = user.HumanResources?.ImmigrationStatus ?? 0;
                    report.PoliceCheckReferenceNumber = user.HumanResources?.PoliceCheckReferenceNumber;
                    report.PoliceCheckStatus = user.HumanResources?.PoliceCheckStatus ?? 0;
                    if (user.HumanResources?.HopCardIssueDate != null)
                    {
                        report.HopcardIssueDate = (DateTime)user.HumanResources?.HopCardIssueDate;
                    }
                    if (user.HumanResources?.HopCardReturnDate != null)
                    {
                        report.HopcardReturnDate = (DateTime)user.HumanResources?.HopCardReturnDate;
                    }
                    if (user.HumanResources?.ExitedPhonePlanDate != null)
                    {
                        report.PhonePlanDateExited = (DateTime)user.HumanResources?.ExitedPhonePlanDate;
                    }
                    if (user.HumanResources?.JoinedPhonePlanDate != null)
                    {
                        report.PhonePlanDateJoined = (DateTime)user.HumanResources?.JoinedPhonePlanDate;
                    }
                    if (user.HumanResources?.VisaExpiryDate != null)
                    {
                        report.VisaExpiryDate = (DateTime)user.HumanResources?.VisaExpiryDate;
                    }
                    reportItems.Add(report);



                }

            }

            return reportItems;
        }

    }
}

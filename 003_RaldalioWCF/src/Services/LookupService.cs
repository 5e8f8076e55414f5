/*
 * Serves lookup data to WCF clients and derives dates and hour totals from it. Most operations
 * open a short-lived context from DbContextFactory, finish the query in memory and convert
 * entities with Mapper. Several writes insert when the mapped Id is 0 and overwrite the stored row
 * otherwise. Role updates save the role row first, then replace each supplied permission set in
 * its own context by deleting and reinserting it. GetSupportHoursStats merges caller-supplied
 * period rows with appointments and service documents into weekly totals, and
 * GetPublicHolidayDates turns stored holiday definitions into dated occurrences through
 * GetDateByType, the regional calculators and inRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.General;
using System.IO;
using Raldalio.WCF.Contracts;
using System.Data;
using System.Data.Entity;
using Raldalio.Utilities;
using System.ServiceModel;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall gives each request a new LookupService, so nothing stored in an instance field
    /// survives between calls. IncludeExceptionDetailInFaults sends exception details back to the
    /// client inside the fault, and ASP.NET compatibility is allowed but not required.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true),
    System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    public class LookupService : ILookupContract
    {
        private object locker = new object();

        /// <summary>
        /// Returns every audit row mapped to its item type, with the user, staff and client of each
        /// audit loaded alongside it.
        /// </summary>
        public List<Entity.Items.Audit> GetAudits()
        {
            using (var context = DbContextFactory.Create())
            {
                // The Include calls and the first ToList load the related rows and materialise the
                // query while the context is still open. The Select then runs Mapper in memory,
                // which LINQ to Entities could not translate to SQL, and the second ToList forces
                // the mapping before the using block disposes the context.
                var audits = context.Audits.
                    Include(p => p.User).
                    Include(p => p.Staff).
                    Include(p => p.Client).
                    ToList().
                    Select(p => Mapper.MapAudit(p)).ToList();

                return audits;
            }
        }

        /// <summary>
        /// Passes the environment straight to DbContextFactory and keeps no copy here, so the
        /// choice lives wherever the factory stores it and shapes the contexts the factory creates
        /// afterwards.
        /// </summary>
        public void SetEnvironment(DevelopmentEnvironment developmentEnvironment)
        {
            DbContextFactory.SetEnvironment(developmentEnvironment);
        }

        #region Periods
        /// <summary>
        /// Returns all time periods in the order the query yields them, mapped after loading.
        /// </summary>
        public List<Entity.Items.TimePeriod> GetTimePeriods()
        {
            using (var context = DbContextFactory.Create())
            {
                return context.TimePeriods.
                    ToList().
                    Select(p => Mapper.MapTimePeriod(p)).ToList();
            }
        }

        /// <summary>
        /// Appends monthsToAdd new periods, each a copy of the last loaded period shifted by a
        /// multiple of 28 days, and returns the number of rows SaveChanges wrote.
        /// </summary>
        public int AddTimePeriods(int monthsToAdd)
        {
            using (var context = DbContextFactory.Create())
            {
                // Last is taken from the materialised list without any ordering, so the base
                // period is whichever row the query returns last. An empty table makes Last throw
                // InvalidOperationException and nothing is added.
                var lastAvailablePeriod = context.TimePeriods.ToList().Last();

                // Offsets grow with i, so each new period is measured from the same base rather
                // than from the previous new one. Example: base 1 Jan to 28 Jan with monthsToAdd 2
                // gives 29 Jan to 25 Feb and 26 Feb to 25 Mar. Zero or a negative count skips the
                // loop.
                for (int i = 1; i <= monthsToAdd; i++)
                {
                    TimePeriodEntity period = new TimePeriodEntity();
                    period.Start = lastAvailablePeriod.Start.AddDays(28 * i);
                    period.End = lastAvailablePeriod.End.AddDays(28 * i);

                    context.TimePeriods.Add(period);
                }
                // The count of rows written, so the example above returns 2 and a monthsToAdd of 0
                // returns 0.
                return context.SaveChanges();

            }
        }
        #endregion

        #region Stats
        /// <summary>
        /// Builds one result per item in stats. For each distinct PeriodId it loads the relevant
        /// appointments once. Then, for every item in that group, it walks the period week by week
        /// over the staff whose service line matches the item's service type, adding planned hours
        /// from service documents and actual hours from appointments by their sub-type flags. Input
        /// items are read but not changed; each result is a new object carrying the item's dates,
        /// period, service type and users.
        /// </summary>
        public List<Entity.Items.StatsSupportHours> GetSupportHoursStats(List<Entity.Items.StatsSupportHours> stats)
        {
            List<Entity.Items.StatsSupportHours> result = new List<Entity.Items.StatsSupportHours>();
            // Grouping by PeriodId lets the appointment query below run once per period instead of
            // once per item. An empty stats list returns an empty result without touching the
            // database.
            var groupedPeriods = stats.GroupBy(p => p.PeriodId).ToList();
            foreach (var group in groupedPeriods)
            {
                int periodId = group.Key;
                // The first item of the group supplies the date range for the database query, so
                // items sharing a PeriodId are expected to share StartDate and EndDate. The
                // per-item filter further down still uses each item's own dates.
                var period = stats.FirstOrDefault(p => p.PeriodId == periodId);

                var appointments = new List<Raldalio.Entity.Items.Appointment>();
                // A fresh context per period group. AsNoTracking below skips change tracking
                // because these rows are only read.
                using (var context = DbContextFactory.Create())
                {
                    // Loads appointments that overlap the period, ending on or after its start and
                    // starting on or before its end, together with every recurring appointment
                    // whatever its dates. It leaves out no-shows that do not recur, while a
                    // recurring no-show is still loaded. The Includes bring the service line,
                    // appointment type, staff role, payroll codes and service documents along so
                    // the mapped appointments carry them.
                    var _appointments = context.Appointments
                   .AsNoTracking()
                   .Include(p => p.ServiceLine)
                   .Include(p => p.AppointmentType)
                   .Include(p => p.Staff)
                   .Include(p => p.Staff.Role)
                   .Include(p => p.AppointmentType.PayrollCode)
                   .Include(p => p.ServiceLine.ServiceType)
                   .Include(p => p.ServiceLine.ServiceType.PayrollCode)
                   .Include(p => p.ServiceLine.ServiceDocuments)
                   .Where(p => ((p.End >= period.StartDate && p.Start <= period.EndDate) || p.RecurrenceType == RecurrenceType.Recuring) && !(p.Status == AppointmentStatus.NoShow && p.RecurrenceType == RecurrenceType.None))
                   .ToList();

                    if (_appointments != null)
                    {
                        appointments = _appointments.ToList().Select(p => Mapper.MapAppointment(p,true)).ToList();
                    }
                }

                // Every item in the group produces exactly one result, even when no staff member
                // or appointment contributes; in that case its hour totals keep the values a new
                // StatsSupportHours starts with.
                foreach (var groupitem in group)
                {
                    // Only users with a service line of this item's service type are counted; the
                    // full Users list is still copied to the result unchanged.
                    List<Entity.Items.User> StaffMembers = groupitem.Users.Where(p => p.ServiceLineHasType(groupitem.ServiceType.Id)).ToList();

                    // One accumulator per item: every qualifying staff member's planned and actual
                    // hours are added into this same object, so the totals are sums across staff.
                    var StatsSupportServiceType = new Entity.Items.StatsSupportHours();

                    StatsSupportServiceType.StartDate = groupitem.StartDate;
                    StatsSupportServiceType.EndDate = groupitem.EndDate;
                    StatsSupportServiceType.PeriodId = groupitem.PeriodId;
                    StatsSupportServiceType.ServiceType = groupitem.ServiceType;
                    StatsSupportServiceType.Users = groupitem.Users;

                    foreach (var user in StaffMembers)
                    {
                        // Only the first service line of the matching type is used per user, so a
                        // user with two lines of that type contributes through one of them.
                        var serviceLine = user.ServiceLines.FirstOrDefault(p => p.ServiceType.Id == StatsSupportServiceType.ServiceType.Id);
                        if (serviceLine != null)
                        {
                            // Lines for which InActiveDate returns false at the item's start date
                            // contribute nothing, even for later weeks of the period.
                            if (serviceLine.InActiveDate(StatsSupportServiceType.StartDate))
                            {
                                // Appointments are matched to the user through the service line
                                // id, not the staff id. They are then limited to those starting
                                // within the item's own StartDate to EndDate, inclusive at both
                                // ends.
                                var userAppointments = appointments.Where(p => p.ServiceLineId == serviceLine?.Id).ToList();
                                userAppointments = userAppointments.Where(p => p.Start >= groupitem.StartDate && p.Start <= groupitem.EndDate).ToList();

                                // Weeks start at the item's StartDate and advance 7 days while the
                                // week start is still before EndDate. Example: 1 Jan to 28 Jan
                                // visits 1, 8, 15 and 22 Jan, four weeks. For 1 Jan to 30 Jan a
                                // fifth week starting 29 Jan is also visited and adds a full week
                                // of planned hours.
                                DateTime weekStart = groupitem.StartDate;

                                while (weekStart < groupitem.EndDate)
                                {
                                    // Weeks that begin before the service line's Start are skipped
                                    // for both planned and actual hours; a week that begins on or
                                    // after it counts in full.
                                    if (weekStart < serviceLine.Start)
                                    {
                                        weekStart = weekStart.AddDays(7);
                                        continue;
                                    }

                                    // Uses the document current at the week start and falls back
                                    // to the last document when none is current. With no document
                                    // at all, the week adds no planned hours but its appointments
                                    // are still counted.
                                    var document = serviceLine.GetCurrentServiceDocument(weekStart) != null ? serviceLine.GetCurrentServiceDocument(weekStart) : serviceLine.GetLastServiceDocument();

                                    if (document != null)
                                    {
                                        // Appends a readable trace of each contribution, giving
                                        // name, service type and weekly hours separated by commas.
                                        StatsSupportServiceType.PlannedHoursDebug = StatsSupportServiceType.PlannedHoursDebug + user.FullName + " " + serviceLine.ServiceType + " " + document.WeeklyHours + ", ";
                                        // Planned hours add one document's weekly figure per
                                        // counted week. Example: four weeks on a document with
                                        // WeeklyHours 10 and CoordinationHours 2 give PlannedHours
                                        // 40, PlannedCoordinationHours 8 and PlannedSLFHours 32.
                                        StatsSupportServiceType.PlannedHours += document.WeeklyHours;
                                        StatsSupportServiceType.PlannedCoordinationHours += document.CoordinationHours;
                                        // Recomputed from the running totals on each addition, so
                                        // after the last week it equals total planned minus total
                                        // planned coordination across all staff of the item.
                                        StatsSupportServiceType.PlannedSLFHours = StatsSupportServiceType.PlannedHours - StatsSupportServiceType.PlannedCoordinationHours;
                                    }


                                    // The week end is the start plus 6 days 23 hours 59 minutes.
                                    // An appointment belongs to the week its Start falls in,
                                    // whenever it ends.
                                    DateTime weekEnd = weekStart.AddDays(6).AddHours(23).AddMinutes(59);
                                    var weeklyUserAppointments = userAppointments.Where(p => p.Start >= weekStart && p.Start <= weekEnd);

                                    foreach (var appointment in weeklyUserAppointments)
                                    {
                                        // Only appointments whose type carries the Support or SLF
                                        // flag count; others are ignored. Each counted appointment
                                        // adds its full Duration in hours, converted to float.
                                        if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Support) || appointment.AppointmentType.Type.HasFlag(SubAppointmentType.SLF))
                                        {
                                            StatsSupportServiceType.TotalHours += (float)appointment.Duration.TotalHours;
                                            StatsSupportServiceType.TotalHoursDebug = StatsSupportServiceType.TotalHoursDebug + user.FullName + " " + serviceLine.ServiceType + " " + appointment.Duration.TotalHours + ", ";

                                            // Any status other than None counts as accepted;
                                            // None-status appointments add to TotalHours only.
                                            if (appointment.Status != AppointmentStatus.None)
                                            {
                                                StatsSupportServiceType.AcceptedlHoursTotal += (float)appointment.Duration.TotalHours;
                                            }

                                            // Support appointments split further: with the
                                            // Coordination flag they feed the coordination totals
                                            // and their office, visit and review breakdowns, and
                                            // without it they feed SLFHours. An appointment with
                                            // SLF but not Support only reaches TotalHours and
                                            // AcceptedlHoursTotal.
                                            if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Support))
                                            {
                                                StatsSupportServiceType.ClientHours += (float)appointment.Duration.TotalHours;

                                                if (appointment.Status != AppointmentStatus.None)
                                                {
                                                    StatsSupportServiceType.AcceptedHoursClient += (float)appointment.Duration.TotalHours;
                                                }

                                                // The office, visit and review checks are
                                                // independent, so an appointment carrying more than
                                                // one of those flags adds its hours to each matching
                                                // bucket.
                                                if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Coordination))
                                                {
                                                    StatsSupportServiceType.CoordinationHours += (float)appointment.Duration.TotalHours;

                                                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Office))
                                                    {
                                                        StatsSupportServiceType.OfficeCoordinationHours += (float)appointment.Duration.TotalHours;
                                                    }

                                                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Visit))
                                                    {
                                                        StatsSupportServiceType.VisitCoordinationHours += (float)appointment.Duration.TotalHours;
                                                    }

                                                    if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Review))
                                                    {
                                                        StatsSupportServiceType.CoordinatorReviewHours += (float)appointment.Duration.TotalHours;
                                                    }

                                                    // Counted only when the appointment's staff role
                                                    // carries the SLFCoordinator flag; these hours are
                                                    // also already included in CoordinatorReviewHours.
                                                    if (appointment.Staff.Role.RoleType.HasFlag(RoleType.SLFCoordinator) && appointment.AppointmentType.Type.HasFlag(SubAppointmentType.Review))
                                                    {
                                                        StatsSupportServiceType.SLFReviewHours += (float)appointment.Duration.TotalHours;
                                                    }
                                                }
                                                else
                                                {
                                                    StatsSupportServiceType.SLFHours += (float)appointment.Duration.TotalHours;
                                                }
                                            }
                                        }
                                    }
                                    // Advances even when the week had no document or appointments,
                                    // which keeps the loop moving toward EndDate.
                                    weekStart = weekStart.AddDays(7);
                                }
                            }
                        }
                    }

                    // Added after all staff are processed, so results come out grouped by PeriodId
                    // in first-seen order and, within a group, in input order.
                    result.Add(StatsSupportServiceType);
                }
            }
            return result;
        }

        /// <summary>
        /// Reports whether the staff member has any appointment whose start falls on the same
        /// calendar date as date; only the Date parts are compared, so times are ignored.
        /// </summary>
        private bool IsWorking(int userId, DateTime date)
        {
            using (var context = DbContextFactory.Create())
            {
                var result = context.Appointments.ToList().Any(p => p.StaffId == userId && p.Start.Date == date.Date);
                return result;
            }
        }
        #endregion

        #region Holidays
        /// <summary>
        /// Returns all stored public holiday definitions; GetPublicHolidayDates uses this list as
        /// its source.
        /// </summary>
        public List<Entity.Items.PublicHoliday> GetPublicHolidays()
        {
            using (var context = DbContextFactory.Create())
            {
                return context.PublicHolidays.
                    ToList().
                    Select(p => Mapper.MapPublicHoliday(p)).ToList();
            }
        }

        /// <summary>
        /// Stores a holiday definition and returns its id. Non-custom types are kept as one row per
        /// type: adding the same type again updates the existing row's name, date and flags instead
        /// of inserting, while Custom holidays are always inserted.
        /// </summary>
        public int AddPublicHoliday(Entity.Items.PublicHoliday publicHoliday)
        {
            PublicHolidayEntity e = Mapper.MapPublicHoliday(publicHoliday);

            using (var ctx = DbContextFactory.Create())
            {
                PublicHolidayEntity existing = null;

                if (e.Type != PublicHolidayType.Custom)
                {
                    // FirstOrDefault picks one row when several share a type.
                    existing = ctx.PublicHolidays.FirstOrDefault(p => p.Type == e.Type);
                }

                if (existing != null)
                {
                    existing.Name = e.Name;
                    existing.Date = e.Date;
                    existing.IsMondayized = e.IsMondayized;
                    existing.IsRecurring = e.IsRecurring;
                    // Marking the tracked row Modified makes SaveChanges write all of its columns.
                    ctx.Entry(existing).State = EntityState.Modified;
                }
                else
                {
                    ctx.PublicHolidays.Add(e);
                }

                ctx.SaveChanges();
                // For an update this is the existing row's id; for an insert it is the key EF
                // writes back into e after SaveChanges.
                return existing?.Id ?? e.Id;
            }
        }
        #endregion

        #region Roles
        /// <summary>
        /// Saves the role row and returns its id. For an existing role it then replaces each
        /// permission set the caller supplied, and sets left null are kept as they are in the
        /// database.
        /// </summary>
        public int UpdateRole(Entity.Items.Role role)
        {
            RoleEntity r = Mapper.MapRole(role);

            using (var context = DbContextFactory.Create())
            {
                // Id 0 means a new role and is inserted. Any other id is attached as Modified,
                // which overwrites the stored row, and SaveChanges fails if no row has that id.
                if (r.Id == 0)
                    context.Roles.Add(r);
                else
                    context.Entry(r).State = EntityState.Modified;
                context.SaveChanges();
            }
            if (role.Id == 0)
                return r.Id; // a new role's permission rows were inserted with it

            // Each permission update below opens its own context and saves on its own, after the
            // role save has committed. An exception in one leaves the role and any earlier
            // permission sets already saved.
            if (role.AdministrationPermissions != null)
            {
                UpdateAdministrationPermissions(role);
            }
            if (role.DocumentPermissions != null)
            {
                UpdateDocumentPermissions(role);
            }
            if (role.FormPermissions != null)
            {
                UpdateFormPermissions(role);
            }
            if (role.PersonalPlanPermissions != null)
            {
                UpdatePersonalPlanPermissions(role);
            }
            if (role.ServicePermissions != null)
            {
                UpdateServicesPermissions(role);
            }
            if (role.UserPermissions != null)
            {
                UpdateUserPermissions(role);
            }
            if (role.GeneralPermissions != null)
            {
                UpdateGeneralPermissions(role);
            }
            if (role.RosterPermissions != null)
            {
                UpdateRosterPermissions(role);
            }

            return r.Id;
        }

        /// <summary>
        /// Saves each role's own columns as an update, then replaces the permission sets each role
        /// supplies. It always returns true, and failures surface as exceptions.
        /// </summary>
        public bool EditRoles(List<Entity.Items.Role> roles)
        {
            using (var context = DbContextFactory.Create())
            {
                foreach (var role in roles)
                {
                    RoleEntity entity = Mapper.MapRole(role);
                    // Each role is attached as Modified and saved at once, one SaveChanges per
                    // role within the shared context, so roles before a failing one stay saved.
                    // Every role must already exist.
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                }
            }

            // Permission replacement starts only after all role rows are saved and follows the
            // same null-means-keep rule as UpdateRole.
            foreach(var role in roles){

                if (role.AdministrationPermissions != null)
                {
                    UpdateAdministrationPermissions(role);
                }
                if (role.DocumentPermissions != null)
                {
                    UpdateDocumentPermissions(role);
                }
                if (role.FormPermissions != null)
                {
                    UpdateFormPermissions(role);
                }
                if (role.PersonalPlanPermissions != null)
                {
                    UpdatePersonalPlanPermissions(role);
                }
                if (role.ServicePermissions != null)
                {
                    UpdateServicesPermissions(role);
                }
                if (role.UserPermissions != null)
                {
                    UpdateUserPermissions(role);
                }
                if (role.GeneralPermissions != null)
                {
                    UpdateGeneralPermissions(role);
                }
                if (role.RosterPermissions != null)
                {
                    UpdateRosterPermissions(role);
                }
            }

            return true;           
        }

        /// <summary>
        /// Replaces the user permission set of role: the row whose Id equals the role's Id is
        /// deleted and a freshly mapped row is inserted, both in one SaveChanges. The other
        /// Update...Permissions methods follow the same steps for their own set.
        /// </summary>
        private void UpdateUserPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                // AsNoTracking returns an untracked row, and setting its Entry state to Deleted
                // attaches it to this context marked for deletion.
                UserPermissionsEntity obj = context.UserPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                // Callers only call this when the set is non-null, so from them the insert always
                // runs; with a null set the method would only delete.
                if (role.UserPermissions != null)
                {
                    context.UserPermissions.Add(Mapper.Map(role.UserPermissions));
                }
                // The delete and the insert reach the database in the same SaveChanges.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Services permission set, replaced by the same delete-then-insert steps keyed by the
        /// role's Id.
        /// </summary>
        private void UpdateServicesPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                ServicesPermissionsEntity obj = context.ServicesPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.ServicePermissions != null)
                {
                    context.ServicesPermissions.Add(Mapper.Map(role.ServicePermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Personal plan permission set, replaced the same way; the row looked up is the one
        /// sharing the role's Id.
        /// </summary>
        private void UpdatePersonalPlanPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                PersonalPlanPermissionsEntity obj = context.PersonalPlanPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.PersonalPlanPermissions != null)
                {
                    context.PersonalPlanPermissions.Add(Mapper.Map(role.PersonalPlanPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Form permission set, replaced the same way in a context of its own.
        /// </summary>
        private void UpdateFormPermissions(Entity.Items.Role role)
        {

            using (var context = DbContextFactory.Create())
            {
                FormsPermissionsEntity obj = context.FormPermissions.
                 AsNoTracking().
                 Where(_role => _role.Id == role.Id).
                 FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.FormPermissions != null)
                {
                    context.FormPermissions.Add(Mapper.Map(role.FormPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// General permission set, replaced the same way.
        /// </summary>
        private void UpdateGeneralPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                GeneralPermissionsEntity obj = context.GeneralPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.GeneralPermissions != null)
                {
                    context.GeneralPermissions.Add(Mapper.Map(role.GeneralPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Roster permission set, replaced the same way.
        /// </summary>
        private void UpdateRosterPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                RosterPermissionsEntity obj = context.RosterPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.RosterPermissions != null)
                {
                    context.RosterPermissions.Add(Mapper.Map(role.RosterPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Administration permission set, replaced the same way; its table is reached through
        /// AdminPermissions.
        /// </summary>
        private void UpdateAdministrationPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                AdministrationPermissionsEntity obj = context.AdminPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }

                if (role.AdministrationPermissions != null)
                {
                    context.AdminPermissions.Add(Mapper.Map(role.AdministrationPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Document permission set, replaced the same way.
        /// </summary>
        private void UpdateDocumentPermissions(Entity.Items.Role role)
        {
            using (var context = DbContextFactory.Create())
            {
                DocumentsPermissionsEntity obj = context.DocumentPermissions.
                    AsNoTracking().
                    Where(_role => _role.Id == role.Id).
                    FirstOrDefault();


                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (role.DocumentPermissions != null)
                {
                 
                    context.DocumentPermissions.Add(Mapper.Map(role.DocumentPermissions));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Loads one role with all eight permission sets and maps it; an unknown id passes null to
        /// Mapper.MapRole.
        /// </summary>
        public Entity.Items.Role GetRole(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapRole(context.Roles
                    .Include(p => p.AdministrationPermissions)
                    .Include(p => p.DocumentPermissions)
                    .Include(p => p.FormPermissions)
                    .Include(p => p.GeneralPermissions)
                    .Include(p => p.PersonalPlanPermissions)
                    .Include(p => p.RosterPermissions)
                    .Include(p => p.ServicePermissions)
                    .Include(p => p.UserPermissions)
                    .FirstOrDefault(p => p.Id == id));
            }
        }
        /// <summary>
        /// Gets all roles.
        /// </summary>
        /// <returns></returns>
        public List<Entity.Items.Role> GetRoles()
        {

            // Loads every role with its eight permission sets before mapping, so the mapped roles
            // still carry them after the context is disposed.
            using (var context = DbContextFactory.Create())
            {
                return context.Roles.
                       Include(p => p.AdministrationPermissions).
                       Include(p => p.DocumentPermissions).
                       Include(p => p.FormPermissions).
                       Include(p => p.GeneralPermissions).
                       Include(p => p.PersonalPlanPermissions).
                       Include(p => p.RosterPermissions).
                       Include(p => p.ServicePermissions).
                       Include(p => p.UserPermissions).
                       ToList().
                       Select(p => Mapper.MapRole(p)).ToList();
            }
        }

        /// <summary>
        /// Gets all roles of the given type.
        /// </summary>
        /// <returns></returns>
        public List<Entity.Items.Role> GetRolesByType(Raldalio.Shared.Enums.Administration.RoleType type)
        {
            using (var context = DbContextFactory.Create())
            {
                // Filters in memory after loading all roles; HasFlag keeps roles whose RoleType
                // contains every bit of type. Example: a role with SLFCoordinator among other
                // flags matches type SLFCoordinator, and a type of 0 matches every role.
                return context.Roles.
                    Include(p => p.AdministrationPermissions).
                    Include(p => p.DocumentPermissions).
                    Include(p => p.FormPermissions).
                    Include(p => p.GeneralPermissions).
                    Include(p => p.PersonalPlanPermissions).
                    Include(p => p.RosterPermissions).
                    Include(p => p.ServicePermissions).
                    Include(p => p.UserPermissions).
                    ToList().
                    ToList().
                    Where(p => p.RoleType.HasFlag(type)).
                    Select(p => Mapper.MapRole(p)).ToList();
            }
        }
        #endregion

        #region Disabilities
        /// <summary>
        /// Returns the disabilities linked to the user with this id through the Users collection,
        /// each with its type loaded.
        /// </summary>
        public List<Entity.Items.Disability> GetDisabilityByUser(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                return context.Disabilities.
                    Include(p => p.Type).
                    Where(p => p.Users.Any(u => u.Id == id)).
                    ToList().
                    Select(p => Mapper.MapDisability(p)).ToList();
            }
        }

        /// <summary>
        /// Returns every disability with its type loaded.
        /// </summary>
        public List<Entity.Items.Disability> GetDisabilities()
        {
            using (var context = DbContextFactory.Create())
            {
                return context.Disabilities.
                    Include(p => p.Type).
                    ToList().
                    Select(p => Mapper.MapDisability(p)).ToList();
            }
        }

        public List<Entity.Items.DisabilityType> GetDisabilityTypes()
        {
            using (var context = DbContextFactory.Create())
            {
                return context.DisabilityTypes.
                    ToList().
                    Select(p => Mapper.MapDisabilityType(p)).ToList();
            }
        }

        public Entity.Items.DisabilityType GetDisabilityType(int typeId)
        {
            using (var context = DbContextFactory.Create())
            {
                // Single throws when no type, or more than one, has this id.
                return Mapper.MapDisabilityType(context.DisabilityTypes.Single(p => p.Id == typeId));
            }
        }

        /// <summary>
        /// Replaces each non-null disability in its own context and returns true; null entries are
        /// skipped and an empty list does nothing.
        /// </summary>
        public bool UpdateDisabilities(List<Entity.Items.Disability> disabilities)
        {
            foreach (var disability in disabilities)
            {
                if (disability != null)
                {
                    UpdateDisabilities(disability);
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the stored row with the same Id, if any, and inserts the mapped disability in
        /// one SaveChanges, so the stored values are replaced wholesale.
        /// </summary>
        private void UpdateDisabilities(Entity.Items.Disability disability)
        {
            using (var context = DbContextFactory.Create())
            {
                DisabilityEntity obj = context.Disabilities.
                    AsNoTracking().
                    Where(_disability => _disability.Id == disability.Id).
                    FirstOrDefault();

                if (obj != null)
                {
                    context.Entry(obj).State = EntityState.Deleted;
                }
                if (disability != null)
                {
                    context.Disabilities.Add(Mapper.MapDisability(disability));
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Inserts a disability when its mapped Id is 0 and otherwise overwrites the stored one;
        /// both paths resolve the type first, and the method returns true.
        /// </summary>
        public bool AddDisability(Entity.Items.Disability disability)
        {
            using (var context = DbContextFactory.Create())
            {
                DisabilityEntity entity = Mapper.MapDisability(disability);

                if (entity.Id == 0)
                {
                    // The type is loaded from this context and assigned, so the disability refers
                    // to the existing type row; Add would otherwise mark an untracked type object
                    // in the graph as new along with the disability. Single throws if
                    // DisabilityTypeId matches no type.
                    entity.Type = context.DisabilityTypes.Single(p => p.Id == disability.DisabilityTypeId);
                    context.Disabilities.Add(entity);
                    context.SaveChanges();
                }
                else
                {
                    entity.Type = context.DisabilityTypes.Single(p => p.Id == disability.DisabilityTypeId);
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts a new type only when no type with the same Value exists, updates an existing one
        /// by Id, and returns the stored type whose Value matches the input.
        /// </summary>
        public Entity.Items.DisabilityType AddDisabilityType(Entity.Items.DisabilityType type)
        {
            using (var context = DbContextFactory.Create())
            {
                DisabilityTypeEntity entity = Mapper.MapDisabilityType(type);

                if (entity.Id == 0)
                {
                    // Makes adding idempotent by Value: adding the same Value twice inserts once,
                    // and the second call returns the first row.
                    if (!context.DisabilityTypes.Any(p => p.Value == type.Value)) //Check if record already exists
                    {
                        // A second mapped copy is added here, so entity itself is not saved on
                        // this path; the lookup at the end finds the inserted row by Value.
                        context.DisabilityTypes.Add(Mapper.MapDisabilityType(type));
                        context.SaveChanges();
                    }
                }
                else
                {
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                }

                // SingleOrDefault throws if several rows share this Value; after an update it
                // finds the row by the new Value.
                return Mapper.MapDisabilityType(context.DisabilityTypes.SingleOrDefault(p => p.Value == type.Value));
            }
        }
        #endregion

        #region Time Periods
        /// <summary>
        /// Returns the first period whose Start to End range contains date, inclusive at both ends;
        /// with no match, null is passed to Mapper.MapTimePeriod.
        /// </summary>
        public Entity.Items.TimePeriod GetCurrentPeriod(DateTime date)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapTimePeriod(context.TimePeriods.
                    Where(p => date >= p.Start && date <= p.End).
                    FirstOrDefault());
            }
        }

        /// <summary>
        /// Gets the current week of the 4 week cycle
        /// </summary>
        /// <param name="date">Date to check against</param>
        /// <returns>Week Number as an Integer</returns>
        public int GetCurrentWeekOfPeriod(DateTime date)
        {
            // Counts 7-day steps from the period start until the start reaches or passes date.
            // Example: start 1 Jan 00:00 gives 0 for 1 Jan 00:00, 1 for both 1 Jan 09:00 and 8 Jan
            // 00:00, and 2 for 8 Jan 10:00.
            DateTime StartDate = GetCurrentPeriod(date).Start; //get the start date of the current period
            int IntCurrentWeek = 0;

            while (StartDate < date) // while the start date is less than the current date
            {
                IntCurrentWeek++; //add 1 to the current week
                StartDate = StartDate.AddDays(7.0D); //add 7 days to the start date (so we can loop to the next week)
            } // end while

            return IntCurrentWeek; //return the amount of weeks to date
        }

        /// <summary>
        /// Splits the current period into four consecutive 7-day weeks from its Start, each ending
        /// at 23:59:59 on its seventh day. Example: Start 1 Jan gives 1 to 7, 8 to 14, 15 to 21 and
        /// 22 to 28 Jan; the period's own End is not consulted.
        /// </summary>
        public Entity.Items.TimePeriod[] GetFourWeekPeriodInWeeks(DateTime date)
        {
            Entity.Items.TimePeriod[] FourWeekPeriod = new Entity.Items.TimePeriod[4];
            Entity.Items.TimePeriod CurrentBiWeeklyPeriod = GetCurrentPeriod(date);
            for (int i = 0; i < 4; i++)
            {
                FourWeekPeriod[i] = new Entity.Items.TimePeriod();
                FourWeekPeriod[i].Start = CurrentBiWeeklyPeriod.Start.AddDays(7 * i);
                FourWeekPeriod[i].End = FourWeekPeriod[i].Start.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);
            }
            return FourWeekPeriod;
        }

        /// <summary>
        /// Get Fortnightly Period (From four week period)
        /// </summary>
        /// <param name="date">Date to get fortnightly period from</param>
        /// <returns>Fortnightly Period</returns>
        public Entity.Items.TimePeriod GetFortnightPeriod(DateTime date)
        {
            // Splits the current period into two 14-day halves from its Start and returns the one
            // containing date, or null when date falls in neither, such as any day after the 28th.
            Entity.Items.TimePeriod[] FourWeekPeriod = new Entity.Items.TimePeriod[2];
            Entity.Items.TimePeriod CurrentBiWeeklyPeriod = GetCurrentPeriod(date);
            for (int i = 0; i < 2; i++)
            {
                FourWeekPeriod[i] = new Entity.Items.TimePeriod();
                FourWeekPeriod[i].Start = CurrentBiWeeklyPeriod.Start.AddDays(14 * i);
                FourWeekPeriod[i].End = FourWeekPeriod[i].Start.AddDays(13).AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // The two halves do not overlap, so at most one matches.
            Entity.Items.TimePeriod FortnightPeriod = FourWeekPeriod.Where(p => p.Start <= date && p.End >= date).SingleOrDefault();

            return FortnightPeriod;
        }
        #endregion

        #region DateRange
        /// <summary>
        /// Reads the date range stored with Id 1; null is passed to the mapper if that row is
        /// missing.
        /// </summary>
        public Entity.Items.DateRange GetRolloverDates()
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapDateRange(context.DateRanges.
                    Where(p => p.Id == 1).
                    SingleOrDefault());
            }
        }

        /// <summary>
        /// SingleOrDefault returns the one range of this type and throws when two rows share it.
        /// </summary>
        public Entity.Items.DateRange GetDateRange(DateRangeType dateRangeType)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapDateRange(context.DateRanges.
                    Where(p => p.Type == dateRangeType).
                    SingleOrDefault());
            }
        }

        /// <summary>
        /// Inserts or updates a date range and records an audit entry for the change, attributed to
        /// auditUserId.
        /// </summary>
        public void UpdateDateRange(Entity.Items.DateRange dateRange, int auditUserId)
        {
            var entity = Mapper.MapDateRange(dateRange);

            using (var context = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    context.DateRanges.Add(entity);
                    context.SaveChanges();
                    // The audit runs after SaveChanges so entity.Id holds the new key.
                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.DateRange, auditType: AuditType.Add);
                }
                else
                {
                    // The stored version is read untracked and cloned before the update, so the
                    // audit gets the old values; reading it after the save would return the new
                    // ones.
                    var previousVersion = context.DateRanges.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();
                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.DateRange, auditType: AuditType.Edit, oldData: previousVersion, newData: entity);
                }
            }
        }
        #endregion

        #region Time Periods
        /// <summary>
        /// Returns every time period, mapped after loading.
        /// </summary>
        public List<Entity.Items.TimePeriod> GetPeriods()
        {
            using (var context = DbContextFactory.Create())
            {
                var periods = context.TimePeriods.ToList();
                return periods.Select(p => Mapper.MapTimePeriod(p)).ToList();
            }
        }

        /// <summary>
        /// Same inclusive containment lookup as GetCurrentPeriod, returning the first match or
        /// mapping null.
        /// </summary>
        public Entity.Items.TimePeriod GetTimePeriod(DateTime date)
        {
            using (var context = DbContextFactory.Create())
            {
                return Mapper.MapTimePeriod(context.TimePeriods.
                    Where(p => date >= p.Start && date <= p.End).
                    FirstOrDefault());
            }
        }


        #endregion

        #region Version
        /// <summary>
        /// Updates Version in Database
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public int UpdateVersion(Entity.Items.Version version)
        {
            // A non-zero Id overwrites the stored version and Id 0 inserts a new one; after an
            // insert the returned Id is the new key.
            VersionEntity v = Mapper.MapVersion(version);

            using (var context = DbContextFactory.Create())
            {
                if (v.Id != 0)
                    context.Entry(v).State = EntityState.Modified;

                else
                    context.Versions.Add(v);

                context.SaveChanges();
            }
            return v.Id;
        }

        /// <summary>
        /// Always inserts, whatever Id the mapped version carries, and returns the Id after saving.
        /// </summary>
        public int AddVersion(Entity.Items.Version version)
        {
            VersionEntity v = Mapper.MapVersion(version);

            using (var context = DbContextFactory.Create())
            {
                context.Versions.Add(v);
                context.SaveChanges();
            }
            return v.Id;
        }


        /// <summary>
        /// Get Version From Database
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Entity.Items.Version GetVersion(VersionType type)
        {
            Entity.Items.Version v = null;
            using (var context = DbContextFactory.Create())
            {
                // Loads the single version of this type with its changes; more than one version of
                // the type makes SingleOrDefault throw, and none passes null to the mapper.
                v = Mapper.MapVersion(context.Versions.Include(p => p.Changes).SingleOrDefault(p => p.VersionType == type));
            }
            return v;
        }

        /// <summary>Gets all versions
        /// </summary>
        public List<Entity.Items.Version> GetAllVersions()
        {
            // Opens RaldalioDevDB directly instead of going through DbContextFactory, and returns
            // every version with its changes.
            using (var context = new RaldalioDevDB())
            {
                return context.Versions.Include(p => p.Changes).ToList().Select(p => Mapper.MapVersion(p)).ToList();
            }
        }

        /// <summary>Gets all versions of the given type
        /// </summary>
        public List<Entity.Items.Version> GetAllVersionsByType(VersionType type)
        {
            using (var context = DbContextFactory.Create())
            {
                // Unlike GetVersion, this accepts any number of versions per type.
                return context.Versions.Include(p => p.Changes).Where(p => p.VersionType == type).ToList().Select(p => Mapper.MapVersion(p)).ToList();
            }
        }

        /// <summary>
        /// Loads the tracked version of this type and adds 1 to Build, leaving Major, Minor and
        /// Revision as they are.
        /// </summary>
        public void IncrementBuild(VersionType type)
        {
            using (var context = DbContextFactory.Create())
            {
                context.Versions.SingleOrDefault(p => p.VersionType == type).Build += 1;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Increment Major Version
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public Raldalio.Entity.Items.Version IncrementMajor(int versionId)
        {
            Raldalio.Entity.Items.Version retVal = null;
            using (var context = DbContextFactory.Create())
            {
                // The entity is tracked, so the changes below are written by SaveChanges and the
                // mapped result reflects them. Example: Major 2, Minor 3, Revision 4, Build 5
                // becomes 3, 0, 0, 0.
                var versionEntity = context.Versions.SingleOrDefault(p => p.Id == versionId);
                versionEntity.Major++;
                versionEntity.Minor = 0;
                versionEntity.Revision = 0;
                versionEntity.Build = 0;
                context.SaveChanges();
                retVal = Mapper.MapVersion(versionEntity);
            }
            return retVal;
        }

        /// <summary>
        /// Raises Minor and resets Revision and Build, leaving Major alone: 2, 3, 4, 5 becomes 2,
        /// 4, 0, 0.
        /// </summary>
        public Raldalio.Entity.Items.Version IncrementMinor(int versionId)
        {
            Raldalio.Entity.Items.Version retVal = null;
            using (var context = DbContextFactory.Create())
            {
                var versionEntity = context.Versions.SingleOrDefault(p => p.Id == versionId);
                versionEntity.Minor++;
                versionEntity.Revision = 0;
                versionEntity.Build = 0;
                context.SaveChanges();
                retVal = Mapper.MapVersion(versionEntity);
            }
            return retVal;
        }


        /// <summary>
        /// Raises Revision and resets Build only: 2, 3, 4, 5 becomes 2, 3, 5, 0.
        /// </summary>
        public Raldalio.Entity.Items.Version IncrementRevision(int versionId)
        {
            Raldalio.Entity.Items.Version retVal = null;
            using (var context = DbContextFactory.Create())
            {
                var versionEntity = context.Versions.SingleOrDefault(p => p.Id == versionId);
                versionEntity.Revision++;
                versionEntity.Build = 0;
                context.SaveChanges();
                retVal = Mapper.MapVersion(versionEntity);
            }
            return retVal;
        }

        /// <summary>
        /// Marks the version published and stamps DatePublished with the server's local time; the
        /// version numbers are not changed.
        /// </summary>
        public Raldalio.Entity.Items.Version PublishBuild(int versionId)
        {
            Raldalio.Entity.Items.Version retVal = null;
            using (var context = DbContextFactory.Create())
            {
                var versionEntity = context.Versions.SingleOrDefault(p => p.Id == versionId);
                versionEntity.Published = true;
                versionEntity.DatePublished = DateTime.Now;
                context.SaveChanges();
                retVal = Mapper.MapVersion(versionEntity);
            }
            return retVal;
        }
        #endregion

        #region VersionChange
        /// <summary>
        /// Updates Version Change in Database
        /// </summary>
        /// <param name="versionChange"></param>
        /// <returns></returns>
        public int UpdateVersionChange(Entity.Items.VersionChange versionChange)
        {
            // Inserts when the mapped Id is 0 and otherwise overwrites the stored change,
            // returning its Id.
            Entity.Entity.VersionChangeEntity v = Mapper.MapVersionChange(versionChange);

            using (var context = DbContextFactory.Create())
            {

                if (v.Id == 0)
                {
                    context.VersionChanges.Add(v);
                }
                else
                    context.Entry(v).State = EntityState.Modified;

                context.SaveChanges();
                return v.Id;
            }
        }
        #endregion

        #region Funder
        /// <summary>
        /// Add NASC To Database
        /// </summary>
        /// <param name="nasc"></param>
        /// <returns></returns>
        public int AddNASC(Entity.Items.NASC nasc)
        {

            NASCEntity n = Mapper.MapNASC(nasc);

            using (var context = DbContextFactory.Create())
            {

                // The funder is replaced by the row loaded in this context, so the NASC links to
                // the existing funder and Add does not also insert the mapped funder as new.
                // Single throws if the funder id is unknown.
                n.Funder = context.Funders.Single(p => p.Id == nasc.Funder.Id);

                if (n.Id == 0)
                {
                    context.NASCs.Add(n);
                }
                else
                {
                    context.Entry(n).State = EntityState.Modified;
                }

                context.SaveChanges();
                return n.Id;

            }

        }

        /// <summary>
        /// Add Funder To Database
        /// </summary>
        /// <param name="funder"></param>
        /// <returns></returns>
        public int AddFunder(Entity.Items.Funder funder)
        {

            // Inserts when the mapped Id is 0 and otherwise overwrites the stored funder,
            // returning its Id.
            FunderEntity f = Mapper.MapFunder(funder);

            using (var context = DbContextFactory.Create())
            {

                if (f.Id == 0)
                {
                    context.Funders.Add(f);
                }
                else
                {
                    context.Entry(f).State = EntityState.Modified;
                }

                context.SaveChanges();
                return f.Id;

            }

        }

        /// <summary>
        /// Get all NASC data. 
        /// </summary>
        /// <returns></returns>
        public List<Entity.Items.NASC> GetNASCs()
        {

            using (var context = DbContextFactory.Create())
            {
                // Each NASC comes back with its funder loaded.
                return context.NASCs.Include(p => p.Funder).ToList().Select(p => Mapper.MapNASC(p)).ToList();
            }

        }

        /// <summary>
        /// Get all Funders.
        /// </summary>
        /// <returns></returns>
        public List<Entity.Items.Funder> GetFunders()
        {

            using (var context = DbContextFactory.Create())
            {
                // Returns all funders, mapped after loading.
                return context.Funders.ToList().Select(p => Mapper.MapFunder(p)).ToList();
            }

        }
        #endregion

        #region Holidays
        /// <summary>
        /// Expands each stored holiday definition into a dated occurrence for every calendar year
        /// from startDate to endDate and keeps the ones inRange accepts. The list is ordered by
        /// year, then by definition order.
        /// </summary>
        public List<Raldalio.Entity.Items.PublicHolidayDate> GetPublicHolidayDates(DateTime startDate, DateTime endDate)
        {
            List<Raldalio.Entity.Items.PublicHolidayDate> retval = new List<Raldalio.Entity.Items.PublicHolidayDate>();
            List<Raldalio.Entity.Items.PublicHoliday> phs = GetPublicHolidays();

            //We need to do anything between the following years
            List<int> yearsToCalculate = new List<int>();
            // Years run from startDate.Year to endDate.Year inclusive. Example: 20 Dec 2024 to 10
            // Jan 2025 gives 2024 and 2025; an endDate in an earlier year than startDate still
            // yields startDate's year.
            int tmpSE = startDate.Year;
            yearsToCalculate.Add(tmpSE);
            while (tmpSE < endDate.Year)
            {
                tmpSE++;
                yearsToCalculate.Add(tmpSE);
            }

            foreach (int year in yearsToCalculate)
            {
                foreach (Raldalio.Entity.Items.PublicHoliday ph in phs)
                {
                    Raldalio.Entity.Items.PublicHolidayDate holdt = new Raldalio.Entity.Items.PublicHolidayDate();


                    // Custom and Anzac definitions are dated from their stored Date; all other
                    // types go through the rules in GetDateByType.
                    if (ph.Type == Raldalio.Shared.Enums.Administration.PublicHolidayType.Custom ||
                        ph.Type == Raldalio.Shared.Enums.Administration.PublicHolidayType.Anzac)
                    {
                        holdt.Name = ph.Name;
                        if (ph.IsRecurring)
                        {
                            // A recurring definition takes its stored month and day in this year;
                            // a non-recurring one only gets a date in its own year and is left
                            // undated in the others.
                            holdt.Date = new DateTime(year, ph.Date.Month, ph.Date.Day);
                        }
                        else if (ph.Date.Year == year)
                        {
                            holdt.Date = ph.Date;
                        }
                        holdt.HolidayType = ph.Type;
                        // Only definitions marked IsMondayized get a MondayDate: Saturday moves 2
                        // days and Sunday 1 day forward, both landing on Monday, and a weekday
                        // leaves MondayDate unset.
                        if (ph.IsMondayized)
                        {
                            if (holdt.Date.DayOfWeek == DayOfWeek.Saturday)
                            {
                                holdt.MondayDate = holdt.Date.AddDays(2);
                            }
                            else if (holdt.Date.DayOfWeek == DayOfWeek.Sunday)
                            {
                                holdt.MondayDate = holdt.Date.AddDays(1);
                            }
                        }
                    }
                    else
                    {
                         // NextOccurrence is false, so the date stays in this year instead of
                         // rolling forward relative to today.
                         holdt = GetDateByType(ph, false, year);
                    }

                    // Kept when either the actual date or its Monday replacement lies in range.
                    if (inRange(startDate, endDate, holdt))
                    {
                        retval.Add(holdt);
                    }
                }
            }



            return retval;
        }

        /// <summary>
        /// Returns false only when both Date and MondayDate fall outside start to end, with
        /// inclusive bounds. Example: Christmas 2022 fell on Sunday 25 Dec with MondayDate 27 Dec,
        /// so a range of 26 to 31 Dec keeps it through the Monday date.
        /// </summary>
        static bool inRange(DateTime start, DateTime end, Raldalio.Entity.Items.PublicHolidayDate CheckDate)
        {
            bool retBool = true;
            if (CheckDate.Date != System.DateTime.MaxValue || CheckDate.Date != System.DateTime.MinValue)
            {
                if (CheckDate.Date < start || CheckDate.Date > end)
                {
                    if (CheckDate.MondayDate != System.DateTime.MaxValue || CheckDate.MondayDate != System.DateTime.MinValue)
                    {
                        if (CheckDate.MondayDate < start || CheckDate.MondayDate > end)
                        {
                            retBool = false;
                        }
                    }
                    else
                    {
                        retBool = false;
                    }
                }
            }
            return retBool;
        }

        /// <summary>
        /// Steps forward from 1 June to the first Monday on or after it. Example: 1 June 2024 was a
        /// Saturday, so the result is 3 June.
        /// </summary>
        public DateTime QueensBirthday(int year)
        {
            //Work Out Queens Birthday Weekend
            DateTime dt1 = new DateTime(year, 6, 1);
            while (dt1.DayOfWeek != DayOfWeek.Monday)
            {
                dt1 = dt1.AddDays(1);
            }
            return dt1;
        }

        /// <summary>
        /// Finds the first Monday of October and adds 21 days, giving the fourth Monday. Example: 1
        /// Oct 2024 was a Tuesday and the first Monday 7 Oct, so the result is 28 Oct.
        /// </summary>
        public DateTime LabourDay(int year)
        {
            //Work Out Labour Day
            DateTime dt1 = new DateTime(year, 10, 1);
            while (dt1.DayOfWeek != DayOfWeek.Monday)
            {
                dt1 = dt1.AddDays(1);
            }
            dt1 = dt1.AddDays(21);//Jump Forward Three Weeks to Get Labour Day
            return dt1;
        }

        public DateTime AucklandAnniversary(int year)
        {
            // The Monday nearest 29 January, or that date itself when it is a Monday. Example: 29
            // Jan 2025 was a Wednesday, so the result is Monday 27 Jan.
            return NearestDayOfWeekToDate(new DateTime(year, 1, 29), DayOfWeek.Monday);
        }

        /// <summary>
        /// Returns the date of dayOfWeek closest to date by trying date, then one day later, one
        /// earlier, two later, two earlier, and so on. Within three days either side, exactly one
        /// date has any given weekday, so there is never a tie to break.
        /// </summary>
        public DateTime NearestDayOfWeekToDate(DateTime date, DayOfWeek dayOfWeek)
        {

            DateTime adjDate = date;
            int dayToAddFromDate = 1;
            bool pozNeg = false;
            while (date.DayOfWeek != dayOfWeek)
            {
                if (adjDate.DayOfWeek == dayOfWeek)
                {
                    date = adjDate;
                }
                else
                {
                    // adjDate swings about the original date by a step that grows by one each
                    // time: +1, -2, +3, -4 move it to date+1, date-1, date+2, date-2. Once adjDate
                    // hits the target, the next pass copies it into date, which ends the loop.
                    if (pozNeg)
                    {
                        adjDate = adjDate.AddDays(-(dayToAddFromDate));
                        pozNeg = false;
                    }
                    else
                    {
                        adjDate = adjDate.AddDays(dayToAddFromDate);
                        pozNeg = true;
                    }
                    dayToAddFromDate++;
                }
            }
            return date;
        }

        /// <summary>
        /// First Monday of September plus 21 days, which is the fourth Monday of September.
        /// </summary>
        public DateTime CanterburySouthAnniversary(int year)
        {
            DateTime dt1 = new DateTime(year, 9, 1);
            while (dt1.DayOfWeek != DayOfWeek.Monday)
            {
                dt1 = dt1.AddDays(1);
            }
            dt1 = dt1.AddDays(21);//Jump Forward Three Weeks
            return dt1;
        }

        public DateTime ChathamIslandsAnniversary(int year)
        {
            // The Monday nearest 30 November.
            return NearestDayOfWeekToDate(new DateTime(year, 11, 30), DayOfWeek.Monday);
        }

        public DateTime HawkesBayAnniversary(int year)
        {
            // Three days before Labour Day, so always the Friday before it.
            return LabourDay(year).AddDays(-3);
        }

        public DateTime MarlboroughAnniversary(int year)
        {
            // Seven days after Labour Day, so the following Monday.
            return LabourDay(year).AddDays(7);
        }

        public DateTime NelsonAnniversary(int year)
        {
            // The Monday nearest 1 February.
            return NearestDayOfWeekToDate(new DateTime(year, 2, 1), DayOfWeek.Monday);
        }

        public DateTime OtagoAnniversary(int year)
        {
            // The Monday nearest 23 March.
            return NearestDayOfWeekToDate(new DateTime(year, 3, 23), DayOfWeek.Monday);
        }

        public DateTime SouthlandAnniversary(int year)
        {
            // Two days after Easter Sunday, so the Tuesday after Easter.
            return EasterSunday(year).AddDays(2);
        }

        /// <summary>
        /// First Monday of March plus 7 days, which is the second Monday of March.
        /// </summary>
        public DateTime TaranakiAnniversary(int year)
        {
            DateTime dt1 = new DateTime(year, 3, 1);
            while (dt1.DayOfWeek != DayOfWeek.Monday)
            {
                dt1 = dt1.AddDays(1);
            }
            dt1 = dt1.AddDays(7);
            return dt1;
        }

        public DateTime WellingtonAnniversary(int year)
        {
            // The Monday nearest 22 January.
            return NearestDayOfWeekToDate(new DateTime(year, 1, 22), DayOfWeek.Monday);
        }

        public DateTime WestlandAnniversary(int year)
        {
            // The Monday nearest 1 December.
            return NearestDayOfWeekToDate(new DateTime(year, 12, 1), DayOfWeek.Monday);
        }


        /// <summary>
        /// First Tuesday of November plus 10 days, so always a Friday. Example: 1 Nov 2024 was a
        /// Friday and the first Tuesday 5 Nov, so the result is Friday 15 Nov.
        /// </summary>
        public DateTime CanterburyAnniversary(int year)
        {
            DateTime dt1 = new DateTime(year, 11, 1);
            while (dt1.DayOfWeek != DayOfWeek.Tuesday)
            {
                dt1 = dt1.AddDays(1);
            }
            dt1 = dt1.AddDays(10);
            return dt1;
        }

        /// <summary>
        /// Computes the Gregorian Easter Sunday with integer arithmetic only. Every division
        /// truncates, and the result is a day count from March that rolls into April when it passes
        /// 31.
        /// </summary>
        public DateTime EasterSunday(int year)
        {
            //ReSharper disable once RedundantAssignment
            int day = 0;
            //ReSharper disable once RedundantAssignment
            int month = 0;

            // Trace for 2024: g is 10, c is 20, h is (20 - 5 - 6 + 190 + 15) % 30 = 4, i is 4, and
            // the weekday term (2024 + 506 + 4 + 2 - 20 + 5) % 7 is 1. So day = 4 - 1 + 28 = 31,
            // giving 31 March 2024.
            int g = year % 19;
            int c = year / 100;
            int h = (c - c / 4 - (8 * c + 13) / 25 + 19 * g + 15) % 30;
            int i = h - h / 28 * (1 - h / 28 * (29 / (h + 1)) * ((21 - g) / 11));
            day = i - ((year + year / 4 + i + 2 - c + c / 4) % 7) + 28;
            month = 3;

            // Days beyond 31 belong to April. Example: for 2025 h is 23, i is 23 and the weekday
            // term is 0, so day is 51 and the result is 20 April.
            if (day > 31)
            {
                month++;
                day -= 31;
            }
            return new DateTime(year, month, day);

        }

        /// <summary>
        /// Dates one holiday definition in yearToUse according to its type: fixed days with weekend
        /// replacements for national holidays, Easter offsets, and the regional calculators. Types
        /// the switch does not list, such as Custom, come back with Date and MondayDate at
        /// DateTime.MinValue and only name and type filled in.
        /// </summary>
        public Raldalio.Entity.Items.PublicHolidayDate GetDateByType(Raldalio.Entity.Items.PublicHoliday holiday, bool NextOccurrence, int inYear = 0)
        {
            Raldalio.Entity.Items.PublicHolidayDate retVal = new Raldalio.Entity.Items.PublicHolidayDate();
            retVal.HolidayType = holiday.Type;
            retVal.Date = DateTime.MinValue;
            retVal.MondayDate = DateTime.MinValue;
            retVal.Name = holiday.Name;
            //We don't have a year, so assume the current year if we want one
            int yearToUse = DateTime.Now.Year;
            // An inYear of 0 means the current year on the server clock.
            if (inYear != 0)
            {
                yearToUse = inYear;
            }

            switch (retVal.HolidayType)
            {
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.NewYear:
                    retVal.Date = new DateTime(yearToUse, 1, 1);
                    // With NextOccurrence, a date already passed moves to next year. DateTime.Now
                    // includes the time, so on the holiday itself any moment after midnight counts
                    // as passed.
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = retVal.Date.AddYears(1); }
                    // Either weekend day moves 2 days: Saturday 1 Jan becomes Monday 3 Jan, and
                    // Sunday 1 Jan becomes Tuesday 3 Jan because 2 Jan is then the Monday.
                    if (retVal.Date.DayOfWeek == DayOfWeek.Saturday || retVal.Date.DayOfWeek == DayOfWeek.Sunday) retVal.MondayDate = retVal.Date.AddDays(2);
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.AfterNewYearsDay:
                    retVal.Date = new DateTime(yearToUse, 1, 2);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = retVal.Date.AddYears(1); }
                    // Saturday 2 Jan becomes Monday 4 Jan, and Sunday 2 Jan becomes Tuesday 4 Jan,
                    // after New Year's own move to Monday 3 Jan.
                    if (retVal.Date.DayOfWeek == DayOfWeek.Saturday || retVal.Date.DayOfWeek == DayOfWeek.Sunday) retVal.MondayDate = retVal.Date.AddDays(2);
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.WaitangiDay:
                    DateTime tmpWaiDay = new DateTime(yearToUse, 2, 6);
                    if (((DateTime.Now > tmpWaiDay) && NextOccurrence))
                    { tmpWaiDay = tmpWaiDay.AddYears(1); }
                    retVal.Date = tmpWaiDay;
                    // Waitangi Day gets a MondayDate only when it falls on a weekend: Sunday moves
                    // forward 1 day and Saturday 2, while on a weekday MondayDate stays MinValue.
                    // The Saturday test sees the already adjusted date, so a Sunday is moved only
                    // once.
                    if (tmpWaiDay.DayOfWeek == DayOfWeek.Sunday)
                    {
                        tmpWaiDay = tmpWaiDay.AddDays(1);
                        retVal.MondayDate = tmpWaiDay;
                    }
                    if (tmpWaiDay.DayOfWeek == DayOfWeek.Saturday)
                    {
                        tmpWaiDay = tmpWaiDay.AddDays(2);
                        retVal.MondayDate = tmpWaiDay;
                    }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.GoodFriday:
                    // Good Friday is two days before Easter Sunday; for 2024 that is 29 March.
                    DateTime tmpGoodFriday = EasterSunday(yearToUse).AddDays(-2);
                    if (((DateTime.Now > tmpGoodFriday) && NextOccurrence))
                    { tmpGoodFriday = EasterSunday(yearToUse + 1).AddDays(-2); }
                    retVal.Date = tmpGoodFriday;
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.EasterMonday:
                    // Easter Monday is the day after Easter Sunday; for 2024 that is 1 April.
                    DateTime tmpEasterMonday = EasterSunday(yearToUse).AddDays(1);
                    if (((DateTime.Now > tmpEasterMonday) && NextOccurrence))
                    { tmpEasterMonday = EasterSunday(yearToUse + 1).AddDays(1); }
                    retVal.Date = tmpEasterMonday;
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.AnzacDay:
                    // The same weekend rule as Waitangi Day, applied to 25 April.
                    DateTime tmpAnzacDay = new DateTime(yearToUse, 4, 25);
                    if (((DateTime.Now > tmpAnzacDay) && NextOccurrence))
                    { tmpAnzacDay = tmpAnzacDay.AddYears(1); }
                    retVal.Date = tmpAnzacDay;
                    if (tmpAnzacDay.DayOfWeek == DayOfWeek.Sunday)
                    {
                        tmpAnzacDay = tmpAnzacDay.AddDays(1);
                        retVal.MondayDate = tmpAnzacDay;
                    }
                    if (tmpAnzacDay.DayOfWeek == DayOfWeek.Saturday)
                    {
                        tmpAnzacDay = tmpAnzacDay.AddDays(2);
                        retVal.MondayDate = tmpAnzacDay;
                    }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.QueensBirthday:
                    retVal.Date = QueensBirthday(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = QueensBirthday(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.LabourDay:
                    retVal.Date = LabourDay(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = LabourDay(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.Boxing:
                    // Unlike the earlier fixed holidays, MondayDate is always set here: the date
                    // itself on weekdays, otherwise 2 days later, so Saturday becomes Monday and
                    // Sunday becomes Tuesday, after Christmas's own move.
                    DateTime tmpBoxing = new DateTime(yearToUse, 12, 26);
                    if (((DateTime.Now > tmpBoxing) && NextOccurrence))
                    {
                        tmpBoxing = tmpBoxing.AddYears(1);
                        retVal.Date = tmpBoxing;
                    }
                    retVal.Date = tmpBoxing;
                    if (tmpBoxing.DayOfWeek == DayOfWeek.Saturday) tmpBoxing = tmpBoxing.AddDays(2);
                    if (tmpBoxing.DayOfWeek == DayOfWeek.Sunday) tmpBoxing = tmpBoxing.AddDays(2);
                    retVal.MondayDate = tmpBoxing;
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.Christmas:
                    // Either weekend day moves 2 days: Saturday 25 Dec becomes Monday 27 Dec, and
                    // Sunday 25 Dec becomes Tuesday 27 Dec while Boxing Day keeps Monday 26 Dec.
                    // On weekdays MondayDate equals Date.
                    DateTime tmpXmas = new DateTime(yearToUse, 12, 25);
                    if (((DateTime.Now > tmpXmas) && NextOccurrence))
                    {
                        tmpXmas = tmpXmas.AddYears(1);
                        retVal.Date = tmpXmas;
                    }
                    retVal.Date = tmpXmas;
                    if (tmpXmas.DayOfWeek == DayOfWeek.Sunday || tmpXmas.DayOfWeek == DayOfWeek.Saturday) tmpXmas = tmpXmas.AddDays(2);
                    retVal.MondayDate = tmpXmas;
                    break;
                // The regional anniversaries only set Date, and MondayDate stays MinValue, because
                // each calculator already returns the day to use.
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.AucklandAnniversary:
                    retVal.Date = AucklandAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = AucklandAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.CanterburySouthAnniversary:
                    retVal.Date = CanterburySouthAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = CanterburySouthAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.CanterburyAnniversary:
                    retVal.Date = CanterburyAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = CanterburyAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.ChathamIslandsAnniversary:
                    retVal.Date = ChathamIslandsAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = ChathamIslandsAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.HawkesBayAnniversary:
                    retVal.Date = HawkesBayAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = HawkesBayAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.MarlboroughAnniversary:
                    retVal.Date = MarlboroughAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = MarlboroughAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.NelsonAnniversary:
                    retVal.Date = NelsonAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = NelsonAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.OtagoAnniversary:
                    retVal.Date = OtagoAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = OtagoAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.SouthlandAnniversary:
                    retVal.Date = SouthlandAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = SouthlandAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.TaranakiAnniversary:
                    retVal.Date = TaranakiAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = TaranakiAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.WellingtonAnniversary:
                    retVal.Date = WellingtonAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = WellingtonAnniversary(yearToUse + 1); }
                    break;
                case Raldalio.Shared.Enums.Administration.PublicHolidayType.WestlandAnniversary:
                    retVal.Date = WestlandAnniversary(yearToUse);
                    if (((DateTime.Now > retVal.Date) && NextOccurrence))
                    { retVal.Date = WestlandAnniversary(yearToUse + 1); }
                    break;
            }
            //Other As Provided
            return retVal;
        }
        #endregion

    }

}

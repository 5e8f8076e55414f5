/*
 * Saves unclaimed appointments and reads appointment lists for the scheduling period that contains
 * a given date. The save method maps the incoming object to an entity, then inserts it when its Id
 * is 0 or checks that the row exists and overwrites it otherwise, writing an audit record after
 * each save. The three read methods ask LookupService for the current period, filter Appointments
 * in one Entity Framework query, and project each row into an Items.Appointment with its service
 * line, documents, type and users. Every read and write opens its own context from
 * DbContextFactory and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.WCF.Contracts;
using Appointment = Raldalio.Entity.Items.Appointment;
using AppointmentType = Raldalio.Entity.Items.AppointmentType;
using ServiceLine = Raldalio.Entity.Items.ServiceLine;
using User = Raldalio.Entity.Items.User;
using AppointmentEntity = Raldalio.Entity.Entity.AppointmentEntity;
using Raldalio.Shared.Enums.Appointments;
using System.Transactions;
using System.Data;
using System.Web;

namespace Raldalio.WCF.Services {
    public partial class AsyncAppointmentService : IAsyncAppointmentContract {

		/// <summary>
		/// Updates an unclaimed appointment in the database.
		/// </summary>
		/// <param name="appointment">Appointment to be updated or created.</param>
		/// <param name="auditUserId">User that is performing the operation.</param>
		/// <returns>Id of the updated object, if created it will be the newly generated Id.</returns>
		public async Task<int> UpdateUnclaimedAppointmentAsync(UnclaimedAppointment appointment, int auditUserId)
		{
			// A null appointment is rejected before mapping, so no context is opened and nothing
			// is audited.
			if (appointment == null) {
				throw new ArgumentNullException("appointment");
			}

			// Mapping happens before any database work, and the mapped entity's Id alone decides
			// between insert and update.
			var entity = Mapper.MapUnclaimedAppointment(appointment);

			// The audit calls reuse this same context, so they must finish inside the using block
			// before it is disposed.
			using (var context = DbContextFactory.Create())
			{
				// An Id of 0 means a new row whose key the database generates.
				if (entity.Id == 0) {
					//Add new UnclaimedAppointment to the database
					context.UnclaimedAppointments.Add(entity);
					// Saving first is required, because SaveChangesAsync writes the generated key
					// back into entity.Id, and the audit needs that key rather than 0.
					await context.SaveChangesAsync();
					//Audit changes
					await AuditTrail.AuditAsync(context, auditUserId, entity.StaffId, entity.ClientId, entity.Id,
												AuditObject.UnclaimedAppointment, AuditType.Creation);
				} else {
					//Check if entity exists in the database.
					var oldEntity = await context.UnclaimedAppointments.AsNoTracking().SingleOrDefaultAsync(p => p.Id == entity.Id);
					// The existing row was read without tracking, so attaching entity with the
					// same key below does not clash with a tracked copy. The row is also passed to
					// the audit as the before-image.
					if (oldEntity == null) {
						// A nonzero Id with no matching row aborts the update before anything is
						// written or audited.
						throw new InvalidOperationException("The appointment to update does not exist.");
					}
					//Update entity in database.
                    context.Entry(entity).State = EntityState.Modified;
                    // Marking the whole entity Modified makes the save write every mapped column
                    // from the incoming values, not only the ones that differ from oldEntity.
                    await context.SaveChangesAsync();
					//Audit changes
					await AuditTrail.AuditAsync(context, auditUserId, entity.StaffId, entity.ClientId, entity.Id,
												AuditObject.UnclaimedAppointment, AuditType.Modification, oldEntity, entity);
				}
			}
			// For an insert this is the newly generated key; for an update it is the caller's Id
			// unchanged.
			return entity.Id;
		}

		/// <summary>
		/// Gets appointment locking data for the given user.
		/// </summary>
		/// <param name="userId">The id of the user to get locking data for.</param>
		/// <returns>The appointments for locking.</returns>
        public async Task<List<Appointment>> GetAppointmentsForLockingAsync(int userId)
        {
            // The absolute stopwatch spans the whole method. The local one is restarted for each
            // subsection, and both only feed Debug output.
            var absoluteStopwatch = Stopwatch.StartNew();
            var localStopwatch = new Stopwatch();

            localStopwatch.Restart();
            // Only the local server date is used. It selects the period, so a call just after
            // midnight may fall in a different period than one just before.
            var now          = DateTime.Now;
            var date         = now.Date;
            localStopwatch.Stop();
            Debug.WriteLine($"PullingAppointmentsForLocking; Profiling time: Subsection 1... finished in {localStopwatch.Elapsed}... Absolute elapsed: {absoluteStopwatch.Elapsed}");

            localStopwatch.Restart();
            // The returned period bounds the window as start inclusive and end exclusive.
            var period = new LookupService().GetCurrentPeriod(date);

            // These plain DateTime locals are what the query captures, so Entity Framework sends
            // them as parameters.
            DateTime start = period.Start;
            DateTime end = period.End;
            localStopwatch.Stop();
            Debug.WriteLine($"PullingAppointmentsForLocking; Profiling time: Subsection 2... finished in {localStopwatch.Elapsed}... Absolute elapsed: {absoluteStopwatch.Elapsed}");

            localStopwatch.Restart();
            using (var context = DbContextFactory.Create())
            {
                // A row qualifies if it starts inside the period or is a Pattern-type appointment,
                // whatever its date. Single (non-recurring) canceled appointments are dropped, but
                // canceled rows with other recurrence types are kept. The user may be either the
                // client or the staff member. Updated becomes whole minutes since 1970-01-01 via
                // SQL DATEDIFF, so a timestamp one day after that epoch yields 1440, and a null
                // Updated yields 0.
                var results = await context.Appointments
                              .Where(p => (p.Start >= start && p.Start < end || p.RecurrenceType == RecurrenceType.Pattern) &&
                                          !(p.RecurrenceType == RecurrenceType.None && p.Status == AppointmentStatus.Canceled) &&
                                          (p.ClientId == userId || p.StaffId == userId))
                              .Select(p => new Appointment
                              {
                                  Id                     = p.Id,
                                  Start                  = p.Start,
                                  End                    = p.End,
                                  RecurrenceType         = p.RecurrenceType,
                                  RecurrenceInfo         = p.RecurrenceInfo ?? string.Empty,
                                  Status                 = p.Status,
                                  OriginalOccurenceEnd   = p.OriginalOccerenceEnd,
                                  OriginalOccurenceStart = p.OriginalOccurenceStart,
                                  PatternId              = p.PatternId,
                                  RecurrenceId           = p.RecurrenceId,
                                  RecurrenceIndex        = p.RecurrenceIndex,
                                  ServiceLineId          = p.ServiceLineId,
                                  ServiceLine            = p.ServiceLine == null
                                       ? (ServiceLine)null
                                       : new ServiceLine {
                                           UserId        = p.ServiceLine.UserId,
                                           Id            = p.ServiceLine.Id,
                                           Status        = p.ServiceLine.Status,
                                           End           = p.ServiceLine.End,
                                           ServiceType   = p.ServiceLine.ServiceType == null
                                                ? (Raldalio.Entity.Items.ServiceType)null
                                                : new Raldalio.Entity.Items.ServiceType {
                                                    Id   = p.ServiceLine.ServiceType.Id,
                                                    Name = p.ServiceLine.ServiceType.Name
                                                },
                                           Documents     = p.ServiceLine.ServiceDocuments.Select(doc => new ServiceDocument {
                                                    Id                   = doc.Id,
                                                    WeeklyHours          = doc.WeeklyHours,
                                                    ReceiveDate          = doc.ReceiveDate,
                                                    ClosedDate           = doc.ClosedDate,
                                                    Served               = doc.Served,
                                                    TimesServedThisMonth = doc.TimesServedThisMonth,
                                                    MaxTimesServed       = doc.MaxTimesServed
                                           }).ToList()
                                       },
                                  AppointmentTypeId      = p.AppointmentTypeId,
                                  AppointmentType        = p.AppointmentType == null
                                       ? (AppointmentType)null
                                       : new AppointmentType {
                                           Id          = p.AppointmentType.Id,
                                           Value       = p.AppointmentType.Value,
                                           Type        = p.AppointmentType.Type
                                       },
                                  ClientId               = p.ClientId,
                                  Client                 = p.Client == null
                                       ? (User)null
                                       : new User {
                                           Id          = p.Client.Id,
                                           FirstName   = p.Client.FirstName,
                                           LastName    = p.Client.LastName,
                                           // EF needs every User of one query built with the same members.
                                           SupervisingCoordinatorId = p.Client.ParentId
                                       },
                                  StaffId                = p.StaffId,
                                  Staff                  = p.Staff == null
                                       ? (User)null
                                       : new User {
                                           Id          = p.Staff.Id,
                                           FirstName   = p.Staff.FirstName,
                                           LastName    = p.Staff.LastName,
                                           SupervisingCoordinatorId = p.Staff.ParentId
                                       },
                                  Updated                = System.Data.Entity.SqlServer.SqlFunctions.DateDiff("minute", "1970-01-01", p.Updated) ?? 0
                          })
                          .ToListAsync();
                // Once ToListAsync completes, the rows are materialized, so the timing covers
                // query execution and projection.
                localStopwatch.Stop();
                Debug.WriteLine($"PullingAppointmentsForLocking; Profiling time: Subsection 3... finished in {localStopwatch.Elapsed}... Absolute elapsed: {absoluteStopwatch.Elapsed}");
                absoluteStopwatch.Stop();
                return results;
            }
        }

		/// <summary>
		/// Returns the appointments in the period containing date whose client's ParentId is in
		/// parentIds. The time and status filter is the same as the locking query, but the staff
		/// side is never matched. A client with no ParentId maps to -1 and matches only if the list
		/// contains -1. The list is sent as an SQL IN, so an empty list returns no rows. Documents
		/// here carry coordination hours and start and end dates instead of served counters, and
		/// users omit SupervisingCoordinatorId.
		/// </summary>
		public async Task<List<Appointment>> GetClientHoursAppointmentsAsync(DateTime date, List<int> parentIds) {
			// A fresh LookupService is created per call and used only for the period lookup.
			ILookupContract lookupService = new LookupService();

			// This empty list is always replaced by the query result, which is itself empty rather
			// than null when nothing matches.
			List<Appointment> appointments = new List<Appointment>();
			using (var context = DbContextFactory.Create()) {
				// The period's Start and End are read inside the query expression, so Entity
				// Framework evaluates them as parameters when the query is translated.
				var period = lookupService.GetCurrentPeriod(date);

				appointments = await context.Appointments
					.Where(p => (p.Start >= period.Start && p.Start < period.End || p.RecurrenceType == RecurrenceType.Pattern) &&
						!(p.RecurrenceType == RecurrenceType.None && p.Status == AppointmentStatus.Canceled) &&
						p.ClientId != null && parentIds.Contains((int)(p.Client.ParentId ?? -1))
					).Select(p => new Appointment {
						Id = p.Id,
						Start = p.Start,
						End = p.End,
						RecurrenceType = p.RecurrenceType,
						RecurrenceInfo = p.RecurrenceInfo ?? string.Empty,
						Status = p.Status,
						OriginalOccurenceEnd = p.OriginalOccerenceEnd,
						OriginalOccurenceStart = p.OriginalOccurenceStart,
						PatternId = p.PatternId,
						RecurrenceId = p.RecurrenceId,
						RecurrenceIndex = p.RecurrenceIndex,
						ServiceLineId = p.ServiceLineId ?? null,
						ServiceLine = p.ServiceLine != null ? new ServiceLine {
							UserId = p.ServiceLine.UserId,
							Id = p.ServiceLine.Id,
							Status = p.ServiceLine.Status,
							End = p.ServiceLine.End,
							ServiceType = p.ServiceLine.ServiceType != null ? new Raldalio.Entity.Items.ServiceType {
								Id = p.ServiceLine.ServiceType.Id,
								Name = p.ServiceLine.ServiceType.Name
							} : null,
							Documents = p.ServiceLine.ServiceDocuments.Select(doc => new ServiceDocument {
								Id = doc.Id,
								WeeklyHours = doc.WeeklyHours,
								ReceiveDate = doc.ReceiveDate,
								CoordinationHours = doc.CoordinationHours,
								StartDate = doc.StartDate,
								EndDate = doc.EndDate
							}).ToList()
						} : null,
						AppointmentTypeId = p.AppointmentTypeId,
						AppointmentType = p.AppointmentType != null ? new AppointmentType {
							Id = p.AppointmentType.Id,
							Value = p.AppointmentType.Value,
							Type = p.AppointmentType.Type
						} : null,
						ClientId = p.ClientId ?? null,
						Client = p.Client != null ? new User {
							Id = p.Client.Id,
							FirstName = p.Client.FirstName,
							LastName = p.Client.LastName
						} : null,
						StaffId = p.StaffId ?? null,
						Staff = p.Staff != null ? new User {
							Id = p.Staff.Id,
							FirstName = p.Staff.FirstName,
							LastName = p.Staff.LastName
						} : null
					}).ToListAsync();
			}

			// The context is already disposed here; the projected objects are plain items with
			// their nested lists filled, so nothing is lazily loaded later.
			return appointments;
		}

		/// <summary>
		/// Builds report data reaching back before the current period. It matches appointments
		/// whose client's or staff member's ParentId is in parentIds. A row whose linked user is
		/// missing, or whose ParentId is null, cannot match through that side. Documents omit
		/// ReceiveDate, and users omit SupervisingCoordinatorId.
		/// </summary>
		public async Task<List<Appointment>> GetCoordinatorsReportAppointmentsAsync(DateTime date, List<int> parentIds) {
			// As in the client-hours query, the lookup service is created per call.
			ILookupContract lookupService = new LookupService();
			List<Appointment> appointments = new List<Appointment>();
			using (var context = DbContextFactory.Create()) {
				// The period end bounds the window, and the period's start is not used directly.
				var period = lookupService.GetCurrentPeriod(date);
				// The window starts at the beginning of the period containing the date three
				// months earlier. With one-month periods, that window covers four whole periods.
				// AddMonths clamps the day, so the last day of a 31-day month moves to the last
				// day of the shorter target month.
				var extendedStart = lookupService.GetCurrentPeriod(date.AddMonths(-3)).Start;
				// The window is start inclusive and end exclusive, like the other queries;
				// Pattern-type rows still bypass it.
				var periodEnd = period.End;
				// Client and staff matches are OR-ed, so an appointment whose client and staff
				// member share a coordinator is returned once.
				appointments = await context.Appointments
					.Where(p => (p.Start >= extendedStart && p.Start < periodEnd || p.RecurrenceType == RecurrenceType.Pattern) &&
						!(p.RecurrenceType == RecurrenceType.None && p.Status == AppointmentStatus.Canceled) &&
						((p.Client.ParentId.HasValue && parentIds.Contains(p.Client.ParentId.Value)) ||
						(p.Staff.ParentId.HasValue && parentIds.Contains((int)p.Staff.ParentId.Value)))
					).Select(p => new Appointment {
						Id = p.Id,
						Start = p.Start,
						End = p.End,
						RecurrenceType = p.RecurrenceType,
						RecurrenceInfo = p.RecurrenceInfo ?? string.Empty,
						Status = p.Status,
						OriginalOccurenceEnd = p.OriginalOccerenceEnd,
						OriginalOccurenceStart = p.OriginalOccurenceStart,
						PatternId = p.PatternId,
						RecurrenceId = p.RecurrenceId,
						RecurrenceIndex = p.RecurrenceIndex,
						ServiceLineId = p.ServiceLineId ?? null,
						ServiceLine = p.ServiceLine != null ? new ServiceLine {
							UserId = p.ServiceLine.UserId,
							Id = p.ServiceLine.Id,
							Status = p.ServiceLine.Status,
							End = p.ServiceLine.End,
							ServiceType = p.ServiceLine.ServiceType != null ? new Raldalio.Entity.Items.ServiceType {
								Id = p.ServiceLine.ServiceType.Id,
								Name = p.ServiceLine.ServiceType.Name
							} : null,
							Documents = p.ServiceLine.ServiceDocuments.Select(doc => new ServiceDocument {
								Id = doc.Id,
								WeeklyHours = doc.WeeklyHours,
								CoordinationHours = doc.CoordinationHours,
								StartDate = doc.StartDate,
								EndDate = doc.EndDate
							}).ToList()
						} : null,
						AppointmentTypeId = p.AppointmentTypeId,
						AppointmentType = p.AppointmentType != null ? new AppointmentType {
							Id = p.AppointmentType.Id,
							Value = p.AppointmentType.Value,
							Type = p.AppointmentType.Type
						} : null,
						ClientId = p.ClientId ?? null,
						Client = p.Client != null ? new User {
							Id = p.Client.Id,
							FirstName = p.Client.FirstName,
							LastName = p.Client.LastName
						} : null,
						StaffId = p.StaffId ?? null,
						Staff = p.Staff != null ? new User {
							Id = p.Staff.Id,
							FirstName = p.Staff.FirstName,
							LastName = p.Staff.LastName
						} : null
					}).ToListAsync();
			}

			// Returns an empty list, not null, when no appointment matches.
			return appointments;
		}
    }
}

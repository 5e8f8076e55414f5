/*
 * Serves appointment and unclaimed-appointment data through a per-call WCF service, opening a
 * fresh database context from DbContextFactory inside each public method. Read methods filter
 * appointments by user and date and project the rows into contract objects, mostly without change
 * tracking. Writes go through UpdateAppointmentAsync, which normalizes and maps the incoming
 * object, may mark it Claimed, and then either adds or updates it. Both of those paths can queue
 * an UnclaimedAppointmentEntity in the same context, and they write an audit entry only after
 * saving so the entity's Id is known. Appointment-type lookups open their own separate context.
 */
using Raldalio.Data;
using Raldalio.Entity;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Raldalio.Entity.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using Raldalio.Shared.Enums.General;
using Raldalio.Utilities;

namespace Raldalio.WCF.Services {
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class AsyncAppointmentService : IAsyncAppointmentContract {
        /// <summary>
        /// Looks the row up with SingleOrDefaultAsync, which throws if more than one row has the
        /// id. Returns false when nothing matches. The audit call after saving reads StaffId,
        /// ClientId and Id from the removed object, which are still held in memory.
        /// </summary>
        public async Task<bool> DeleteAppointmentAsync(int id, int auditUserId) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                AppointmentEntity appointment = await context.Appointments.SingleOrDefaultAsync(p => p.Id == id);

                if (appointment != null) {
                    context.Appointments.Remove(appointment);

                    int returnValue = await context.SaveChangesAsync();

                    // Audit
                    AuditTrail.Audit(context, auditUserId, appointment.StaffId, appointment.ClientId,  appointment.Id, AuditObject.Appointment, AuditType.Delete);

                    // SaveChangesAsync returns the number of rows written, so this is true as soon
                    // as at least one was written.
                    return returnValue > 0;
                }

                return false;
            }
        }
        /// <summary>
        /// The id matches either the client or the staff side. A non-pattern appointment is kept
        /// when its End is at or after minimum. A Periodicity pattern is kept when its series end
        /// (OriginalOccerenceEnd) is at or after minimum, even if its first occurrence ended
        /// earlier. Cancelled one-off appointments are dropped. The maximum bound is used only to
        /// select overlapping service documents. Null strings are turned into empty strings, and
        /// nested objects are built only when the navigation is present.
        /// </summary>
        public async Task<List<Appointment>> GetBasicAppointmentsByRangeAsync(int id, DateTime minimum, DateTime maximum) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return await context.Appointments.AsNoTracking().Where(p => (p.ClientId == id || p.StaffId == id) && (p.End >= minimum && p.RecurrenceType != RecurrenceType.Periodicity || p.RecurrenceType == RecurrenceType.Periodicity && p.OriginalOccerenceEnd >= minimum) && !(p.Status == AppointmentStatus.Cancelled && p.RecurrenceType == RecurrenceType.Once)).Select(p => new Appointment {
                    Id = p.Id,
                    Start = p.Start,
                    End = p.End,
                    RecurrenceType = p.RecurrenceType,
                    RecurrenceInfo = p.RecurrenceInfo ?? string.Empty,
                    Location = p.Location ?? string.Empty,
                    Extras = p.Extras,
                    Status = p.Status,
                    InternalNotes = p.InternalNotes ?? string.Empty,
                    MileageNotes = p.MileageNotes ?? string.Empty,
                    Mileage = p.Mileage,
                    Note = p.Note ?? string.Empty,
                    OriginalOccurenceEnd = p.OriginalOccerenceEnd,
                    OriginalOccurenceStart = p.OriginalOccurenceStart,
                    PatternId = p.PatternId,
                    RecurrenceId = p.RecurrenceId,
                    RecurrenceIndex = p.RecurrenceIndex,
                    ServiceLineId = p.ServiceLineId ?? null,
                    ServiceLine = p.ServiceLine != null ? new ServiceLine {
                        UserId = p.ServiceLine.UserId,
                        Id = p.ServiceLine.Id,
                        ServiceType = p.ServiceLine.ServiceType != null ? new ServiceType {
                            Id = p.ServiceLine.ServiceType.Id,
                            Name = p.ServiceLine.ServiceType.Name
                        } : null,
                        Documents = p.ServiceLine.ServiceDocuments.Where(doc => doc.StartDate <= maximum && doc.EndDate >= minimum).Select(doc => new ServiceDocument {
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
                        Type = p.AppointmentType.Type,
                        AppointmentColor = p.AppointmentType.AppointmentColor != null ? new AppointmentColor {
                            Id = p.AppointmentType.AppointmentColor.Id,
                            Argb = p.AppointmentType.AppointmentColor.Argb
                        } : null
                    } : null,
                    ClientId = p.ClientId ?? null,
                    Client = p.Client != null ? new User {
                        Id = p.Client.Id,
                        FirstName = p.Client.FirstName,
                        LastName = p.Client.LastName,
                        MobilePhone = p.Client.MobilePhone,
                        WorkPhone = p.Client.WorkPhone,
                        AlertNote = p.Client.AlertNote,
                        CompanyName = p.Client.CompanyName,
                        UserType = p.Client.UserType
                    } : null,
                    StaffId = p.StaffId ?? null,
                    Staff = p.Staff != null ? new User {
                        Id = p.Staff.Id,
                        FirstName = p.Staff.FirstName,
                        LastName = p.Staff.LastName,
                        MobilePhone = p.Staff.MobilePhone,
                        WorkPhone = p.Staff.WorkPhone,
                        AlertNote = p.Staff.AlertNote,
                        CompanyName = p.Staff.CompanyName,
                        UserType = p.Staff.UserType
                    } : null
                }).ToListAsync();
            }
            ;
        }
        /// <summary>
        /// Only matches an appointment whose RecurrenceType is Periodicity, so a one-off or
        /// exception id returns false. Null or empty notes and location, and absent mileage and
        /// extras, leave the stored values alone, so this method cannot clear a note or a location.
        /// Returns true once the save has run, even if no field was supplied.
        /// </summary>
        public async Task<bool> UpdatePatternAppointmentAsync(int appointmentId, string notes = null, float? mileage = null, string location = null, AppointmentExtras? extras = null) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                AppointmentEntity? appointmentEntity = await context.Appointments.FirstOrDefaultAsync(a => a.Id == appointmentId && a.RecurrenceType == RecurrenceType.Periodicity);

                // Pattern appointment does not exist
                if (appointmentEntity == null) {
                    return false;
                }

                // Update values if they have been provided
                if (!string.IsNullOrEmpty(notes)) {
                    appointmentEntity.Note = notes;
                }

                if (mileage.HasValue) {
                    appointmentEntity.Mileage = mileage.Value;
                }

                if (!string.IsNullOrEmpty(location)) {
                    appointmentEntity.Location = location;
                }

                if (extras.HasValue) {
                    appointmentEntity.Extras = extras.Value;
                }

                await context.SaveChangesAsync();

                return true;
            }
        }
        /// <summary>
        /// Steps run in this order: NormalizeAppointment changes the caller's object before it is
        /// mapped, the status may become Claimed before saving, and Id 0 picks the add path. The
        /// returned Id stays 0 when the add path finds an existing recurring appointment with the
        /// same RecurrenceInfo and saves nothing.
        /// </summary>
        public async Task<int> UpdateAppointmentAsync(Appointment appointment, int auditUserId) {
            NormalizeAppointment(appointment);
            AppointmentEntity entity = Mapper.MapAppointment(appointment);

            using (RaldalioDevDB context = DbContextFactory.Create()) {
                // This check can query the appointment type through its own context, separate from
                // the one opened just above.
                if (IsAcceptableAppointment(appointment, entity)) {
                    entity.Status = AppointmentStatus.Claimed;
                }

                if (entity.Id == 0) {
                    await AddNewAppointmentAsync(context, appointment, entity, auditUserId);
                }
                else {
                    await UpdateExistingAppointmentAsync(context, appointment, entity, auditUserId);
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Takes the type flags from the supplied AppointmentType, falling back to a lookup by
        /// AppointmentTypeId. An unknown type gives false. For example, a type with DirectService
        /// but not Note on an Open appointment gives true, so UpdateAppointmentAsync stores it as
        /// Claimed; a Note-flagged type leaves the status as it was.
        /// </summary>
        private bool IsAcceptableAppointment(Appointment appointment, AppointmentEntity entity) {
            SubAppointmentType? appointmentType;

            if (appointment.AppointmentType != null) {
                appointmentType = appointment.AppointmentType.Type;
            }
            else {
                AppointmentTypeEntity? appointmentTypeEntity = GetAppointmentTypeEntityFromDatabase(appointment.AppointmentTypeId);
                appointmentType = appointmentTypeEntity?.Type;
            }

            if (appointmentType == null) {
                return false;
            }

            return !appointmentType.Value.HasFlag(SubAppointmentType.Note) && entity.Status == AppointmentStatus.Open;
        }

        /// <summary>
        /// Any series end in year 9998 or later, including 9998 itself, is set to DateTime.MaxValue
        /// minus one year, a fixed value that a second run leaves unchanged. A PeriodicChange that
        /// has blank RecurrenceInfo is downgraded to Once.
        /// </summary>
        private void NormalizeAppointment(Appointment appointment) {
            if (appointment.OriginalOccurenceEnd.Year >= 9998) {
                appointment.OriginalOccurenceEnd = DateTime.MaxValue.AddYears(-1);
            }

            if (appointment.RecurrenceType == RecurrenceType.PeriodicChange && string.IsNullOrWhiteSpace(appointment.RecurrenceInfo)) {
                appointment.RecurrenceType = RecurrenceType.Once;
            }
        }

        /// <summary>
        /// Runs synchronously in its own short-lived context and returns null when no type has the
        /// id. Callers use it only when the incoming appointment carries no AppointmentType object.
        /// </summary>
        private AppointmentTypeEntity? GetAppointmentTypeEntityFromDatabase(int appointmentTypeId) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return context.AppointmentTypes.SingleOrDefault(at => at.Id == appointmentTypeId);
            }
        }

        /// <summary>
        /// The duplicate check only fires when the new entity is recurring: for a Once entity the
        /// condition on entity.RecurrenceType is false for every row, so nothing is found and the
        /// add goes ahead. When a recurring row with the same RecurrenceInfo exists, nothing is
        /// added, saved or audited. The unclaimed record and the appointment are saved together by
        /// the single SaveChangesAsync.
        /// </summary>
        private async Task AddNewAppointmentAsync(RaldalioDevDB context, Appointment appointment, AppointmentEntity entity, int auditUserId) {
            AppointmentEntity? existingAppointmentEntity = await context.Appointments.AsNoTracking()
                .FirstOrDefaultAsync(p => p.RecurrenceInfo == entity.RecurrenceInfo && entity.RecurrenceType != RecurrenceType.Once && p.RecurrenceType != RecurrenceType.Once);

            if (existingAppointmentEntity == null) {
                // The pattern is passed to ShouldCreateUnclaimedAppointment in place of a previous
                // version, so its type and Extras are what the new appointment is compared with.
                // With no matching pattern, no unclaimed record is queued.
                AppointmentEntity? patternAppointmentEntity = await GetAppointmentPatternAsync(context, entity.PatternId);

                if (patternAppointmentEntity != null && ShouldCreateUnclaimedAppointment(appointment, patternAppointmentEntity)) {
                    context.UnclaimedAppointments.Add(CreateUnclaimedAppointment(appointment, patternAppointmentEntity));
                }

                context.Appointments.Add(entity);
                await context.SaveChangesAsync();
                await AuditTrail.AuditAsync(context, auditUserId, entity.StaffId, entity.ClientId,  entity.Id, AuditObject.Appointment, AuditType.Create, entity);
            }
        }

        /// <summary>
        /// The stored copy is loaded without tracking so that the mapped entity with the same key
        /// can later be attached as Modified without clashing with a tracked instance. The clone
        /// keeps the before-image for the audit. If no stored row exists, the method does nothing.
        /// </summary>
        private async Task UpdateExistingAppointmentAsync(RaldalioDevDB context, Appointment appointment, AppointmentEntity entity, int auditUserId) {
            AppointmentEntity oldEntity = await context.Appointments
                .Include(p => p.AppointmentType)
                .AsNoTracking()
                .SingleOrDefaultAsync(p => p.Id == entity.Id);

            if (oldEntity != null) {
                AppointmentEntity clonedOldEntity = oldEntity.Clone();

                // When a pattern's series end changes, exceptions starting after the new end are
                // removed and saved first, before the pattern itself is written.
                if (appointment.RecurrenceType == RecurrenceType.Periodicity && oldEntity.OriginalOccerenceEnd != entity.OriginalOccerenceEnd) {
                    await DeleteFutureExceptionsAsync(context, entity.Id, entity.OriginalOccerenceEnd);
                }

                // Only non-pattern appointments are checked here. The stored entity's type is
                // compared with the incoming one, and the clone supplies the Extras used to choose
                // the unclaimed type.
                if (appointment.RecurrenceType != RecurrenceType.Periodicity && ShouldCreateUnclaimedAppointment(appointment, oldEntity)) {
                    context.UnclaimedAppointments.Add(CreateUnclaimedAppointment(appointment, clonedOldEntity));
                }

                // When this is false, nothing further is saved, and that includes any unclaimed
                // record queued just above, which is dropped with the context.
                if (ShouldUpdateAppointment(oldEntity)) {
                    // Marking the whole entity Modified writes every mapped column, so any field
                    // the caller left at its default overwrites the stored value.
                    context.Entry(entity).State = EntityState.Modified;
                    await context.SaveChangesAsync();
                    await AuditTrail.AuditAsync(context, auditUserId, entity.StaffId, entity.ClientId,  entity.Id, AuditObject.Appointment, AuditType.Modify, clonedOldEntity, entity);
                }
            }
        }

        /// <summary>
        /// Removes this pattern's PeriodicChange and PartOfPeriodicChangeButIsDeleted rows whose
        /// Start is strictly after newEndDate. For a new end of day 20 at 09:00, an exception
        /// starting day 20 at 10:00 is removed and one starting day 20 at 09:00 is kept. The save
        /// only runs when something matched.
        /// </summary>
        private async Task DeleteFutureExceptionsAsync(RaldalioDevDB context, int patternId, DateTime newEndDate) {
            List<AppointmentEntity> deleteEntities = await context.Appointments
                .Where(a => a.PatternId == patternId && (a.RecurrenceType == RecurrenceType.PeriodicChange || a.RecurrenceType == RecurrenceType.PartOfPeriodicChangeButIsDeleted) && a.Start > newEndDate)
                .ToListAsync();

            if (deleteEntities.Any()) {
                context.Appointments.RemoveRange(deleteEntities);
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Cancelled appointments are left untouched unless they are deleted exceptions of a
        /// periodic change. Every non-cancelled appointment is updated.
        /// </summary>
        private bool ShouldUpdateAppointment(AppointmentEntity oldEntity) {
            return oldEntity.Status != AppointmentStatus.Cancelled || oldEntity.RecurrenceType == RecurrenceType.PartOfPeriodicChangeButIsDeleted;
        }

        /// <summary>
        /// The type is included because ShouldCreateUnclaimedAppointment reads
        /// entity.AppointmentType.Type and returns false when it is null. Returns null when no row
        /// matches.
        /// </summary>
        private async Task<AppointmentEntity?> GetAppointmentPatternAsync(RaldalioDevDB context, int? patternId) {
            return await context.Appointments.Include(p => p.AppointmentType).AsNoTracking().SingleOrDefaultAsync(p => p.Id == patternId);
        }

        /// <summary>
        /// Returns true only when all of the following hold: both types are known, the type id has
        /// changed, the previous type has DirectService, and the new type has one of the two
        /// transportation flags. On top of that, either the appointment has not yet ended by local
        /// time or the new type has TransportationAssedTimingTransportOnly. For example, changing a
        /// DirectService type to one with TransportationAssedTiming on an appointment that ended
        /// yesterday gives false unless the TransportOnly flag is also set.
        /// </summary>
        private bool ShouldCreateUnclaimedAppointment(Appointment appointment, AppointmentEntity entity) {
            AppointmentTypeEntity? appointmentType = null;

            if (appointment.AppointmentType == null) {
                appointmentType = GetAppointmentTypeEntityFromDatabase(appointment.AppointmentTypeId);
            }
            else {
                // A temporary entity is built from the supplied type; only its Type flags are read
                // here, so its Id is left unset.
                appointmentType = new AppointmentTypeEntity {
                    Type = appointment.AppointmentType.Type,
                    Value = appointment.AppointmentType.Value
                };
            }

            if (appointmentType == null || entity.AppointmentType == null) {
                return false;
            }

            if (entity.AppointmentTypeId != appointment.AppointmentTypeId && entity.AppointmentType.Type.HasFlag(SubAppointmentType.DirectService)) {
                if (appointmentType.Type.HasFlag(SubAppointmentType.TransportationAssedAdditionalServices) || appointmentType.Type.HasFlag(SubAppointmentType.TransportationAssedTiming)) {
                    return appointment.End >= DateTime.Now || appointmentType.Type.HasFlag(SubAppointmentType.TransportationAssedTimingTransportOnly);
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the type again, doing a second database lookup when the incoming object has
        /// none. Callers only reach this after ShouldCreateUnclaimedAppointment returned true,
        /// which already needed a known type. The note holds the type's Value.
        /// </summary>
        private UnclaimedAppointmentEntity CreateUnclaimedAppointment(Appointment appointment, AppointmentEntity oldEntity) {
            AppointmentTypeEntity? appointmentType = null;

            if (appointment.AppointmentType == null) {
                appointmentType = GetAppointmentTypeEntityFromDatabase(appointment.AppointmentTypeId);
            }
            else {
                appointmentType = new AppointmentTypeEntity {
                    Type = appointment.AppointmentType.Type,
                    Value = appointment.AppointmentType.Value
                };
            }

            if (appointmentType == null) {
                throw new InvalidOperationException("Cannot create an unclaimed appointment without a valid AppointmentType.");
            }

            UnclaimedAppointmentEntity entity = new UnclaimedAppointmentEntity {
                StaffId = appointment.StaffId,
                ClientId = appointment.ClientId,
                Start = appointment.Start,
                End = appointment.End,
                Note = appointmentType.Value,
                Status = UnClaimedStatus.Unclaimed
            };

            // An additional-services or transport-only type becomes MileageOnly when the previous
            // entity's Extras include MileageOnly, and Transportation otherwise. A timing type
            // becomes TimeWithMileage or Time. Any other type leaves Type at its default.
            if (EnumUtilities.HasAny(appointmentType.Type, SubAppointmentType.TransportationAssedAdditionalServices) || EnumUtilities.HasAny(appointmentType.Type, SubAppointmentType.TransportationAssedTimingTransportOnly)) {
                entity.Type = EnumUtilities.HasAny(oldEntity.Extras, AppointmentExtras.MileageOnly) ? UnclaimedType.MileageOnly : UnclaimedType.Transportation;
            }
            else if (EnumUtilities.HasAny(appointmentType.Type, SubAppointmentType.TransportationAssedTiming)) {
                entity.Type = EnumUtilities.HasAny(appointmentType.Type, SubAppointmentType.TimeWithMileage) ? UnclaimedType.TimeWithMileage : UnclaimedType.Time;
            }

            return entity;
        }
        /// <summary>
        /// Runs synchronously and matches the staff side only. Cancelled one-off appointments are
        /// excluded. A pattern is kept when its series end is after weekStart, and any appointment
        /// is kept when its End is after weekStart; weekEnd does not bound the query. Strings are
        /// passed through as stored, so RecurrenceInfo may be null, and the nested type carries
        /// only Id and Type.
        /// </summary>
        public List<Appointment> GetStaffAppointmentsForConflicts(int staffId, DateTime weekStart, DateTime weekEnd) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return context.Appointments.AsNoTracking().Where(p => p.StaffId == staffId && !(p.RecurrenceType == RecurrenceType.Once && p.Status == AppointmentStatus.Cancelled) && (p.RecurrenceType == RecurrenceType.Periodicity && p.OriginalOccerenceEnd > weekStart || p.End > weekStart)).Select(p => new Appointment {
                    Id = p.Id,
                    Start = p.Start,
                    End = p.End,
                    ClientId = p.ClientId,
                    StaffId = p.StaffId,
                    PatternId = p.PatternId,
                    Status = p.Status,
                    OriginalOccurenceEnd = p.OriginalOccerenceEnd,
                    OriginalOccurenceStart = p.OriginalOccurenceStart,
                    RecurrenceIndex = p.RecurrenceIndex,
                    RecurrenceId = p.RecurrenceId,
                    RecurrenceType = p.RecurrenceType,
                    RecurrenceInfo = p.RecurrenceInfo,
                    AppointmentTypeId = p.AppointmentTypeId,
                    AppointmentType = p.AppointmentType != null ? new AppointmentType() { Id = p.AppointmentType.Id, Type = p.AppointmentType.Type } : null,
                    ServiceLineId = p.ServiceLineId,
                }).ToList();
            }
        }
        /// <summary>
        /// Matches the client or staff side. A row is kept when it strictly overlaps the range or
        /// is a pattern whose series end is after startDate. Touching edges do not count: for a
        /// range of 09:00 to 10:00, an appointment from 10:00 to 11:00 fails Start &lt; endDate and
        /// is left out.
        /// </summary>
        public List<Appointment> GetAppointmentsForConflictsWithinRange(int id, DateTime startDate, DateTime endDate) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return context.Appointments.AsNoTracking().Where(p => (p.ClientId == id || p.StaffId == id) && !(p.RecurrenceType == RecurrenceType.Once && p.Status == AppointmentStatus.Cancelled) && ((p.Start < endDate && p.End > startDate) || (p.RecurrenceType == RecurrenceType.Periodicity && p.OriginalOccerenceEnd > startDate))).Select(p => new Appointment {
                    Id = p.Id,
                    Start = p.Start,
                    End = p.End,
                    ClientId = p.ClientId,
                    StaffId = p.StaffId,
                    PatternId = p.PatternId,
                    Status = p.Status,
                    OriginalOccurenceEnd = p.OriginalOccerenceEnd,
                    OriginalOccurenceStart = p.OriginalOccurenceStart,
                    RecurrenceIndex = p.RecurrenceIndex,
                    RecurrenceId = p.RecurrenceId,
                    RecurrenceType = p.RecurrenceType,
                    RecurrenceInfo = p.RecurrenceInfo,
                    AppointmentTypeId = p.AppointmentTypeId,
                    AppointmentType = p.AppointmentType != null ? new AppointmentType() { Id = p.AppointmentType.Id, Type = p.AppointmentType.Type } : null,
                    ServiceLineId = p.ServiceLineId,
                }).ToList();
            }
        }
        public async Task<Appointment?> GetAppointmentByIdAsync(int id) {
            return await GetAppointment(id);
        }
        /// <summary>
        /// Keeps types sharing at least one flag bit with the argument, so passing
        /// SubAppointmentType.None returns an empty list. Color and payroll code are included and
        /// the rows are loaded before Mapper.MapAppointmentType runs, because that call runs in
        /// memory rather than in the database query.
        /// </summary>
        public async Task<List<AppointmentType>> GetAppointmentTypesAsync(SubAppointmentType appointmentType) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return (await context.AppointmentTypes.Include(p => p.AppointmentColor).Include(p => p.PayrollCode).Where(u => (u.Type & appointmentType) != SubAppointmentType.None).ToListAsync()).Select(p => {
                    return Mapper.MapAppointmentType(p);
                }).ToList();
            }
        }
        /// <summary>
        /// Only Paid or Completed appointments are returned. One-off appointments and modified
        /// exceptions must lie wholly inside the range. Patterns and periodic changes are kept when
        /// their Start, End or series end reaches startDate, with no upper bound. Rows are loaded
        /// first and mapped in memory. Only ids are copied, with no client, staff or type objects.
        /// </summary>
        public async Task<List<Appointment>> GetTimesheetAppointmentsAsync(int? userId, DateTime startDate, DateTime endDate) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                List<AppointmentEntity> results = await context.Appointments.AsNoTracking().Where(a =>
                (a.StaffId == userId || a.ClientId == userId) &&
                (((a.RecurrenceType == RecurrenceType.Once || a.RecurrenceType == RecurrenceType.PartOfPeriodicChangeButIsModified) && a.Start >= startDate && a.End <= endDate) ||
                ((a.Start >= startDate || a.End >= startDate || a.OriginalOccerenceEnd >= startDate) && (a.RecurrenceType == RecurrenceType.Periodicity || a.RecurrenceType == RecurrenceType.PeriodicChange))) &&
                (a.Status == AppointmentStatus.Paid || a.Status == AppointmentStatus.Completed)).ToListAsync();

                return results.Select(entity => new Appointment {
                    Id = entity.Id,
                    Start = entity.Start,
                    End = entity.End,
                    RecurrenceInfo = entity.RecurrenceInfo ?? string.Empty,
                    RecurrenceType = entity.RecurrenceType,
                    Location = entity.Location ?? string.Empty,
                    Extras = entity.Extras,
                    Status = entity.Status,
                    InternalNotes = entity.InternalNotes ?? string.Empty,
                    MileageNotes = entity.MileageNotes ?? string.Empty,
                    Mileage = entity.Mileage,
                    Note = entity.Note ?? string.Empty,
                    OriginalOccurenceEnd = entity.OriginalOccerenceEnd,
                    OriginalOccurenceStart = entity.OriginalOccurenceStart,
                    PatternId = entity.PatternId,
                    RecurrenceId = entity.RecurrenceId,
                    RecurrenceIndex = entity.RecurrenceIndex,
                    ServiceLineId = entity.ServiceLineId ?? null,
                    AppointmentTypeId = entity.AppointmentTypeId,
                    ClientId = entity.ClientId ?? null,
                    StaffId = entity.StaffId ?? null
                }).ToList();
            }
        }
        /// <summary>
        /// Returns every record still in Unclaimed status, with ids only and no client or staff
        /// names. A null note becomes an empty string.
        /// </summary>
        public async Task<List<UnclaimedAppointment>> GetUnclaimedAppointmentsAsync() {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                return (await context.UnclaimedAppointments.Where(p => p.Status == UnClaimedStatus.Unclaimed).ToListAsync()).Select(p => {
                    return new UnclaimedAppointment() {
                        Id = p.Id,
                        Start = p.Start,
                        End = p.End,
                        Type = p.Type,
                        Note = p.Note ?? string.Empty,
                        ClientId = p.ClientId,
                        StaffId = p.StaffId,
                    };
                }).ToList();
            }
        }
        /// <summary>
        /// Client and Staff are included so their names can be copied. A missing id returns null,
        /// and SingleOrDefault throws if more than one record has the id. The query itself runs
        /// synchronously.
        /// </summary>
        public async Task<UnclaimedAppointment?> GetUnclaimedAppointmentByIdAsync(int id) {
            using (RaldalioDevDB context = DbContextFactory.Create()) {
                UnclaimedAppointmentEntity? p = context.UnclaimedAppointments.Include(p => p.Client).Include(p => p.Staff).SingleOrDefault(p => p.Id == id);

                if (p == null) {
                    return null;
                }

                return new UnclaimedAppointment {
                    Id = p.Id,
                    Start = p.Start,
                    End = p.End,
                    Type = p.Type,
                    Note = p.Note ?? string.Empty,
                    ClientId = p.ClientId,
                    StaffId = p.StaffId,
                    Client = p.Client != null ? new User {
                        Id = p.Client.Id,
                        FirstName = p.Client.FirstName,
                        LastName = p.Client.LastName
                    } : null,
                    Staff = p.Staff != null ? new User {
                        Id = p.Staff.Id,
                        FirstName = p.Staff.FirstName,
                        LastName = p.Staff.LastName
                    } : null
                };
            }
        }
    }
}

/*
 * Records appointment outcomes, converts bookings to leave, and runs roster queries against the
 * appointments store. Each method opens its own context from DbContextFactory and disposes it
 * before returning, so no state is shared between calls. Most methods load rows first and then
 * test AppointmentType.Type flags in memory. Outcome and leave changes swap the booking's
 * AppointmentTypeId for a type found by its display text, set the status to Happened and save. The
 * query methods return Appointment objects built by Mapper.MapAppointment while the context is
 * still open.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : Contracts.IAppointmentContract
    {
        #region Public Methods

        /// <summary>
        /// Sums the hours of one client's ServiceRoster bookings whose Start lies in the half-open
        /// range from minimum up to maximum, skipping child recurrences and failed bookings. For
        /// example, two 1.5 hour ServiceRoster bookings and a 2 hour booking without that flag give
        /// 3. The result is 0 when nothing matches, and acceptedOnly is not read.
        /// </summary>
        public float CalculateHoursByNoService(int id, bool acceptedOnly, DateTime minimum, DateTime maximum)
        {
            float totalhours = 0;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                // AppointmentType is included because the loop reads its Type for every row. The
                // lower bound is inclusive and the upper bound is exclusive.
                List<AppointmentEntity> Appointments = db.Appointments.Include(p => p.AppointmentType).Where(p => p.ClientId == id && p.Start < maximum && p.Start >= minimum && p.RecurrenceType != RecurrenceType.ChildRecurrence && p.Status != AppointmentStatus.FailedToBook).ToList();
                foreach (AppointmentEntity entity in Appointments)
                {
                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ServiceRoster))
                    {
                        totalhours = totalhours + (float)entity.Duration.TotalHours;
                    }
                }
                return totalhours;
            }
        }

        /// <summary>
        /// Single throws if no booking has the given id. Only bookings whose type carries
        /// ActualAppointment are changed, saved and audited; any other booking is left untouched
        /// with no audit entry.
        /// </summary>
        public void AcceptAppointment(Appointment appointment, ClientAvailability clientAvailability, int auditUserId)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                AppointmentEntity entity = db.Appointments.Include(p => p.AppointmentType).Include(p => p.Client).Include(p => p.Staff).Single(p => p.Id == appointment.Id);
                if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.ActualAppointment))
                {
                    entity.Clone();
                    entity.Mileage = appointment.Mileage;
                    entity.MileageNotes = appointment.MileageNotes;
                    entity.UsedHopCard = appointment.UsedHopCard;
                    entity.CorrectMedicationTakenByClient = appointment.CorrectMedicationTakenByClient;
                    entity.MedicationTakenByClientComment = appointment.MedicationTakenByClientComment;
                    // Each outcome branch looks its type up by exact display text with Single, so
                    // there must be exactly one such row. Otherwise the call throws before
                    // SaveChanges and nothing is stored.
                    if (clientAvailability == ClientAvailability.CancelledWithoutNotice)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Cancelled Without Notice").Id;
                        entity.Status = AppointmentStatus.Happened;
                    }
                    else if (clientAvailability == ClientAvailability.ClientNotHome)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Client Not Home").Id;
                        entity.Status = AppointmentStatus.Happened;
                    }
                    else if (clientAvailability == ClientAvailability.ClientRefusedSupport)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Client Refused Support").Id;
                        entity.Status = AppointmentStatus.Happened;
                    }
                    else if (clientAvailability == ClientAvailability.StaffDidNotAttend)
                    {
                        // This branch overwrites the mileage values copied above, so a staff
                        // no-show never keeps mileage or a hop card. It is also the only branch
                        // that takes the note from the incoming appointment.
                        entity.Note = appointment.Note;
                        entity.Mileage = 0;
                        entity.MileageNotes = string.Empty;
                        entity.UsedHopCard = false;
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Staff Did Not Attend").Id;
                        entity.Status = AppointmentStatus.Happened;
                    }
                    else if (clientAvailability == ClientAvailability.BothAttended)
                    {
                        // BothAttended keeps the current type. Any other availability value
                        // changes neither type nor status, but the copied mileage and medication
                        // fields are still saved and audited.
                        entity.Status = AppointmentStatus.Happened;
                    }
                    db.SaveChanges();
                    // The audit runs after SaveChanges on the same context, so it records the edit
                    // once it has been stored.
                    AuditTrail.Audit(db: db, auditUserId: auditUserId, staffId: entity.StaffId, clientId: entity.ClientId, objectId: entity.Id, auditObject: AuditObject.Appointment, auditType: AuditType.Edit);
                }
            }
        }

        /// <summary>
        /// Marks the unclaimed row as deleted through its entry instead of calling Remove, then
        /// saves. It returns true whenever no exception escapes.
        /// </summary>
        public bool DeleteUnclaimedAppointment(int id)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                try
                {
                    db.Configuration.AutoDetectChangesEnabled = false;
                    UnclaimedAppointmentEntity unclaimed = db.UnclaimedAppointments.SingleOrDefault(p => p.Id == id);
                    db.Entry(unclaimed).State = EntityState.Deleted;
                    db.SaveChanges();
                }
                finally
                {
                    // Re-enables automatic change detection even when the lookup or the save
                    // throws.
                    db.Configuration.AutoDetectChangesEnabled = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes one staff member's bookings whose Start lies in the inclusive range and whose End
        /// is already earlier than the local clock at call time. Only Scheduled actual appointments
        /// become Happened, and a single SaveChanges stores the whole batch.
        /// </summary>
        public void AcceptWeekAppointments(int id, DateTime minimum, DateTime maximum)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                List<AppointmentEntity> Appointments = db.Appointments.Where(p => p.StaffId == id && p.Start >= minimum && p.Start <= maximum && p.End <= DateTime.Now).ToList();
                foreach (AppointmentEntity entity in Appointments)
                {
                    if (entity.Status == AppointmentStatus.Scheduled && entity.AppointmentType.Type.HasFlag(SubAppointmentType.ActualAppointment))
                    {
                        entity.Status = AppointmentStatus.Happened;
                    }
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// For each id, a VacancyRoster booking first gets an UnclaimedAppointment copy of its
        /// client, staff, start and end. The booking's type is then replaced by the chosen leave
        /// type, its status becomes Happened and its service line is cleared. Saving per id means
        /// earlier ids stay stored if a later one throws.
        /// </summary>
        public void SetLeave(List<int> appointmentIds, SetLeaveTypes leaveType, string editedBy)
        {
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                foreach (int id in appointmentIds)
                {
                    AppointmentEntity entity = db.Appointments.Single(p => p.Id == id);
                    if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.VacancyRoster))
                    {
                        UnclaimedAppointmentEntity unclaimed = new UnclaimedAppointmentEntity();
                        // If the client or staff navigation is null, that id stays at its default
                        // on the unclaimed row.
                        if (entity.Client != null)
                        {
                            unclaimed.ClientId = entity.Client.Id;
                        }
                        if (entity.Staff != null)
                        {
                            unclaimed.StaffId = entity.Staff.Id;
                        }
                        unclaimed.Start = entity.Start;
                        unclaimed.End = entity.End;
                        db.UnclaimedAppointments.Add(unclaimed);
                    }
                    // Every leave lookup is by exact display text with Single. A leave type not
                    // tested here keeps the old type, but the booking still gets the status and
                    // service line changes below.
                    if (leaveType == SetLeaveTypes.AlternativeLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Alternative Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.AnnualLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Annual Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.BereavementLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Bereavement Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.BirthdayLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Birthday Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.CancelledWithNotice)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Cancelled With Notice").Id;
                    }
                    if (leaveType == SetLeaveTypes.ParentalLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Parental Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.PublicHoliday)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Public Holiday").Id;
                    }
                    if (leaveType == SetLeaveTypes.SickLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Sick Leave").Id;
                    }
                    if (leaveType == SetLeaveTypes.UnpaidLeave)
                    {
                        entity.AppointmentTypeId = db.AppointmentTypes.Single(p => p.Value == "Unpaid Leave").Id;
                    }
                    entity.Status = AppointmentStatus.Happened;
                    entity.ServiceLineId = null;
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Clears the service line on client bookings that have one and whose type is
        /// NonClaimableRoster, and returns how many it cleared. For example, if 10 rows load and 3
        /// are non-claimable, it returns 3.
        /// </summary>
        public int ManualEdits()
        {
            int result = 0;
            using (RaldalioDevDB db = DbContextFactory.Create())
            {
                try
                {
                    db.Configuration.AutoDetectChangesEnabled = false;
                    List<AppointmentEntity> Appointments = db.Appointments.Where(p => p.ClientId != null && p.ServiceLineId != null).ToList();
                    foreach (AppointmentEntity entity in Appointments)
                    {
                        if (entity.AppointmentType.Type.HasFlag(SubAppointmentType.NonClaimableRoster))
                        {
                            entity.ServiceLine = null;
                            entity.ServiceLineId = null;
                            result++;
                        }
                        // Automatic detection is off, so this explicit call is what lets
                        // SaveChanges see the nulled fields. Detection and saving run once per
                        // loaded row, not once per batch.
                        db.ChangeTracker.DetectChanges();
                        db.SaveChanges();
                    }
                }
                finally
                {
                    db.Configuration.AutoDetectChangesEnabled = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the bookings of every client in house id whose Start lies in the inclusive
        /// range. Unlike the by-type queries, it keeps child recurrences and failed bookings. The
        /// includes load the service type, appointment type, client and staff in the same query for
        /// the mapper.
        /// </summary>
        public List<Appointment> GetHouseAppointments(int id, DateTime minimum, DateTime maximum)
        {
            List<Appointment> results = new List<Appointment>();
            using (var db = DbContextFactory.Create())
            {
                var entities = db.Appointments.Include(p => p.ServiceLine.ServiceType).Include(p => p.AppointmentType).Include(p => p.Client).Include(p => p.Staff).Where(p => p.Client.HouseId == id && p.Start >= minimum && p.Start <= maximum).ToList();
                if (entities != null)
                {
                    results = entities.ToList().Select(p => Mapper.MapAppointment(p, true)).ToList();
                }
            }
            return results;
        }

        public List<Appointment> GetAppointmentsByType(int id, SubAppointmentType type)
        {
            List<Appointment> results = new List<Appointment>();
            List<AppointmentEntity> entities = new List<AppointmentEntity>();
            using (var db = DbContextFactory.Create())
            {
                // As GetAppointmentsByTypeAndRange, over every date: the id is the client or the staff.
                entities = db.Appointments.Include(p => p.AppointmentType).Where(p => (p.ClientId == id || p.StaffId == id) && p.RecurrenceType != RecurrenceType.ChildRecurrence && p.Status != AppointmentStatus.FailedToBook).ToList();
                // The flag test runs in memory on the loaded rows.
                results = entities.Where(p => p.AppointmentType.Type.HasFlag(type)).Select(p => Mapper.MapAppointment(p, true)).ToList();
            }
            return results;
        }

        public List<Appointment> GetAppointmentsByTypeAndRange(int id, SubAppointmentType type, DateTime minimum, DateTime maximum)
        {
            List<Appointment> results = new List<Appointment>();
            List<AppointmentEntity> entities = new List<AppointmentEntity>();
            using (var db = DbContextFactory.Create())
            {
                db.Appointments.Include(p => p.AppointmentType).Where(p => (p.ClientId == id || p.StaffId == id) && p.Start >= minimum && p.Start <= maximum).ToList();
                // Uses the same filter as GetAppointmentsByType, limited to bookings whose Start
                // lies in the inclusive range from minimum to maximum.
                var cast = db.Appointments.Include(p => p.AppointmentType).Where(p => (p.ClientId == id || p.StaffId == id) && p.Start >= minimum && p.Start <= maximum && p.RecurrenceType != RecurrenceType.ChildRecurrence && p.Status != AppointmentStatus.FailedToBook).ToList();
                foreach (AppointmentEntity entity in cast)
                {
                    // Every bit of the requested type must be set, so a combined flag narrows the
                    // result, and a zero flag matches every booking.
                    if (entity.AppointmentType.Type.HasFlag(type))
                    {
                        entities.Add(entity);
                    }
                }

                foreach (var entity in entities)
                {
                    results.Add(Mapper.MapAppointment(entity, true));
                }
                return results;
            }
        }

        /// <summary>
        /// This hands off to CalculateRosterHoursByService with the client, start, service line and
        /// false. Reading .Value throws InvalidOperationException when the appointment has no
        /// ClientId or no ServiceLineId.
        /// </summary>
        public RosterInformation CheckRosteredHours(Appointment appointment)
        {
            using (var db = DbContextFactory.Create())
            {
                return CalculateRosterHoursByService(appointment.ClientId.Value, appointment.Start, appointment.ServiceLineId.Value, false);
            }
        }

        #endregion Public Methods
    }
}

/*
 * Saves appointments and unclaimed appointments through Entity Framework, then writes an audit
 * record through AuditTrail under the caller's auditUserId. Each public method opens its own
 * context from DbContextFactory and disposes it before returning. Each write calls SaveChanges
 * before auditing, so an inserted row's generated Id is known when the audit runs.
 * UpdateAppointment inserts when the Id is zero and otherwise attaches the mapped entity as
 * modified. When an appointment moves off a type that allows generation,
 * CreateUnclaimedAppointment builds an unclaimed record that is saved in the same context.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using System.Data.Entity;
using Raldalio.Entity;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.WCF.Services
{

    public partial class AppointmentService : IAppointmentContract
    {
        /// <summary>
        /// Adds the specified appointment.
        /// </summary>
        /// <param name="appointment">The appointment.</param>
        /// <param name="auditUserId">The LoggedInUser Identity to be used for creating the audit trail.</param>
        /// <returns>Id of Appointment</returns>
        public int AddAppointment(Appointment appointment, int auditUserId)
        {
            // Mapping happens before the context opens; SaveChanges fills in the entity's Id, so
            // it can still be returned after the context is disposed.
            var appointmentEntity = appointment.MapAppointment();
            using (var ctx = DbContextFactory.Create())
            {
                ctx.Appointments.Add(appointmentEntity);
                ctx.SaveChanges();

                AuditTrail.Audit(ctx, auditUserId, appointmentEntity.StaffId, appointmentEntity.ClientId, appointmentEntity.Id, AuditObject.Appointment, AuditType.Create);

            }
            return appointmentEntity.Id;
        }

        /// <summary>
        /// Deletes the appointment.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="auditUserId">The LoggedInUser Identity to be used for creating the audit trail.</param>
        /// <returns>Boolean indicating whether the appointment was successfully deleted.</returns>
        public bool DeleteAppointment(int id, int auditUserId)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // The staff and client ids for the audit are read from this loaded instance, which
                // stays in memory after Remove and SaveChanges.
                var apppointment = ctx.Appointments.SingleOrDefault(p => p.Id == id);
                ctx.Appointments.Remove(apppointment);
                var result = ctx.SaveChanges();
                
                AuditTrail.Audit(ctx, auditUserId, apppointment.StaffId, apppointment.ClientId, apppointment.Id, AuditObject.Appointment, AuditType.Delete);
                // SaveChanges returns the number of rows written, so the method reports true when
                // at least one row went out.
                return (result > 0);
            }
        }

        /// <summary>
        /// Updates the appointment.
        /// </summary>
        /// <param name="appointment">The appointment.</param>
        /// <param name="auditUserId">The LoggedInUser Identity to be used for creating the audit trail.</param>
        /// <returns>Id of Appointment</returns>
        public int UpdateAppointment(Appointment appointment, int auditUserId)
        {
            // Any end from year 9998 onward is clamped to one year before DateTime.MaxValue, for
            // example 9999-06-01 becomes 9998-12-31 23:59:59.9999999.
            if (appointment.OriginalOccurenceEnd.Year >= 9998)
                appointment.OriginalOccurenceEnd = DateTime.MaxValue.AddYears(-1);

            // A changed occurrence with no recurrence info is saved as a plain appointment.
            if (appointment.RecurrenceType == RecurrenceType.ChangedOccurrence && String.IsNullOrWhiteSpace(appointment.RecurrenceInfo))
            {
                appointment.RecurrenceType = RecurrenceType.None;
            }

            var entity = appointment.MapAppointment();
            using (var ctx = DbContextFactory.Create())
            {
                // Types without the StaffScheduledEvent flag never keep New; they are stored as
                // Pending, while staff scheduled events stay New.
                if ((!appointment.AppointmentType.Type.HasFlag(SubAppointmentType.StaffScheduledEvent)) && entity.Status == AppointmentStatus.New)
                {
                    entity.Status = AppointmentStatus.Pending;
                }

                if (entity.Id == 0)
                {
                    // When the new entity's RecurrenceType is None the predicate matches no row,
                    // so the insert always runs. When it is recurring, the insert is skipped if a
                    // stored row has the same RecurrenceInfo, and the method returns 0.
                    // SingleOrDefault throws if two or more rows match.
                    if (ctx.Appointments.AsNoTracking().SingleOrDefault(p => p.RecurrenceInfo == entity.RecurrenceInfo && entity.RecurrenceType != RecurrenceType.None) == null)
                    {
                        // The pattern is read untracked with its type, so its generation flags can
                        // be checked; with no pattern, no unclaimed record is made.
                        var pattern = ctx.Appointments.Include(p => p.AppointmentType).AsNoTracking().SingleOrDefault(p => p.Id == entity.PatternId);
                        if(pattern != null)
                        {
                            // An unclaimed record is made only if all of these hold: the type
                            // differs from the pattern's, the pattern's type allows generation,
                            // the new type generates a claim or is an event, and the appointment
                            // has not ended or its type allows past generation.
                            if (pattern.AppointmentTypeId != appointment.AppointmentTypeId && pattern.AppointmentType.Type.HasFlag(SubAppointmentType.AllowAppointmentGeneration))
                            {
                                if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.GenerateValidateClaim) || appointment.AppointmentType.Type.HasFlag(SubAppointmentType.AppointmentEvent))
                                {
                                    if (appointment.End >= DateTime.Now || appointment.AppointmentType.Type.HasFlag(SubAppointmentType.AllowPastAppointmentGeneration))
                                    {
                                        // The unclaimed record is added to the same context, so
                                        // the SaveChanges below writes it together with the new
                                        // appointment.
                                        ctx.UnclaimedAppointments.Add(CreateUnclaimedAppointment(appointment, pattern));
                                    }                                        
                                }
                            }
                        }
                        ctx.Appointments.Add(entity);
                        ctx.SaveChanges();
#pragma warning disable 0618
                        AuditTrail.Audit(ctx, auditUserId, entity.StaffId, entity.ClientId, entity.Id, AuditObject.Appointment, AuditType.Create, entity);
#pragma warning restore 0618
                    }
                }
                else
                {
                    // The stored row is read untracked and cloned as the audit's before-image;
                    // because it is untracked, attaching the mapped entity with the same key below
                    // does not clash with an instance already tracked in the context.
                    var oldEntity = ctx.Appointments.Include(p => p.AppointmentType).AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    // If no row has this Id, nothing is saved and the caller's Id is returned.
                    if (oldEntity != null)
                    {
                        // Same generation rules as for inserts, but compared with the stored type
                        // and skipped when the incoming appointment is a Pattern.
                        if (appointment.RecurrenceType != RecurrenceType.Pattern && oldEntity.AppointmentTypeId != appointment.AppointmentTypeId && oldEntity.AppointmentType.Type.HasFlag(SubAppointmentType.AllowAppointmentGeneration))
                        {
                            if (appointment.AppointmentType.Type.HasFlag(SubAppointmentType.GenerateValidateClaim) || appointment.AppointmentType.Type.HasFlag(SubAppointmentType.AppointmentEvent))
                            {
                                if (appointment.End >= DateTime.Now || appointment.AppointmentType.Type.HasFlag(SubAppointmentType.AllowPastAppointmentGeneration))
                                {
                                    ctx.UnclaimedAppointments.Add(CreateUnclaimedAppointment(appointment, oldEntity));
                                }
                            }
                        }

                        // Closed appointments are not saved unless they are Exception occurrences;
                        // the Id is returned either way.
                        if (oldEntity.Status != AppointmentStatus.Closed || oldEntity.RecurrenceType == RecurrenceType.Exception)
                        {
                            // Marking the detached entity Modified attaches it and flags every
                            // property for update, so the caller must send a complete appointment.
                            ctx.Entry(entity).State = EntityState.Modified;
                            ctx.SaveChanges();
#pragma warning disable 0618
                            AuditTrail.Audit(ctx, auditUserId, entity.StaffId, entity.ClientId, entity.Id, AuditObject.Appointment, AuditType.Edit, oldEntity, entity);
#pragma warning restore 0618
                        }
                    }
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Updates the unclaimed appointment.
        /// </summary>
        /// <param name="appointment">The appointment.</param>
        /// <param name="auditUserId">The LoggedInUser Identity to be used for creating the audit trail.</param>
        /// <returns>Id of Appointment</returns>
        public int UpdateUnclaimedAppointment(UnclaimedAppointment appointment, int auditUserId)
        {
            var entity = appointment.MapUnclaimedAppointment();

            using (var ctx = DbContextFactory.Create())
            {
                // An Id of zero means a new unclaimed appointment; any other Id overwrites the
                // stored row in full.
                if (entity.Id == 0)
                {
                    ctx.UnclaimedAppointments.Add(entity);
                    ctx.SaveChanges();
                    AuditTrail.Audit(ctx, auditUserId, entity.StaffId, entity.ClientId, entity.Id, AuditObject.UnclaimedAppointment, AuditType.Create);
                }
                else
                {
                    // The before-image for the audit is read before the entity is attached.
                    var oldEntity = ctx.UnclaimedAppointments.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    ctx.Entry(entity).State = EntityState.Modified;
                    ctx.SaveChanges();
#pragma warning disable 0618
                    AuditTrail.Audit(ctx, auditUserId, entity.StaffId, entity.ClientId, entity.Id, AuditObject.UnclaimedAppointment, AuditType.Edit,oldEntity, entity);
#pragma warning restore 0618
                }
            }

            return entity.Id;
        }

        /// <summary>
        /// Gets the unclaimed appointments by user.
        /// </summary>
        /// <param name="userId">The user.</param>
        /// <returns></returns>
        public List<UnclaimedAppointment> GetUnclaimedAppointmentsByUser(int userId)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // A user matches as either staff or client; Client.Parent and Staff.Parent are
                // eager-loaded for the mapping.
                var unclaimed = ctx.UnclaimedAppointments.Where(p => p.StaffId == userId || p.ClientId == userId).Include(p => p.Client.Parent).Include(p => p.Staff.Parent).ToList();
                // ToList runs first, so mapping happens in memory rather than being translated to
                // SQL.
                return unclaimed.Select(p => p.MapUnclaimedAppointment()).ToList();
            }
        }

        /// <summary>
        /// The type is chosen from the new appointment type's flags. An event type (or one allowing
        /// past generation) gives Billing when the old entity's Extras has BillingMatched, and
        /// NoBilling otherwise. A claim-generating type gives Shift with IsShift and Series without
        /// it. With none of these flags, Type keeps its default.
        /// </summary>
        private UnclaimedAppointmentEntity CreateUnclaimedAppointment(Appointment appointment, AppointmentEntity oldEntity)
        {
            var result = new UnclaimedAppointmentEntity();
            if (EnumUtilities.HasAny(appointment.AppointmentType.Type, SubAppointmentType.AppointmentEvent) || EnumUtilities.HasAny(appointment.AppointmentType.Type, SubAppointmentType.AllowPastAppointmentGeneration))
            {
                // Billing is decided by the previous or pattern entity's Extras, not by the
                // incoming appointment.
                result.Type = EnumUtilities.HasAny(oldEntity.Extras, AppointmentExtras.BillingMatched) ? UnclaimedType.Billing : UnclaimedType.NoBilling;
            }
            else if (EnumUtilities.HasAny(appointment.AppointmentType.Type, SubAppointmentType.GenerateValidateClaim))
            {
                if (EnumUtilities.HasAny(appointment.AppointmentType.Type, SubAppointmentType.IsShift))
                {
                    result.Type = UnclaimedType.Shift;
                }
                else
                {
                    result.Type = UnclaimedType.Series;
                }
            }

            // The note is the appointment type's Value, and the times and people are copied from
            // the incoming appointment.
            result.Note = appointment.AppointmentType.Value;
            result.StaffId = appointment.StaffId;
            result.ClientId = appointment.ClientId;
            result.Start = appointment.Start;
            result.End = appointment.End;
            // Every generated record starts as Unclaimed.
            result.Status = UnClaimedStatus.Unclaimed;

            return result;
        }

        public bool EditAppointment(Appointment appointment, AppointmentEditType editType, int auditUserId)
        {
            var result = false;
            var entity = appointment.MapAppointment();

            using (var ctx = DbContextFactory.Create())
            {
                entity = appointment.MapAppointment();
                ctx.SaveChanges();

                // The before-image is read untracked by the appointment's Id before the mapped
                // entity is attached as modified.
                var oldEntity = ctx.Appointments.AsNoTracking().SingleOrDefault(p => p.Id == appointment.Id).Clone();
                ctx.Entry(entity).State = EntityState.Modified;
                // True when SaveChanges wrote at least one row.
                result = ctx.SaveChanges() > 0;
#pragma warning disable 0618
                AuditTrail.Audit(ctx, auditUserId, entity.StaffId, entity.ClientId, entity.Id, AuditObject.Appointment, AuditType.Edit, oldEntity, entity);
#pragma warning restore 0618
            }
            return result;
        }

        public bool EditSeriesAppointment(Appointment appointment, int auditUserId)
        {
            // The series is its pattern appointment, saved and audited as a single edit is.
            return EditAppointment(appointment, AppointmentEditType.None, auditUserId);
        }

        /// <summary>
        /// Gets all unclaimed appointments.
        /// </summary>
        /// <returns></returns>
        public List<UnclaimedAppointment> GetUnclaimedAppointments()
        {
            using (var ctx = DbContextFactory.Create())
            {
                // No filter is applied: every unclaimed appointment is loaded with both parents.
                var unclaimed = ctx.UnclaimedAppointments.Include(p => p.Client.Parent).Include(p => p.Staff.Parent).ToList();

                return unclaimed.Select(p => p.MapUnclaimedAppointment()).ToList();
            }
        }

        private bool CheckPayrollPeriod(Appointment appointment)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // Single throws unless exactly one Payroll date range exists. The result is true
                // when the appointment starts before that range's EndDate.
                if (appointment.Start < ctx.DateRanges.Single(p => p.Type == DateRangeType.Payroll).EndDate) return true;
            }
            return false;
        }

        private bool CheckStaffActive(Appointment appointment)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // Returns true when the start is outside employment: before EmploymentStartDate,
                // or after a TerminationDate that is set (neither null nor MinValue). For example,
                // a start one day after the termination date gives true.
                if (appointment.Start < appointment.Staff.EmploymentStartDate || (appointment.Start > appointment.Staff.TerminationDate && appointment.Staff.TerminationDate != DateTime.MinValue && appointment.Staff.TerminationDate != null))
                    return true;
            }

            return false;
        }


    }
}

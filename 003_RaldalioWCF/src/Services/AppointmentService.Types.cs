/*
 * Reads appointments, service types, appointment colours and appointment types from the database
 * and maps them into contract objects, and it creates or edits appointment types and colours with
 * audit records. Each method opens its own context from DbContextFactory.Create inside a using
 * block, eagerly loads related rows with Include, and maps them before the context is disposed.
 * The create-or-update methods treat an Id of zero as new, save first and then call
 * AuditTrail.Audit. No state is shared between calls apart from the database.
 */
using System;
using System.Collections.Generic;
using Raldalio.Data;
using Raldalio.WCF.Contracts;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : IAppointmentContract
    {
        /// <summary>
        /// Matches the id against both ClientId and StaffId, so one id returns both the
        /// appointments booked for a client and those held by a staff member.
        /// </summary>
        public List<Appointment> GetAppointments(int id)
        {
            List<Appointment> appointments = new List<Appointment>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<AppointmentEntity> entities = context.Appointments
                .Include(p => p.ServiceLine).Include(p => p.AppointmentType)
                .Include(p => p.AppointmentType.AppointmentColor)
                .Include(p => p.Client).Include(p => p.Client.Address)
                    .Include(p => p.ServiceLine.ServiceDocuments)
                .Include(p => p.ServiceLine.ServiceType)
                .Include(p => p.Staff)
                .Where(p => p.ClientId == id || p.StaffId == id).ToList();

                // ToList returns an empty list rather than null, so no matches give an empty
                // result.
                if (entities != null)
                    appointments =
                        entities.ToList().Select(p => p.MapAppointment(includeExceptions: true)).ToList();
            }

            return appointments;
        }

        public List<ServiceType> GetServiceTypesByAppointments(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // Takes each matching appointment's service type, which is null when it has no
                // service line, and groups by Id to keep one per type. For example, types 4, 4 and
                // a missing line give [type 4, null].
                List<ServiceTypeEntity> entities = context.Appointments.Include(p => p.ServiceLine).Include(p => p.ServiceLine.ServiceType).Where(p => p.StaffId == id || p.ClientId == id).ToList().Select(p => p.ServiceLine?.ServiceType).GroupBy(x => x?.Id).Select(g => g.First()).ToList();
                // Grouping leaves at most one null, from the null-keyed group, so a single Remove
                // clears it before mapping.
                entities.Remove(null);

                return entities.Select(p => p.MapServiceType()).ToList();
            }
        }

        public Appointment GetAppointment(int id)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // SingleOrDefault throws if several rows share the Id and yields null if none
                // does; that result goes straight to MapAppointment. Only the type and the
                // exceptions are loaded here.
                return context.Appointments
                .Include(p => p.AppointmentType).Include(p => p.Exceptions)
                .SingleOrDefault(p => p.Id == id).MapAppointment(includeExceptions: true);
            }
        }

        public List<AppointmentColor> GetAppointmentColours()
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                List<AppointmentColorEntity> entities = context.AppointmentColors.ToList();

                return entities.Select(p => p.MapAppointmentColor()).ToList();
            }
        }

        public int UpdateAppointmentType(AppointmentType type, int auditUserId)
        {
            AppointmentTypeEntity entity = type.MapAppointmentType();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // Both lookups use Single, so the referenced colour and payroll code must already
                // exist, or an exception is thrown before anything is saved.
                entity.AppointmentColor = context.AppointmentColors.Single(p => p.Id == type.AppointmentColor.Id);
                entity.PayrollCode = context.PayrollCodes.Single(p => p.Id == type.PayrollCode.Id);

                if (entity.Id == 0)
                {
                    context.AppointmentTypes.Add(entity);
                    // Saving before the audit call lets the database assign the Id that is
                    // recorded as objectId.
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.AppointmentType, auditType: AuditType.Creation);
                }
                else
                {
                    // The snapshot is read with AsNoTracking so that it is not tracked alongside
                    // the detached entity attached on the next line, and its clone becomes the
                    // audit's old data.
                    AppointmentTypeEntity original = context.AppointmentTypes.AsNoTracking().SingleOrDefault(p => p.Id == type.Id).Clone();

                    // Setting the state to Modified attaches the mapped entity and writes all of
                    // its columns, not only the changed ones.
                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.AppointmentType, auditType: AuditType.Modification, oldData: original, newData: entity);
                }
            }

            return entity.Id;
        }

        public int UpdateAppointmentColor(AppointmentColor color, int auditUserId)
        {
            AppointmentColorEntity entity = color.MapAppointmentColor();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                if (entity.Id == 0)
                {
                    context.AppointmentColors.Add(entity);
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.AppointmentColor, auditType: AuditType.Creation);
                }
                else
                {
                    // As with appointment types, the old row is read untracked and cloned before
                    // the new values overwrite it.
                    AppointmentColorEntity original = context.AppointmentColors.AsNoTracking().SingleOrDefault(p => p.Id == color.Id).Clone();

                    context.Entry(entity).State = EntityState.Modified;
                    context.SaveChanges();

                    AuditTrail.Audit(context, auditUserId, objectId: entity.Id, auditObject: AuditObject.AppointmentColor, auditType: AuditType.Modification, oldData: original, newData: entity);
                }
            }


            return entity.Id;
        }

        public bool EditAppointmentTypes(List<AppointmentType> types)
        {
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                try
                {
                    // With automatic detection off, edits are only noticed through the explicit
                    // DetectChanges call. The finally block restores the setting even when a save
                    // throws.
                    context.Configuration.AutoDetectChangesEnabled = false;

                    foreach (AppointmentType type in types)
                    {
                        // Only PayrollCodeId, Type and Value are copied onto the loaded row. Each
                        // type is saved on its own, so a failure partway through keeps the earlier
                        // saves.
                        AppointmentTypeEntity entity = context.AppointmentTypes.SingleOrDefault(p => p.Id == type.Id);

                        entity.PayrollCodeId = type.PayrollCode.Id;
                        entity.Type = type.Type;
                        entity.Value = type.Value;

                        context.ChangeTracker.DetectChanges();
                        context.SaveChanges();
                    }
                }
                finally
                {
                    context.Configuration.AutoDetectChangesEnabled = true;
                }
            }
            // An error escapes as an exception, so the method only returns true once every type
            // has been saved.
            return true;
        }

        public List<AppointmentType> GetAppointmentTypes(SubAppointmentType appointmentType)
        {
            List<AppointmentType> types = null;

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // Type is used as a bit set, and a row matches when it shares any bit with the
                // argument. If the argument combines two flags, a type that carries either one is
                // returned. The query runs at ToList.
                IQueryable<AppointmentTypeEntity> entity = context.AppointmentTypes.Include(p => p.AppointmentColor).Include(p => p.PayrollCode).Where(u => (u.Type & appointmentType) != 0);

                if (entity != null)
                    types = entity.ToList().Select(p => p.MapAppointmentType()).ToList();

                return types;
            }
        }

        public List<Appointment> GetAppointmentsByServiceLine(int serviceLineId, DateTime minimum, DateTime maximum)
        {
            List<Appointment> appointments = new List<Appointment>();

            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // An appointment is kept when it overlaps the window (it ends at or after minimum
                // and starts at or before maximum), so a window of 9:00 to 10:00 catches 8:30 to
                // 9:15. Recurring appointments are kept whatever their dates, and disabled ones
                // are dropped.
                List<AppointmentEntity> entities = context.Appointments
                .Include(p => p.ServiceLine).Include(p => p.AppointmentType).Include(p => p.ServiceLine.ServiceType)
                .Include(p => p.Client).Include(p => p.Staff).Include(p => p.Client.Role).Include(p => p.Staff.Role)
                .Where(p => p.ServiceLineId == serviceLineId && ((p.End >= minimum && p.Start <= maximum) || p.RecurrenceType == RecurrenceType.Recurring) && p.Status != AppointmentStatus.Disabled).ToList();

                if (entities != null)
                    appointments =
                        entities.ToList().Select(p => p.MapAppointment(includeExceptions: true)).ToList();
            }

            return appointments;
        }
    }
}

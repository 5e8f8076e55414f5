/*
 * Fetches appointments for one user within a date window, plus a single appointment by id, and
 * returns them as contract Appointment objects. The date query filters and projects on the
 * database, materializes asynchronously, then reshapes each row in memory into a flat anonymous
 * record with renamed fields. Those records are passed to AppointmentListDataConverter for the
 * final conversion. Each method opens its own RaldalioDevDB context, so the methods share no
 * state.
 */
using Raldalio.Business.Appointments;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Utilities.Exceptions;
using Raldalio.WCF.Contracts;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Linq;
using System.Threading.Tasks;
using System;
using Z.EntityFramework.Plus;
using Raldalio.Data.Contexts;
using Raldalio.Entity;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Services.Helpers;
using System.Data.Entity;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Models;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Contexts;

namespace Raldalio.WCF.Services {
    public partial class AsyncAppointmentService : IAsyncAppointmentContract {

        /// <summary>
        /// The repository lookup runs synchronously on the calling thread, so the returned task is
        /// already complete.
        /// </summary>
        public async Task<Appointment> GetAppointmentByIdAsync(int Id) {
            var db = new RaldalioDevDB();
            var appointmentRepo = new AppointmentRepository(db);

            return appointmentRepo.GetById(Id);
        }

        public async Task<List<Appointment>> GetAppointmentsByDateAsync(DateTime startDate, DateTime endDate, int userId) {
            var db = new RaldalioDevDB();

            // An appointment must lie wholly inside the window: with a window of the 1st to the
            // 7th, one running from the 6th to the 8th is excluded. The user must be a participant
            // whose status is not Deleted.
            IQueryable<AppointmentEntity> apptEntityQueryable = db.AppointmentEntities
                    .Include("Participants")
                    .Where(appt => appt.StartDate >= startDate)
                    .Where(appt => appt.EndDate <= endDate)
                    .Where(appt => appt.Participants.Any(p => p.PersonId == userId &&
                                    p.StatusId != (int)ParticipantStatus.Deleted))
                    .AsNoTracking()
                    .AsQueryable();

            // ToListAsync is the only awaited step and the point where the query hits the
            // database.
            var query = await apptEntityQueryable.Select(appt => new {
                appt,
                appt.StartDate,
                appt.EndDate,
                appt.Duration,
                appt.Title,
                appt.Locations,
                appt.Notes,
                appt.DocLink1,
                appt.DocLink2,
                appt.DocLink3,
                appt.Comments,
                appt.SpecialInstructions,
                appt.Type,
                appt.Datetime,
                appt.Recurrence,
                appt.Reminder,
                appt.ObjectId,
                appt.ObjectType,
                appt.Status
            })
                    .ToListAsync();

            // Members of the anonymous type are read through dynamic. Each "as" cast yields null
            // when the runtime type differs, so a Duration stored as double would become null, not
            // a float. AppointmentId becomes TrackingId, Locations becomes ORloc and Notes becomes
            // ORNote.
            var ds = query.Select(appt => {
                dynamic obj = appt;

                return new {
                    TrackingId = obj.appt.AppointmentId as int?,
                    ORloc = obj.Locations as string,
                    ORNote = obj.Notes as string,
                    DocLink1 = obj.DocLink1 as string,
                    DocLink2 = obj.DocLink2 as string,
                    DocLink3 = obj.DocLink3 as string,
                    Comments = obj.Comments as string,
                    SpecialInstructions = obj.SpecialInstructions as string,
                    Type = obj.Type as SubAppointmentType?,
                    StartDate = obj.StartDate as DateTime?,
                    EndDate = obj.EndDate as DateTime?,
                    Duration = obj.Duration as float?,
                    Title = obj.Title as string,
                    Datetime = obj.Datetime as string,
                    Recurrence = obj.Recurrence as RecurrenceType?,
                    Reminder = obj.Reminder as string,
                    ObjectType = obj.ObjectType as int?,
                    ObjectId = obj.ObjectId as int?,
                    Status = obj.Status as AppointmentStatus?
                };
            })
                    .AsQueryable();

            if (ds == null) {
                throw new NotFoundException("Not found");
            }

            // The in-memory projection is lazy, so the dynamic casts run only when
            // GetAppointments2 enumerates ds.
            var data = new AppointmentListDataConverter().GetAppointments2(ds);

            return data;
        }

    }
}

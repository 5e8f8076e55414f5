/*
 * Reads the appointments of clients whose ParentId is the given user id, from the past four weeks
 * plus every recurrence pattern. It skips test users and cancelled one-off appointments. Each call
 * opens and disposes its own database context. Filtering and a flat projection run in the query.
 * The rows are then turned into detached Appointment objects that carry only the names, types,
 * mileage and recurrence data the caller needs.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncAppointmentService : IAsyncAppointmentContract
    {
        /// <summary>
        /// Returns a new list on every call. It is empty when nothing matches.
        /// </summary>
        public async Task<List<Appointment>> GetObservedAppointmentsForUser(int userId)
        {
            using (var db = DbContextFactory.Create())
            {
                // The window is anchored to the local clock. startDate is 28 days before
                // startOfWeek; for example, a Monday startOfWeek gives the Monday four weeks
                // earlier.
                var startOfWeek = Raldalio.Utilities.DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday);
                var startDate = startOfWeek.AddDays(-28);

                // Pattern appointments pass whatever their date. Other appointments must start
                // within the window, with both ends inclusive. Cancelled appointments are dropped
                // only when RecurrenceType is Normal, so cancelled occurrences of a series are
                // still returned. Appointments with a test user as staff or client are excluded.
                var query = db.Appointments
                    .Where(p => p.Client.ParentId == userId
                          && !((p.Staff != null && p.Staff.IsTestUser) || (p.Client != null && p.Client.IsTestUser))
                          && (p.RecurrenceType == RecurrenceType.Pattern || (p.Start >= startDate && p.Start <= startOfWeek && !(p.Status == AppointmentStatus.Cancelled && p.RecurrenceType == RecurrenceType.Normal))));

                // In the projection, a missing Staff or Parent gives null names instead of
                // throwing. PatternMileage is null when there is no pattern appointment.
                var lstResult = await query
                    .Select(p => new
                    {
                        Appointment = p,
                        p.Start,
                        p.End,
                        p.Mileage,
                        p.MileageNotes,
                        p.Location,
                        ClientFirstName = p.Client.FirstName,
                        ClientLastName = p.Client.LastName,
                        StaffFirstName = p.Staff.FirstName,
                        StaffLastName = p.Staff.LastName,
                        SupervisorFirstName = p.Staff.Parent.FirstName,
                        SupervisorLastName = p.Staff.Parent.LastName,
                        AppointmentTypeValue = p.AppointmentType.Value,
                        SubType = p.AppointmentType.Type,
                        PatternMileage = (p.PatternAppointment != null ? p.PatternAppointment.Mileage : default(float?)),
                        p.RecurrenceType,
                        p.RecurrenceInfo,
                        p.RecurrenceIndex,
                        p.RecurrenceId,
                        p.Status
                    })
                    .ToListAsync();

                // From the loaded entity only Id is copied. Staff, Coordinator and
                // PatternAppointment are always created, so callers never see null there. Their
                // names may be null, and pattern mileage falls back to 0.
                var result = lstResult.Select(p => new Appointment
                {
                    Id = p.Appointment.Id,
                    Start = p.Start,
                    End = p.End,
                    Mileage = p.Mileage,
                    MileageNotes = p.MileageNotes,
                    Location = p.Location,
                    Client = new User
                    {
                        FirstName = p.ClientFirstName,
                        LastName = p.ClientLastName,
                    },
                    Staff = new User
                    {
                        FirstName = p.StaffFirstName,
                        LastName = p.StaffLastName,
                        Coordinator = new User
                        {
                            FirstName = p.SupervisorFirstName,
                            LastName = p.SupervisorLastName
                        }
                    },
                    AppointmentType = new AppointmentType
                    {
                        Value = p.AppointmentTypeValue,
                        Type = p.SubType
                    },
                    PatternAppointment = new Appointment
                    {
                        Mileage = p.PatternMileage.GetValueOrDefault(0)
                    },
                    RecurrenceType = p.RecurrenceType,
                    RecurrenceInfo = p.RecurrenceInfo,
                    RecurrenceIndex = p.RecurrenceIndex,
                    RecurrenceId = p.RecurrenceId,
                    Status = p.Status
                }).ToList();

                // The list is fully built in memory, so disposing the context afterwards does not
                // affect it.
                return result;
            }
        }
    }
}

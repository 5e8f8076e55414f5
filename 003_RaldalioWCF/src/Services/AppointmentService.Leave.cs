/*
 * Reads appointments for leave handling and for the time period around a date, and returns them as
 * mapped Appointment items. Each public method opens its own database context, eager-loads the
 * related entities the mapper needs, filters by user, date overlap and status, and maps the rows
 * before the context is disposed. The methods share no state and can be called in any order. Date
 * overlap is tested inclusively at both ends, and recurrent appointments pass the date test
 * whatever their stored Start and End.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;

namespace Raldalio.WCF.Services
{
    public partial class AppointmentService : Contracts.IAppointmentContract
    {
        #region Get
        /// <summary>
        /// Returns the non-cancelled leave-without-pay appointments in which the id appears as
        /// either client or staff and that overlap the range or are recurrent. Returns an empty
        /// list when nothing matches.
        /// </summary>
        public List<Appointment> GetLeaveAppointmentsByRange(int id, DateTime minimum, DateTime maximum)
        {
            var appointments = new List<Appointment>();

            using (var dbContext = DbContextFactory.Create())
            {
                // The Include chain loads navigation properties eagerly, so the mapping after
                // ToList works on fully loaded entities even though the context is disposed when
                // the using block ends.
                var query = dbContext.Appointments
                    .Include(p => p.ServiceLine)
                    .Include(p => p.AppointmentType)
                    .Include(p => p.AppointmentType.PayrollCode)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.ServiceLine.ServiceType.PayrollCode)
                    .Include(p => p.ServiceLine.ServiceDocuments)
                    .Include(p => p.Client)
                    .Include(p => p.Staff)
                    .Include(p => p.Client.Parent)
                    .Include(p => p.Staff.Parent)
                    .Include(p => p.Client.Role)
                    .Include(p => p.Staff.Role)
                    .Include(p => p.AppointmentType.AppointmentColor);

                // The whole filter is translated to SQL. As an overlap example, an appointment
                // from 09:00 to 10:00 with minimum 10:00 passes, because End >= minimum holds at
                // equality. HasFlag keeps types whose flag value includes LeaveWithoutPay, also
                // when it is combined with other flags.
                var items = query
                    .Where(p =>
                        (p.ClientId == id || p.StaffId == id)
                        &&
                        (
                            (p.End >= minimum && p.Start <= maximum)
                            ||
                            (p.RecurrenceType == Shared.Enums.Appointments.RecurrenceType.Recurrent)
                        )
                        && (p.Status != Shared.Enums.Appointments.AppointmentStatus.Cancelled)
                        && (p.AppointmentType.Type.HasFlag((Enum)Shared.Enums.Appointments.SubAppointmentType.LeaveWithoutPay))
                    )
                    .ToList();

                if (items != null)
                {
                    appointments = items
                        .ToList()
                        .Select(p => Mapper.MapAppointment(p, true))
                        .ToList();
                }
            }

            return appointments;
        }

        /// <summary>
        /// Unlike the method above, this matches only appointments where the user is staff and
        /// applies no appointment type filter, so cancelled recurrent appointments can be returned.
        /// </summary>
        public List<Appointment> GetAppointmentsForSetLeave(int userId, DateTime minimum, DateTime maximum)
        {
            var appointments = new List<Appointment>();

            using (var dbContext = DbContextFactory.Create())
            {
                // Only the StaffId filter runs in the database. Every appointment of that staff
                // member is loaded, and the date and status tests below run in memory.
                var items = dbContext.Appointments
                    .Include(p => p.AppointmentType)
                    .Include(p => p.Client)
                    .Include(p => p.Staff)
                    .Where(p => p.StaffId == userId)
                    .ToList();

                if (items != null)
                {
                    // An appointment is kept when it overlaps the range or is recurrent, and only
                    // when it is not cancelled or its RecurrenceType is nonzero.
                    appointments = items
                        .Where(p =>
                            (
                                (p.End >= minimum && p.Start <= maximum)
                                ||
                                (p.RecurrenceType == Shared.Enums.Appointments.RecurrenceType.Recurrent)
                            )
                            &&
                            (p.Status != Shared.Enums.Appointments.AppointmentStatus.Cancelled || p.RecurrenceType != Shared.Enums.Appointments.RecurrenceType.None)
                        )
                        
                        .ToList()
                        .Select(a => Mapper.MapAppointment(a, true))
                        .ToList();
                }
            }

            return appointments;
        }
        #endregion

        #region Update
        /// <summary>
        /// Converts a date to its DayOfWeek number, where Sunday is 0 and Saturday is 6. For
        /// example, a Wednesday gives 3.
        /// </summary>
        private int returnDate(DateTime date)
        {
            int n = (int)(date.DayOfWeek);
            return n;
        }

        #region Download
        /// <summary>
        /// Returns the non-cancelled appointments of the given client or staff id that overlap the
        /// time period containing the date, together with any recurrent ones.
        /// </summary>
        public List<Appointment> GetPeriodAppointments(int id, DateTime date)
        {
            var appointments = new List<Appointment>();
            using (var dbContext = DbContextFactory.Create())
            {
                // Period bounds are inclusive, so a date equal to a period's Start or End selects
                // that period.
                var period = dbContext.TimePeriods
                    .Where(p => date >= p.Start && date <= p.End)
                    .FirstOrDefault();

                // When no period contains the date, an empty list is returned, and the using block
                // still disposes the context.
                if (period == null)
                {
                    return appointments;
                }

                // period.Start and period.End come from the loaded period and are passed into the
                // query as values. Mapping happens in memory after the first ToList.
                appointments = dbContext.Appointments
                    .Include(p => p.Staff)
                    .Include(p => p.Client)
                    .Include(p => p.Staff.Parent)
                    .Include(p => p.Client.Parent)
                    .Include(p => p.ServiceLine)
                    .Include(p => p.ServiceLine.ServiceType)
                    .Include(p => p.AppointmentType)
                    .Include(p => p.AppointmentType.AppointmentColor)
                    .Where(p =>
                            (p.StaffId == id || p.ClientId == id)
                            &&
                            (
                                (p.Start <= period.End && p.End >= period.Start)
                                ||
                                (p.RecurrenceType == Shared.Enums.Appointments.RecurrenceType.Recurrent)
                            )
                            &&
                            (p.Status != Shared.Enums.Appointments.AppointmentStatus.Cancelled)
                    )
                    .ToList()
                    .Select(p => Mapper.MapAppointment(p, true))
                    .ToList();
            }

            return appointments;
        }
        #endregion
        #endregion
    }
}

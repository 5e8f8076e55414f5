/*
 * Reads appointments for conflict checks and range lookups, each method opening its own database
 * context and disposing it before returning. The queries match a person id against either the
 * staff or the client side of an appointment, eager-load related records, and then map each entity
 * to the contract type through MapAppointment(true). Only GetConflictingAppointments derives its
 * lower bound from the stored payroll date range and the time periods table.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.WCF.Contracts;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;

namespace Raldalio.WCF.Services;

public partial class AppointmentService : IAppointmentContract
{
    public List<Appointment> GetConflictingAppointments(int id, bool staffRoster)
    {
        using var database = DbContextFactory.Create();

        // SingleOrDefault throws if more than one payroll date range exists; with none, or with no
        // context, the current time is the lock date.
        DateTime earlyLockDate = database?.DateRanges?.SingleOrDefault(p => p.Type == Raldalio.Shared.Enums.Administration.DateRangeType.Payroll)?.StartDate ?? DateTime.Now;
        // Both period bounds are inclusive, so a lock date equal to Start or End still selects
        // that period. The first match in store order wins if periods overlap. When no period
        // holds the lock date, the lock date itself is the start.
        TimePeriodEntity earlyLockPeriod = database?.TimePeriods?.Where(p => earlyLockDate >= p.Start && earlyLockDate <= p.End).FirstOrDefault() ?? new TimePeriodEntity { Start = earlyLockDate };

        List<AppointmentEntity> appointments = new List<AppointmentEntity>();

        // Both branches run the same query except for the appointment type flag: a staff roster
        // keeps types that carry NoClientAppointments, otherwise types carrying
        // NoStaffAppointments. Only pattern recurrences that end on or after the lock period start
        // are returned, so a series that ended before that period is left out.
        if (staffRoster)
        {
            appointments = database?.Appointments
                .Include(p => p.Staff)
                .Include(p => p.Client)
                .Include(p => p.Staff.Parent)
                .Include(p => p.Client.Parent)
                .Include(p => p.ServiceLine)
                .Include(p => p.ServiceLine.ServiceType)
                .Include(p => p.AppointmentType)
                .Include(p => p.AppointmentType.AppointmentColor)
                .Where(p => (
                (p.Start <= DateTime.MaxValue && p.End >= earlyLockPeriod.Start) &&
                 (p.RecurrenceType == RecurrenceType.Pattern) &&
                 (p.StaffId == id || p.ClientId == id) &&
                 (p.AppointmentType.Type.HasFlag((SubAppointmentType)SubAppointmentType.NoClientAppointments))))
                .ToList();
        }
        else
        {
            appointments = database?.Appointments
                .Include(p => p.Staff)
                .Include(p => p.Client)
                .Include(p => p.Staff.Parent)
                .Include(p => p.Client.Parent)
                .Include(p => p.ServiceLine)
                .Include(p => p.ServiceLine.ServiceType)
                .Include(p => p.AppointmentType)
                .Include(p => p.AppointmentType.AppointmentColor)
                .Where(p => (
                (p.Start <= DateTime.MaxValue && p.End >= earlyLockPeriod.Start) &&
                 (p.RecurrenceType == RecurrenceType.Pattern) &&
                 (p.StaffId == id || p.ClientId == id) &&
                 (p.AppointmentType.Type.HasFlag((SubAppointmentType)SubAppointmentType.NoStaffAppointments))))
                .ToList();
        }

        // Mapping happens in memory after ToList, because MapAppointment cannot be translated into
        // a store query.
        return appointments.Select(p => { return p.MapAppointment(true); })
            .ToList();
    }

    public List<Appointment> GetAppointmentConflicts(DateTime start, DateTime end, int? staffId, int? clientId)
    {
        // The lower bound is widened to the start of the time period containing start, so an
        // earlier appointment in the same period is still compared. Example: if a period runs from
        // the 1st to the 14th and start is the 10th, anything from the 1st onward qualifies.
        var startDate = new LookupService().GetTimePeriod(start).Start;
        List<Appointment> appointments = new List<Appointment>();
        using var database = DbContextFactory.Create();
        // Pattern recurrences are taken whatever their start date, since a series begun long ago
        // can still recur inside the window.
        var appts = database?.Appointments.Include(p => p.AppointmentType).Include(p => p.AppointmentType.AppointmentColor)
                 .Where(p => (
                (p.Start >= startDate || p.RecurrenceType == RecurrenceType.Pattern) &&
                 (p.StaffId == staffId || p.ClientId == clientId)));

        // appts is null only when the factory yields no context, and then an empty list is
        // returned.
        if (appts != null)
        {
            appointments = appts.ToList()
                .Select(p => { return p.MapAppointment(true); }).ToList();
        }
        return appointments;
    }


    public List<Appointment> GetAppointmentsByRange2(int id, DateTime minimum, DateTime maximum)
    {
        List<Appointment> appointments = new List<Appointment>();
        using (var database = DbContextFactory.Create())
        {
            // Both bounds on Start are inclusive and only the start time is tested. An appointment
            // starting before minimum but running into the range is not returned. Rescheduled
            // appointments are dropped.
            var appts = database?.Appointments
            .Include(p => p.ServiceLine)
            .Include(p => p.AppointmentType)
            .Include(p => p.Client)
            .Include(p => p.Staff)
            .Where(p => (p.ClientId == id || p.StaffId == id) && (p.Start >= minimum && p.Start <= maximum) && p.Status != AppointmentStatus.Rescheduled);

            if (appts != null)
            {
                appointments = appts.ToList()
                    .Select(p => { return p.MapAppointment(true); }).ToList();
            }
        }
        return appointments;
    }

    public async Task<List<Appointment>> GetAppointmentsByRangeAsync(int id, DateTime minimum, DateTime maximum)
    {
        List<Appointment> appointments = new List<Appointment>();

        using (var database = DbContextFactory.Create())
        {
            // Unlike GetAppointmentsByRange2, rescheduled appointments are kept here.
            var appts = database?.Appointments
                .Include(p => p.ServiceLine)
                .Include(p => p.AppointmentType)
                .Include(p => p.Client).Include(p => p.Staff)
                .Where(p => (p.ClientId == id || p.StaffId == id) && p.Start >= minimum && p.Start <= maximum);

            if (appts != null)
            {
                appointments = appts.ToList()
                    .Select(p => { return p.MapAppointment(true); }).ToList();
            }
        }

        // The query has already run synchronously, so the task returned is already complete when
        // the caller receives it.
        return await System.Threading.Tasks.Task.FromResult<List<Appointment>>(appointments);
    }

    private void SetLocation(int userId, List<Appointment> appointments)
    {
        using var dbContext = DbContextFactory.Create();
        dbContext.SaveChanges();
    }

    public List<Appointment> GetAppointmentsWithNoServiceLine()
    {
        List<Appointment> appointments = new List<Appointment>();
        using (var database = DbContextFactory.Create())
        {
            // Only rows with no service line assigned are matched, and the service line is
            // therefore not loaded.
            var appts = database?.Appointments.Include(p => p.AppointmentType).Where(p => p.ServiceLineId == null);
            if (appts != null)
            {
                appointments = appts.ToList()
                    .Select(p => { return p.MapAppointment(true); }).ToList();
            }
        }
        return appointments;
    }
}

/*
 * Reads appointments from the database without change tracking and returns them as contract
 * Appointment objects, with each call opening and disposing its own context so nothing is shared
 * between calls. GetAppointmentsForConflicts gathers appointments for a staff member and/or a
 * client, merges the two lists by Id and copies fields into contract objects. MapToDTO does the
 * same field copy for one entity. GetLeaveAppointmentsOfCoordinatorsStaff loads one-off leave
 * appointments for staff whose ParentId is the given user, eagerly loading related data and
 * converting each row with MapAppointment(true).
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using Raldalio.Shared.Enums;
using Appointment = Raldalio.Entity.Items.Appointment;
using AppointmentType = Raldalio.Entity.Items.AppointmentType;


namespace Raldalio.WCF.Services;

[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
[ServiceBehaviorAttribute(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
public partial class AppointmentService : IAppointmentContract
{
    /// <summary>
    /// Either id may be null; with both null, no query runs and an empty list is returned. Weekly
    /// series are returned whatever their dates, and their Exceptions are loaded, because an
    /// occurrence can fall inside any period.
    /// </summary>
    public List<Appointment> GetAppointmentsForConflicts(int? staffId, int? clientId, DateTime periodStart, DateTime periodEnd)
    {
        using var db = DbContextFactory.Create();
        List<AppointmentEntity> staffAppointments = [];
        List<AppointmentEntity> clientAppointments = [];
        if (staffId.HasValue)
        {
            // weekStart is midnight of the Sunday on or before periodStart, since DayOfWeek counts
            // Sunday as 0. For example, a Wednesday 10:00 start gives DayOfWeek 3, so weekStart is
            // the previous Sunday 00:00 and weekEnd is the following Sunday 00:00. periodEnd plays
            // no part in the staff query.
            DateTime weekStart = periodStart.Date.AddDays(-(int)periodStart.DayOfWeek);
            DateTime weekEnd = weekStart.AddDays(7);
            // Only one-off cancelled appointments are dropped; cancelled recurring ones are kept.
            // A one-off staff appointment must lie wholly inside the week, so one crossing a week
            // boundary is not returned.
            staffAppointments = db.Appointments.AsNoTracking().Where(p => !(p.RecurrenceType == RecurrenceType.Never && p.Status == AppointmentStatus.Cancelled) && p.StaffId == staffId &&
                                                         (p.RecurrenceType == RecurrenceType.Weekly || (p.Start >= weekStart && p.End <= weekEnd)))
                .Include(p=>p.Exceptions).ToList();
        }
        if (clientId.HasValue)
        {
            // Client appointments are matched against the exact requested period, not the week
            // used for staff, and are returned if they overlap it.
            clientAppointments = db.Appointments.AsNoTracking().Where(p => !(p.RecurrenceType == RecurrenceType.Never && p.Status == AppointmentStatus.Cancelled) && p.ClientId == clientId &&
                                                           (p.RecurrenceType == RecurrenceType.Weekly || (p.Start < periodEnd && p.End > periodStart)))
                .Include(p => p.Exceptions).ToList();
        }
        // An appointment matching both the staff and client filters appears in both lists;
        // grouping by Id keeps one copy, the staff one, because that list comes first.
        var all =  staffAppointments.Concat(clientAppointments).GroupBy(p=>p.Id).Select(g=>g.First()).ToList();

        // A null AppointmentType stays null. The loaded Exceptions are not copied into the result.
        return all.Select(entity => new Appointment
                {
                    Id = entity.Id,
                    Start = entity.Start,
                    End = entity.End,
                    ClientId = entity.ClientId,
                    StaffId = entity.StaffId,
                    PatternId = entity.PatternId,
                    Status = entity.Status,
                    OriginalOccurenceEnd = entity.OriginalOccerenceEnd,
                    OriginalOccurenceStart = entity.OriginalOccurenceStart,
                    RecurrenceIndex = entity.RecurrenceIndex,
                    RecurrenceId = entity.RecurrenceId,
                    RecurrenceType = entity.RecurrenceType,
                    RecurrenceInfo = entity.RecurrenceInfo,
                    AppointmentType = entity.AppointmentType == null ? null : new AppointmentType()
                    {
                        Id = entity.AppointmentType.Id,
                        Type = entity.AppointmentType.Type
                    },
                    ServiceLineId = entity.ServiceLineId
                })
            .ToList();

    }

    /// <summary>
    /// Same field copy as in GetAppointmentsForConflicts, applied to a single entity.
    /// </summary>
    private Appointment MapToDTO(AppointmentEntity entity)
    { return new Appointment
            {
                Id = entity.Id,
                Start = entity.Start,
                End = entity.End,
                ClientId = entity.ClientId,
                StaffId = entity.StaffId,
                PatternId = entity.PatternId,
                Status = entity.Status,
                OriginalOccurenceEnd = entity.OriginalOccerenceEnd,
                OriginalOccurenceStart = entity.OriginalOccurenceStart,
                RecurrenceIndex = entity.RecurrenceIndex,
                RecurrenceId = entity.RecurrenceId,
                RecurrenceType = entity.RecurrenceType,
                RecurrenceInfo = entity.RecurrenceInfo,
                AppointmentType = entity.AppointmentType == null ? null : new AppointmentType()
                {
                    Id = entity.AppointmentType.Id,
                    Type = entity.AppointmentType.Type
                },
                ServiceLineId = entity.ServiceLineId
            };
    }

    public List<Appointment> GetLeaveAppointmentsOfCoordinatorsStaff(int userid, DateTime minimum, DateTime maximum)
    {
        var returnValue = new List<Appointment>();
        using var db = DbContextFactory.Create();

        // The overlap test includes the edges, so an appointment ending exactly at minimum still
        // matches. The Type flags must contain Leave but neither Leaveinlieu nor
        // Leaveinlieufromleave, and only one-off, non-cancelled appointments qualify.
        var dbquery = db.Appointments.
            Where(p => p.Staff.ParentId == userid).
            Where(p =>
                ((p.End >= minimum) && (p.Start <= maximum)) &&
                p.RecurrenceType == RecurrenceType.Never &&
                p.Status != AppointmentStatus.Cancelled && 
                (p.AppointmentType.Type.HasFlag(SubAppointmentType.Leave) && !p.AppointmentType.Type.HasFlag(SubAppointmentType.Leaveinlieu) && !p.AppointmentType.Type.HasFlag(SubAppointmentType.Leaveinlieufromleave)));
        
        // The Include calls load the related entities in the same query so MapAppointment(true)
        // can read them after ToList has closed the query; the mapping itself runs in memory.
        if (dbquery != null)
            returnValue =  dbquery.AsNoTracking().Include(p => p.ServiceLine).Include(p => p.AppointmentType).Include(p => p.AppointmentType.PayrollCode).Include(p => p.ServiceLine.ServiceType).Include(p => p.ServiceLine.ServiceType.PayrollCode).Include(p => p.ServiceLine.ServiceDocuments).Include(p => p.Client).Include(p => p.Staff).Include(p => p.Client.Parent).Include(p => p.Staff.Parent).Include(p => p.Client.Role).Include(p => p.Staff.Role).Include(p => p.AppointmentType.AppointmentColor).ToList().Select(p => p.MapAppointment(true)).ToList();

        return returnValue;
    }
}

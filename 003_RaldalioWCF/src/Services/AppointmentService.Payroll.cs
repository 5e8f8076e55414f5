/*
 * Loads appointments for payroll, calendar, locking, holiday and support-claim views. Each method
 * opens its own context from DbContextFactory, eager-loads the navigation properties it needs,
 * filters in the database, then maps every entity with Mapper.MapAppointment(p, true) before the
 * context is disposed. Date filters are overlap tests (End at or after the lower bound, Start
 * before or at the upper bound), so an appointment that crosses a boundary is still returned. The
 * methods share no state.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Appointment = Raldalio.Entity.Items.Appointment;

namespace Raldalio.WCF.Services
{
  public partial class AppointmentService : IAppointmentContract
  {
    /// <summary>
    /// Returns one staff member's completed appointments that overlap a half-open range: End &gt;=
    /// start and Start &lt; end. With start 09:00 and end 17:00, a 08:00–09:00 appointment is
    /// included, but one starting at 17:00 is not. Only RecurrenceType None or Series rows qualify.
    /// After loading, the Other flag on AppointmentType.Type is checked in memory.
    /// </summary>
    public List<Appointment> GetPayrollAppointments(int userId, DateTime start, DateTime end)
    {

      var list = new List<Appointment>();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        // The Include calls load these related rows in the same query, so they can still be read
        // after the using block disposes the context.
        List<AppointmentEntity> appointments = db.Appointments
          .Include(p => p.ServiceLine)
          .Include(p => p.ServiceLine.ServiceType.PayrollCode)
          .Include(p => p.Staff.Role)
          .Include(p => p.Client.Role)
          .Include(p => p.AppointmentType.PayrollCode)
          .Where(p =>
            p.StaffId == userId
            && p.End >= start
            && p.Start < end
            && p.Status == AppointmentStatus.Completed
            && (p.RecurrenceType == RecurrenceType.None || p.RecurrenceType == RecurrenceType.Series)
          ).ToList();
        if (appointments != null)
        {
          list = appointments.ToList()
            .Where(p => p.AppointmentType.Type.HasFlag(SubAppointmentType.Other))
            .Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return list;
    }
    /// <summary>
    /// Returns appointments for every user that overlap the range, with both ends inclusive.
    /// Recurrence rows are returned whatever their dates. Canceled appointments are dropped only
    /// when RecurrenceType is None, so canceled Series and Recurrence rows still come back.
    /// </summary>
    public List<Appointment> GetAllAppointmentsByRange(DateTime minimum, DateTime maximum)
    {

      var entities = new List<Appointment>();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        List<AppointmentEntity> appointments = db.Appointments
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
          .Include(p => p.AppointmentType.AppointmentColor)
          .Where(p =>
            ((p.End >= minimum && p.Start <= maximum) || p.RecurrenceType == RecurrenceType.Recurrence) &&
            !(p.Status == AppointmentStatus.Canceled && p.RecurrenceType == RecurrenceType.None)
          ).ToList();
        if (appointments != null)
        {
          entities = appointments.ToList()
            .Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return entities;
    }

    /// <summary>
    /// The window runs from the Start of the period returned for one month before now up to the
    /// cut-off oneMonthAgo. That cut-off comes from StartOfWeek with Monday, not from a month
    /// offset. Recurrence rows bypass the window. Canceled one-off appointments and any row whose
    /// staff or client is a test user are excluded.
    /// </summary>
    public List<Appointment> GetLockableAppointments()
    {
      List<Appointment> appointments = new List<Appointment>();
      ILookupContract lookupService = new LookupService();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        DateTime oneMonthAgo = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday);
        // currentPeriod is captured by the query lambda, so only its Start value is sent to the
        // database as the lower bound.
        Raldalio.Entity.Items.TimePeriod currentPeriod= lookupService.GetCurrentPeriod(DateTime.Now.AddMonths(-1));

        // The null checks on Staff and Client let appointments that have no staff or no client
        // pass the test-user filter instead of being excluded.
        var result = db.Appointments
          .Include(p => p.AppointmentType)
          .Include(p => p.Staff)
          .Include(p => p.Staff.Parent)
          .Include(p => p.Client)
          .Where(p =>
            ((p.End >= currentPeriod.Start && p.Start <= oneMonthAgo) || p.RecurrenceType == RecurrenceType.Recurrence) &&
            !(p.Status == AppointmentStatus.Canceled && p.RecurrenceType == RecurrenceType.None) &&
            !(((p.Staff != null) && p.Staff.IsTestUser) || ((p.Client != null) && p.Client.IsTestUser))
          )
          .ToList();

        if (result != null)
        {
          appointments = result.ToList().Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return appointments;
    }

    /// <summary>
    /// Uses the same inclusive overlap and Recurrence rule as GetAllAppointmentsByRange, but
    /// applies no status filter, so canceled appointments are included. Rows involving a test user
    /// are removed.
    /// </summary>
    public List<Appointment> GetPublicHolidayAppointments(DateTime minimum, DateTime maximum)
    {
      ILookupContract lookupService = new LookupService();
      var entities = new List<Appointment>();

      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        List<AppointmentEntity> appointments = db.Appointments
          .Include(p => p.AppointmentType)
          .Include(p => p.Staff)
          .Include(p => p.Staff.Parent)
          .Include(p => p.Client)
          .Where(p =>
            ((p.End >= minimum && p.Start <= maximum) || p.RecurrenceType == RecurrenceType.Recurrence) &&
            !(((p.Staff != null) && p.Staff.IsTestUser) || ((p.Client != null) && p.Client.IsTestUser))
          ).ToList();
        if (appointments != null)
        {
          entities = appointments.ToList()
            .Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return entities;
    }
    /// <summary>
    /// A single id is matched against both ClientId and StaffId, so the result holds appointments
    /// where that user is either the client or the staff member. Otherwise it behaves like
    /// GetAllAppointmentsByRange.
    /// </summary>
    public List<Appointment> GetAppointmentsByRange(int id, DateTime minimum, DateTime maximum)
    {

      var entities = new List<Appointment>();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        List<AppointmentEntity> appointments = db.Appointments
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
          .Include(p => p.AppointmentType.AppointmentColor)
          .Where(p =>
            (p.ClientId == id || p.StaffId == id) &&
            ((p.End >= minimum && p.Start <= maximum) || p.RecurrenceType == RecurrenceType.Recurrence) &&
            !(p.Status == AppointmentStatus.Canceled && p.RecurrenceType == RecurrenceType.None)
          ).ToList();
        if (appointments != null)
        {
          entities = appointments.ToList()
            .Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return entities;
    }
    /// <summary>
    /// Unlike GetLockableAppointments, this has no lower bound, and Recurrence rows must also start
    /// on or before the cut-off. It excludes completed non-recurring appointments rather than
    /// canceled ones.
    /// </summary>
    public List<Appointment> GetAppointmentsForLocking(int userId)
    {

      List<Appointment> appointments = new List<Appointment>();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        DateTime oneMonthAgo = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday);
        var result = db.Appointments
          .Include(p => p.AppointmentType)
          .Include(p => p.Staff)
          .Include(p => p.Staff.Parent)
          .Include(p => p.Client)
          .Where(p =>
            p.StaffId == userId &&
            p.Start <= oneMonthAgo &&
            !(p.Status == AppointmentStatus.Completed && p.RecurrenceType == RecurrenceType.None) &&
            !(((p.Staff != null) && p.Staff.IsTestUser) || ((p.Client != null) && p.Client.IsTestUser))
          )
          .ToList();
        if (result != null)
        {
          appointments = result.ToList().Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return appointments;
    }

      /// <summary>
      /// Selects completed appointments on one service line that overlap an inclusive range and
      /// whose ProcessingStatus is not Lodged. The Careable check then runs in memory with HasFlag,
      /// so a type that carries Careable alongside other flags still passes.
      /// </summary>
      public List<Appointment> GetSupportClaimAppointments(int serviceLineId, DateTime start, DateTime end)
      {
      var list = new List<Appointment>();
      using (RaldalioDevDB db = DbContextFactory.Create())
      {
        List<AppointmentEntity> appointments = db.Appointments
          .Include(p => p.ServiceLine)
          .Include(p => p.AppointmentType)
          .Include(p => p.Staff.Role)
          .Where(p =>
            p.ServiceLineId == serviceLineId
            && p.End >= start
            && p.Start <= end
            && p.Status == AppointmentStatus.Completed
            && p.ProcessingStatus != AppointmentProcessingStatus.Lodged            
          ).ToList();
        if (appointments != null)
        {
          list = appointments.ToList()
            .Where(p => p.AppointmentType.Type.HasFlag(SubAppointmentType.Careable))
            .Select(p => Mapper.MapAppointment(p, true)).ToList();
        }
      }
      return list;
    }
  }


}

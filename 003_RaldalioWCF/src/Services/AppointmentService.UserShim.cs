using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// TEMPORARY, until AppointmentService's own files are in the build (its issue): the three
    /// methods of it that UserService calls, copied unchanged from AppointmentService.2.cs, .3.cs
    /// and .10.cs. Delete this file when those files build.
    /// </summary>
    public partial class AppointmentService
    {
        /// <summary>
        /// Returns a usage figure for the period whose unit depends on balanceType: weeks of sick
        /// leave, weeks of four-week leave, or a count of sleepover days. Any other balance type
        /// falls through to double.MinValue.
        /// </summary>
        public double CalculateSpentLeave(int userId, LeaveBalanceType balanceType, DateTime start, DateTime end)
        {
            UserService service = new UserService();

            using (RaldalioDevDB _context = DbContextFactory.Create())
            {
                // SingleOrDefault returns null for an unknown userId, and the Sick and FourWeek
                // branches read user.HumanResources without a check, so they throw for that user;
                // the Sleepover branch never touches user.
                UserEntity user = _context.Users.Include(p => p.HumanResources).AsNoTracking().SingleOrDefault(p => p.Id == userId);

                if (balanceType == LeaveBalanceType.Sick)
                {
                    List<Tuple<DateTime, DateTime>> weeks = DateRangeUtilties.GetDaysFromDateRange(start.Date, end.Date);
                    double weeksApplicable = 0;

                    foreach (Tuple<DateTime, DateTime> week in weeks)
                    {
                        List<Appointment> sick = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, week.Item1, week.Item2).Where(p => p.RecurrenceType != RecurrenceType.Roster).ToList();
                        List<Appointment> salary = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.SalaryMovement, week.Item1, week.Item2).Where(p => !p.AppointmentType.Type.HasAny(SubAppointmentType.ApplyToEeoReports)).ToList();

                        // For salaried staff a week's divisor is one fifth of FourWeekAverage,
                        // e.g. a FourWeekAverage of 40 gives 8. Otherwise it is the non-roster,
                        // non-cancelled sick hours in the same range.
                        double fourWeekAverge = user.HumanResources.IsSalary ?
                                                user.HumanResources.FourWeekAverage * 0.2 :
                                                GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, week.Item1, week.Item2).Where(p => p.RecurrenceType != RecurrenceType.Roster && p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // Despite the name, this sums hours, not minutes, of salary-movement
                        // appointments not flagged for EEO reports.
                        double spentMinutes = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.SalaryMovement, week.Item1, week.Item2).Where(p => !p.AppointmentType.Type.HasAny(SubAppointmentType.ApplyToEeoReports) && p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // A range with no salary-movement hours adds nothing, so it never divides
                        // by a zero divisor. If hours exist but the divisor is zero, the quotient
                        // is infinity or NaN and carries into the total.
                        if (spentMinutes > 0)
                        {
                            // Example: 16 hours against a divisor of 8 adds 2.0 to the total.
                            weeksApplicable = weeksApplicable + (spentMinutes / fourWeekAverge);
                        }
                    }

                    return Math.Round(weeksApplicable, 2);
                }
                else if (balanceType == LeaveBalanceType.FourWeek)
                {
                    List<Tuple<DateTime, DateTime>> ranges = DateRangeUtilties.GetWeekRanges(start, end);
                    double hours = 0;

                    foreach (Tuple<DateTime, DateTime> range in ranges)
                    {
                        // For salaried staff an AvailableHours of zero is read as a 40-hour week.
                        // For others, the week's sick hours, including cancelled ones, stand in as
                        // available hours.
                        double availableHours = user.HumanResources.IsSalary ?
                                   user.HumanResources.AvailableHours == 0 ? 40 : user.HumanResources.AvailableHours :
                                   GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sick, range.Item1, range.Item2).Sum(p => p.Duration.TotalHours);

                        List<Appointment> notAvailable = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.NotAvailable, range.Item1, range.Item2);

                        double spentHours = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.NotAvailable, range.Item1, range.Item2).Where(p => p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);

                        // FourWeekAverage is a floor on the divisor, e.g. 20 available hours
                        // against an average of 30 divides by 30. If both are zero the division
                        // gives NaN or infinity.
                        if (availableHours < user.HumanResources.FourWeekAverage)
                            availableHours = user.HumanResources.FourWeekAverage;

                        // Example: 12 not-available hours over 30 available hours adds 0.4.
                        hours += (spentHours / availableHours);
                    }

                    return Math.Round(hours, 2);
                }
                else if(balanceType == LeaveBalanceType.Sleepover)
                {
                    List<Tuple<DateTime, DateTime>> weeks = DateRangeUtilties.GetDaysFromDateRange(start, end);

                    double sleepovers = 0;
                    foreach(Tuple<DateTime, DateTime> day in weeks)
                    {
                        double spentMinutes = GetAppointmentsByTypeAndRange(userId, SubAppointmentType.Sleepover, day.Item1, day.Item2).Where(p => p.Status != AppointmentStatus.Cancelled).Sum(p => p.Duration.TotalHours);
                        // A day counts once however many sleepover appointments or hours it holds.
                        if(spentMinutes > 0)
                        {
                            sleepovers++;
                        }
                    }

                    return Math.Round(sleepovers, 2);

                }
            }

            // Reached only when balanceType matches none of the branches above.
            return double.MinValue;
        }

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

        public List<Appointment> GetAppointmentsByTypeAndRange(int id, SubAppointmentType type, DateTime minimum, DateTime maximum)
        {
            List<Appointment> results = new List<Appointment>();
            List<AppointmentEntity> entities = new List<AppointmentEntity>();
            using (var db = DbContextFactory.Create())
            {
                db.Appointments.Include(p => p.AppointmentType).Where(p => (p.ClientId == id || p.StaffId == id) && p.Start >= minimum && p.Start <= maximum).ToList();
                // The id is matched against either the client or the staff side, so one id can
                // bring in both kinds of booking.
                var cast = db.Appointments.Include(p => p.AppointmentType).Where(p => (p.ClientId == id || p.StaffId == id) && p.Start >= minimum && p.Start <= maximum && p.RecurrenceType != RecurrenceType.ChildRecurrence && p.Status != AppointmentStatus.FailedToBook && p.Status == AppointmentStatus.Confirmed).ToList();
                foreach (AppointmentEntity entity in cast)
                {
                    // Every bit of the requested type must be set, so a combined flag narrows the
                    // result, and a zero flag matches every confirmed booking.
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
    }
}

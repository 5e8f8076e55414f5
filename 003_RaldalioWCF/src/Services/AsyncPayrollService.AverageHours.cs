/*
 * Computes a user's average weekly hours, rounded to two decimals: salaried staff use their
 * recorded available hours, and everyone else averages their work appointments over past whole
 * weeks.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Utilities;
using System.Data.Entity;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        public async Task<double> GetAverageHoursAsync(int userId, int weeks)
        {
            double hoursPerWeek = 0;

            using(RaldalioDevDB context = DbContextFactory.Create())
            {
                var user = await context.Users
    .Include(u => u.HumanResources)
    .SingleOrDefaultAsync(u => u.Id == userId);

                if (user == null)
                {
                    // Handle the case when the user with the specified ID is not found.
                    throw new InvalidOperationException($"User with ID {userId} not found.");
                }

                // Users with no HumanResources record are treated as non-salaried and take the
                // appointment path.
                if (user.HumanResources != null && user.HumanResources.IsSalary)
                {
                    // A zero AvailableHours falls back to a 40-hour week.
                    if (user.HumanResources.AvailableHours == 0)
                    {
                        hoursPerWeek = 40;
                    }
                    else
                    {
                        hoursPerWeek = user.HumanResources.AvailableHours;
                    }

                }
                else
                {
                    // The window covers whole weeks ending at this week's Monday, so the current
                    // partial week is left out; with weeks 2, it runs from the Monday two weeks
                    // earlier up to, but not including, this Monday.
                    DateTime from = DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Monday).AddDays(-7 * weeks);
                    DateTime to = DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Monday);

                    var appointments = await context.Appointments
    .Where(a => a.StaffId == userId
        && a.Start >= from
        && a.Start < to
        && a.RecurrenceType != RecurrenceType.Pattern
        && a.AppointmentType.Type.HasFlag((Enum)SubAppointmentType.Work))
    .ToListAsync();

                    // The total is spread over every week, even weeks with no appointments: 70
                    // hours over 2 weeks gives 35; weeks of zero gives 0/0, which is NaN.
                    hoursPerWeek = appointments
    .Sum(a => a.Duration.TotalHours) / weeks;

                }
            }

            return Math.Round(hoursPerWeek, 2);
        }
    }
}

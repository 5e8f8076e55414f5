using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using Raldalio.WCF.Services;
using Xunit;
using S = Raldalio.Shared.Enums.Appointments.SubAppointmentType;

namespace Raldalio.Tests
{
    /// <summary>
    /// People, balances, types and appointments made through the model (no service in this build makes
    /// them); dates far ahead keep them apart from other classes' data, except where the code reads the clock.
    /// </summary>
    internal static class Pay
    {
        public static readonly AsyncPayrollService Service = new AsyncPayrollService();
        public static readonly DateTime Monday = DateRangeUtilties.StartOfWeek(DateTime.Today, DayOfWeek.Monday);

        public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

        public static int User(RoleType role, DateTime? start = null, bool salary = false, double available = 0, bool phone = false, bool test = false, DateTime? terminated = null)
        {
            using (var db = DbContextFactory.Create())
            {
                var user = new UserEntity { UserId = Tag(), FirstName = "P" + Tag(), LastName = "Pay", IsTestUser = test, EmploymentStartDate = start, TerminationDate = terminated, Role = new RoleEntity { Value = "Pay", RoleType = role },
                    HumanResources = new HumanResourceEntity { IsSalary = salary, AvailableHours = available, FourWeekAverage = 30, OnPhonePlan = phone } };
                db.Users.Add(user);
                db.SaveChanges();
                return user.Id;
            }
        }

        public static int Balance(int userId, LeaveBalanceType type, double earned, double accrual, DateTime lastUpdated)
        {
            using (var db = DbContextFactory.Create())
            {
                var balance = new LeaveBalanceEntity { UserId = userId, EmployeeId = userId, EntitlementId = type, Units = "Days", Earned = earned, Accrual = accrual, ClosingBalance = earned + accrual, LastUpdated = lastUpdated };
                db.LeaveBalances.Add(balance);
                db.SaveChanges();
                return balance.Id;
            }
        }

        public static int Type(S flags, string code = null, PayrollCodeType codeType = PayrollCodeType.None)
        {
            using (var db = DbContextFactory.Create())
            {
                var type = new AppointmentTypeEntity { Value = Tag(), Type = flags, AppointmentColor = new AppointmentColorEntity { Name = "Pay" }, PayrollCode = new PayrollCodeEntity { Name = code ?? Tag(), SalaryName = "S" + code, Type = codeType } };
                db.AppointmentTypes.Add(type);
                db.SaveChanges();
                // The unpaid types the leave fix converts to are rows 6 and 42.
                db.Database.ExecuteSqlCommand("INSERT IGNORE INTO AppointmentTypes (Id, Value, AppointmentColorId, PayrollCodeId, Type, CanRecurAppointments, Archived) VALUES (@p0, 'Unpaid', @p2, @p3, 0, 0, 0), (@p1, 'Unpaid', @p2, @p3, 0, 0, 0)",
                    6, 42, type.AppointmentColorId, type.PayrollCodeId);
                return type.Id;
            }
        }

        public static int Appointment(int? staffId, int typeId, DateTime start, double hours, AppointmentStatus status = AppointmentStatus.Completed, float mileage = 0, RecurrenceType recurrence = RecurrenceType.None, int? clientId = null, int? lineId = null)
        {
            using (var db = DbContextFactory.Create())
            {
                var appointment = new AppointmentEntity { StaffId = staffId, ClientId = clientId, ServiceLineId = lineId, AppointmentTypeId = typeId, Start = start, End = start.AddHours(hours), Status = status, Mileage = mileage, RecurrenceType = recurrence, OriginalOccurenceStart = start, OriginalOccerenceEnd = start.AddHours(hours) };
                db.Appointments.Add(appointment);
                db.SaveChanges();
                return appointment.Id;
            }
        }

        public static T Read<T>(Func<RaldalioDevDB, T> read)
        {
            using (var db = DbContextFactory.Create())
                return read(db);
        }
    }

    public class AsyncPayrollServiceTests
    {
        private readonly AsyncPayrollService _service = Pay.Service;
        private static readonly DateTime March = new DateTime(2088, 3, 1); // a Monday

        public AsyncPayrollServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public void BalancesAndLeaveInformation()
        {
            var start = DateTime.Today.AddYears(-3).AddDays(100);
            var staff = Pay.User(RoleType.Staff, start);
            var terminated = Pay.User(RoleType.Staff, start, terminated: DateTime.Today.AddDays(-1));
            var client = Pay.User(RoleType.Client, start);
            var balance = Pay.Balance(staff, LeaveBalanceType.Annual, 0.5, 3.25, Pay.Monday.AddDays(-7));
            Pay.Balance(client, LeaveBalanceType.Annual, 1, 1, Pay.Monday);
            var work = Pay.Type(S.Work | S.WorkingHours);
            var annual = Pay.Type(S.Leave | S.AnnualLeave);
            foreach (var day in new[] { -6, -4 })
                Pay.Appointment(staff, work, Pay.Monday.AddDays(day).AddHours(9), 8);
            Pay.Appointment(staff, annual, Pay.Monday.AddDays(-5).AddHours(9), 8);
            foreach (var day in new[] { 2, 4 })
                Pay.Appointment(staff, work, DateTime.Today.AddDays(day).AddHours(9), 8, AppointmentStatus.Scheduled);
            Pay.Appointment(staff, annual, DateTime.Today.AddDays(3).AddHours(9), 4, AppointmentStatus.Scheduled);

            var employed = _service.GetUsersWithLeaveBalancesAsync(false).Result;
            Assert.Equal(new[] { balance }, employed.Single(u => u.Id == staff).LeaveBalances.Select(b => b.Id));
            Assert.DoesNotContain(employed, u => u.Id == terminated || u.Id == client);
            Assert.Contains(_service.GetUsersWithLeaveBalancesAsync(true).Result, u => u.Id == terminated);
            Assert.Equal(3.25, _service.GetLeaveBalancesAsync().Result.Single(b => b.Id == balance).Accrual);

            // Taken: 8 of last week's 16 working hours; booked: 4 of 16; 16 working hours over 4 weeks.
            var information = _service.GetLeaveInformationAsync(staff, LeaveBalanceType.Annual).Result;
            Assert.Equal(new object[] { 1.75, 3.75, 0.5, 0.25, 4.0 },
                new object[] { information.LeaveAvailable, information.OpeningBalance, information.LeaveTaken, information.FutureLeave, information.AverageHours });
            Assert.Equal(new DateTime(DateTime.Today.Year + 1, start.Month, start.Day).AddYears(information.RolloverDate.Year - DateTime.Today.Year - 1), information.RolloverDate);
            Assert.IsType<InvalidOperationException>(Assert.Throws<AggregateException>(() => _service.GetLeaveInformationAsync(staff, LeaveBalanceType.Sick).Result).InnerException);
        }

        [Fact]
        public void SpentLeaveAndAverageHours()
        {
            var staff = Pay.User(RoleType.Staff, March.AddYears(-2));
            var work = Pay.Type(S.Work | S.WorkingHours);
            Pay.Appointment(staff, work, March.AddDays(1).AddHours(9), 8);
            Pay.Appointment(staff, work, March.AddDays(2).AddHours(9), 8);
            Pay.Appointment(staff, Pay.Type(S.Leave | S.Sick), March.AddDays(1).AddHours(13), 4);
            Pay.Appointment(staff, Pay.Type(S.Leave | S.AnnualLeave), March.AddDays(3).AddHours(9), 8);
            Pay.Appointment(staff, Pay.Type(S.Leave | S.AlternateLeave), March.AddDays(4).AddHours(9), 2);
            Pay.Appointment(staff, work, March.AddDays(4).AddHours(13), 2, AppointmentStatus.Cancelled);

            var appointments = _service.GetAppointmentsForLeaveAsync(new List<int> { staff }, March, March.AddDays(7)).Result;
            Assert.Equal(5, appointments.Count);
            double Spent(LeaveBalanceType type, bool salary) =>
                _service.CalculateSpentLeaveAsync(staff, type, March, March.AddDays(7), appointments, new HumanResources { IsSalary = salary, FourWeekAverage = 30 }).Result;
            // Sick: 4 of that day's 8 working hours (counted on that day only), or of 30 x 0.2 salaried;
            // annual: 8 of the week's 16 hours, or of 40 salaried; alternate: one day.
            Assert.Equal(new[] { 0.5, 0.67, 0.5, 0.2, 1, 0 },
                new[] { Spent(LeaveBalanceType.Sick, false), Spent(LeaveBalanceType.Sick, true), Spent(LeaveBalanceType.Annual, false), Spent(LeaveBalanceType.Annual, true), Spent(LeaveBalanceType.Alternate, false), Spent(LeaveBalanceType.FourWeek, false) });

            Assert.Equal(37.5, _service.GetAverageHoursAsync(Pay.User(RoleType.Staff, salary: true, available: 37.5), 4).Result);
            Assert.Equal(40, _service.GetAverageHoursAsync(Pay.User(RoleType.Staff, salary: true), 4).Result);
            Assert.Throws<AggregateException>(() => _service.GetAverageHoursAsync(-1, 4).Result);
        }

        [Fact]
        public void LeaveAdjustmentRun()
        {
            var end = March.AddDays(14);
            var salaried = Pay.User(RoleType.Staff, new DateTime(2087, 6, 1), salary: true, available: 40);
            var hourly = Pay.User(RoleType.Staff, new DateTime(2087, 1, 20));
            var annualBalance = Pay.Balance(salaried, LeaveBalanceType.Annual, 0.5, 2.25, March);
            var sickBalance = Pay.Balance(hourly, LeaveBalanceType.Sick, 0.5, 0, March);
            var alternateBalance = Pay.Balance(hourly, LeaveBalanceType.Alternate, 0, 0, March);
            var annual = Pay.Type(S.Leave | S.AnnualLeave | S.Scheduled);
            var work = Pay.Type(S.Work | S.WorkingHours);
            var sick = Pay.Type(S.Leave | S.Sick);
            var leave = new[] { 1, 2, 3, 8, 9 }.Select(day => Pay.Appointment(salaried, annual, March.AddDays(day).AddHours(9), 8)).ToList();
            Pay.Appointment(hourly, work, March.AddDays(1).AddHours(9), 8);
            Pay.Appointment(hourly, work, March.AddDays(2).AddHours(9), 8);
            var sickAppointments = new[] { Pay.Appointment(hourly, sick, March.AddDays(1).AddHours(9), 4), Pay.Appointment(hourly, sick, March.AddDays(2).AddHours(9), 8) };
            Pay.Appointment(hourly, Pay.Type(S.WorkedPublicHoliday), March.AddDays(4).AddHours(9), 3);
            using (var db = DbContextFactory.Create())
            {
                db.PublicHolidays.Add(new PublicHolidayEntity { Name = "Pay day", Date = March.AddDays(4), Type = PublicHolidayType.Anniversary });
                db.SaveChanges();
            }

            // A balance already brought up to mid-run accrues from there on.
            var rerun = Pay.User(RoleType.Staff, new DateTime(2087, 6, 1), salary: true, available: 40);
            var rerunBalance = Pay.Balance(rerun, LeaveBalanceType.Annual, 0, 0, March.AddDays(7));

            var ids = new List<int> { salaried, hourly, rerun };
            var users = _service.GetUsersWithLeaveBalancesAsync(false).Result.Where(u => ids.Contains(u.Id)).ToList();
            var adjustments = _service.CalculateLeaveAdjustmentsAsync(users, _service.GetAppointmentsForLeaveAsync(ids, March, end).Result, March, end).Result;
            // Annual: 2 weeks accrue 0.154; 24/40 + 16/40 spent takes all 0.5 earned and the 0.404 of accrual
            // above 2, leaving 0.096 uncovered. Sick: 4/8 + 8/8 against 0.5. Alternate: +1 for the worked holiday.
            var spentAnnual = adjustments.Single(a => a.LeaveBalanceId == annualBalance && !a.Entitlement);
            Assert.Equal(new object[] { 0.154, -0.596, -0.404, true }, new object[] { adjustments.Single(a => a.LeaveBalanceId == annualBalance && a.Entitlement).AccruedAdjustment,
                Math.Round(spentAnnual.EarnedAdjustment, 3), Math.Round(spentAnnual.AccruedAdjustment, 3), spentAnnual.NotEnoughLeave });
            var spentSick = adjustments.Single(a => a.LeaveBalanceId == sickBalance);
            Assert.Equal(new object[] { -1.5, true }, new object[] { spentSick.EarnedAdjustment, spentSick.NotEnoughLeave });
            Assert.Equal(1, adjustments.Single(a => a.LeaveBalanceId == alternateBalance).EarnedAdjustment);
            Assert.Equal(0.077, adjustments.Single(a => a.LeaveBalanceId == rerunBalance).AccruedAdjustment);

            // Fix: the salaried 0.75 weeks x 40 = 30 hours cover three days and 6 hours of the fourth, the
            // rest becomes type 6; the 0.5 sick day keeps 2 of the first 4 hours, the rest becomes type 42.
            var fixedIds = _service.FixLeaveAdjustmentsAsync(adjustments, 1).Result;
            Assert.Equal(new[] { 0, leave[4], 0, sickAppointments[1] }, fixedIds);
            var converted = Pay.Read(db => db.Appointments.Where(a => a.StaffId == salaried || a.StaffId == hourly).ToList());
            Assert.Equal(March.AddDays(8).AddHours(15), converted.Single(a => a.Id == leave[3]).End);
            Assert.Equal(new[] { 6, 6 }, converted.Where(a => a.Start >= March.AddDays(8).AddHours(15)).Select(a => a.AppointmentTypeId));
            Assert.Equal(March.AddDays(1).AddHours(11), converted.Single(a => a.Id == sickAppointments[0]).End);
            Assert.Equal(2, converted.Count(a => a.AppointmentTypeId == 42));

            Assert.Equal(adjustments.Count, _service.UpdateLeaveAdjustmentsAsync(adjustments, 1).Result.Count);
            var balances = Pay.Read(db => db.LeaveBalances.Where(b => b.UserId == salaried || b.UserId == hourly).ToDictionary(b => b.Id));
            Assert.Equal(new[] { -0.096, 2.0, 1.904 }, new[] { balances[annualBalance].Earned, balances[annualBalance].Accrual, balances[annualBalance].ClosingBalance }.Select(v => Math.Round(v, 3)));
            Assert.Equal(new object[] { -1.0, end, 1.0 }, new object[] { balances[sickBalance].Earned, balances[sickBalance].LastUpdated, balances[alternateBalance].Earned });
        }

        [Fact]
        public void PayrollExport()
        {
            var min = new DateTime(2088, 5, 1);
            var carer = Pay.User(RoleType.Carer, phone: true);
            var salaried = Pay.User(RoleType.Carer, salary: true);
            var test = Pay.User(RoleType.Carer, test: true);
            var tag = Pay.Tag();
            var rostered = Pay.Type(S.Payroll | S.RosteredWork | S.BillableTime, "ORD" + tag, PayrollCodeType.TravelCosts);
            var holidayWorked = Pay.Type(S.Payroll | S.RosteredWork | S.PublicHoliday2 | S.BillableTime, "ORD" + tag, PayrollCodeType.TravelCosts);
            var visit = Pay.Type(S.Payroll | S.BillableTime | S.Mileage);
            var zero = Pay.Type(S.Payroll, "ZERO" + tag, PayrollCodeType.ZeroPayAllowance);
            int line;
            using (var db = DbContextFactory.Create())
            {
                db.PublicHolidays.Add(new PublicHolidayEntity { Name = "Pay holiday", Date = min.AddDays(2), Type = PublicHolidayType.Anniversary });
                db.PayrollCodes.Add(new PayrollCodeEntity { Name = "CELL", CellPhoneAllowance = true });
                db.PayrollCodes.Add(new PayrollCodeEntity { Name = "MILE", Mileage = true });
                var entity = new ServiceLineEntity { UserId = carer, ServiceType = new ServiceTypeEntity { Name = tag, PayrollCode = new PayrollCodeEntity { Name = "SVC" + tag, Type = PayrollCodeType.TravelCosts } },
                    NASC = new NASCEntity { Name = tag, Funder = new FunderEntity { Name = tag } } };
                db.ServiceLines.Add(entity);
                db.Expenses.Add(new ExpenseEntity { UserId = carer, Date = min.AddDays(3), DateCreated = min.AddDays(3), ApprovedAmount = 45.5f, Status = ExpenseStatus.Approved });
                db.Expenses.Add(new ExpenseEntity { UserId = carer, Date = min.AddDays(3), DateCreated = min.AddDays(3), ApprovedAmount = 10, Status = ExpenseStatus.Pending });
                db.SaveChanges();
                line = entity.Id;
            }
            Pay.Appointment(carer, visit, min.AddDays(1).AddHours(9), 2, AppointmentStatus.Approved, 12.5f, lineId: line);
            Pay.Appointment(carer, rostered, min.AddDays(2).AddHours(8), 6, AppointmentStatus.Approved);
            Pay.Appointment(carer, rostered, min.AddDays(2).AddHours(15), 4, AppointmentStatus.Approved);
            Pay.Appointment(carer, holidayWorked, min.AddDays(2).AddHours(19), 1, AppointmentStatus.Approved);
            Pay.Appointment(carer, rostered, min.AddDays(3).AddHours(8), 3, AppointmentStatus.Attended);
            Pay.Appointment(salaried, rostered, min.AddDays(1).AddHours(8), 8, AppointmentStatus.Approved);
            Pay.Appointment(salaried, zero, min.AddDays(1).AddHours(22), 1.5, AppointmentStatus.Approved);
            Pay.Appointment(test, rostered, min.AddDays(1).AddHours(8), 8, AppointmentStatus.Approved);

            var ids = new List<int> { carer, salaried, test };
            Assert.Equal(7, _service.GetPayrollAppointmentsAsync(ids, min, min.AddDays(7)).Result.Count);
            var names = Pay.Read(db => db.Users.Where(u => ids.Contains(u.Id)).ToDictionary(u => u.Id, u => u.FirstName + " " + u.LastName));
            var rows = _service.GetPaysaucePayrollReportAsync(min, min.AddDays(7)).Result.Where(r => names.ContainsValue(r.Name)).ToList();
            // Holiday bank hours stop at 8 a day; the PH2 hour adds 23.50 to the rate; 13 travel hours give one
            // phone unit; the salaried carer has only the zero-rated row under the salary name.
            Assert.Equal(new[] { "SVC" + tag + " 2 0 0", "ORD" + tag + " 6 6 0", "ORD" + tag + " 4 2 0", "ORD" + tag + " 1 0 23.5", " 1 0 0 CELL", " 12.5 0 0 Mileage", "Reimbursement 45.5 0 0" },
                rows.Where(r => r.Name == names[carer]).Select(r => $"{r.Factor} {r.Total} {r.BankHours} {r.RatePHW}" + (r.Allowance == null || r.Factor != "" ? "" : " " + r.Allowance)));
            Assert.Equal("SZERO" + tag + " 1.5 Zero-rated timesheet", rows.Where(r => r.Name == names[salaried]).Select(r => $"{r.Factor} {r.Total} {r.Allowance}").Single());
            Assert.DoesNotContain(rows, r => r.Name == names[test]);
        }

        [Fact]
        public void ExpensesLockingAndHolidays()
        {
            var staff = Pay.User(RoleType.Staff);
            var test = Pay.User(RoleType.Staff, test: true);
            int approved, pending;
            using (var db = DbContextFactory.Create())
            {
                var expenses = new[] { ExpenseStatus.Approved, ExpenseStatus.Pending }.Select(s => db.Expenses.Add(new ExpenseEntity { UserId = staff, Date = March, DateCreated = March, ApprovedAmount = 5, Status = s })).ToList();
                var monthAgo = DateTime.Now.AddMonths(-1);
                if (!db.TimePeriods.Any(p => monthAgo >= p.Start && monthAgo <= p.End))
                    db.TimePeriods.Add(new TimePeriodEntity { Start = monthAgo.Date.AddDays(-3), End = monthAgo.Date.AddDays(25) });
                db.SaveChanges();
                approved = expenses[0].Id;
                pending = expenses[1].Id;
            }
            _service.PayExpensesAsync(new List<int> { approved, pending }).Wait();
            var paid = Pay.Read(db => db.Expenses.Where(e => e.Id == approved || e.Id == pending).OrderBy(e => e.Id).ToList());
            Assert.Equal("Paid Pending", string.Join(" ", paid.Select(e => e.Status)));
            Assert.Equal(DateTime.Today, paid[0].DatePaid.Date);

            var work = Pay.Type(S.Work);
            var lastMonth = DateTime.Today.AddMonths(-1).AddHours(9);
            var open = Pay.Appointment(staff, work, lastMonth, 2, AppointmentStatus.Attended);
            var completed = Pay.Appointment(staff, work, lastMonth, 2);
            var testUsers = Pay.Appointment(test, work, lastMonth, 2, AppointmentStatus.Attended);
            var lockable = _service.GetAppointmentsForLockingAsync().Result.Select(a => a.Id).ToList();
            Assert.Contains(open, lockable);
            Assert.DoesNotContain(completed, lockable);
            Assert.DoesNotContain(testUsers, lockable);
            _service.BulkLockAppointmentsByIdAsync(new List<int> { open }, staff).Wait();
            Assert.Equal(AppointmentStatus.Locked, Pay.Read(db => db.Appointments.Single(a => a.Id == open).Status));
            // The lock is audited under the given user with the status it replaced.
            Assert.Equal("Status Attended Locked", Pay.Read(db => db.Audits.Where(a => a.UserId == staff && a.ObjectId == open).SelectMany(a => a.AuditEdits).Select(e => e.PropertyName + " " + e.OldValue + " " + e.NewValue).Single()));

            // Appointments with no client are kept; only test users' are dropped.
            var holiday = new DateTime(2088, 7, 1);
            var kept = Pay.Appointment(staff, work, holiday.AddHours(9), 4);
            Pay.Appointment(test, work, holiday.AddHours(9), 4);
            var onHoliday = _service.GetPublicHolidayAppointmentsAsync(holiday, holiday.AddDays(1)).Result.Where(a => a.RecurrenceType != RecurrenceType.Pattern).ToList();
            Assert.Equal(kept, onHoliday.Single().Id);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Leave;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>
    /// People, a service line and appointment types of their own for each test (names carry a unique tag),
    /// and bookings made through AppointmentService as the program makes them.
    /// </summary>
    internal sealed class Roster
    {
        private static readonly object Gate = new object();
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        public int Coordinator, Staff, Client, Line, Payroll, Colour;
        private readonly Dictionary<string, AppointmentType> _types = new Dictionary<string, AppointmentType>();

        public Roster()
        {
            using (var db = DbContextFactory.Create())
            {
                var roles = new[] { RoleType.Coordinator | RoleType.ServiceLineCoordinator, RoleType.Staff, RoleType.Client }
                    .Select(r => new RoleEntity { Value = Tag + r, RoleType = r, Rank = 1 }).ToArray();
                var coordinator = new UserEntity { UserId = Tag, FirstName = "Coord" + Tag, Role = roles[0] };
                var staff = new UserEntity { UserId = Tag, FirstName = "Staff" + Tag, Role = roles[1], Parent = coordinator, HumanResources = new HumanResourceEntity() };
                var client = new UserEntity { UserId = Tag, FirstName = "Client" + Tag, Role = roles[2], Parent = coordinator };
                var payroll = new PayrollCodeEntity { Name = Tag };
                var line = new ServiceLineEntity
                {
                    User = client, ServiceType = new ServiceTypeEntity { Name = "Service " + Tag, PayrollCode = payroll },
                    NASC = new NASCEntity { Name = Tag, Funder = new FunderEntity { Name = Tag } }, CurrentHours = 10, CurrentCoordinationHours = 2,
                    Start = new DateTime(2020, 1, 1), End = new DateTime(2040, 1, 1), ReferralDate = new DateTime(2020, 1, 1), LastPlanSubmitted = new DateTime(2020, 1, 1), ExitProcessedDate = new DateTime(2020, 1, 1)
                };
                db.ServiceLines.Add(line);
                db.Users.Add(staff);
                db.SaveChanges();
                Coordinator = coordinator.Id; Staff = staff.Id; Client = client.Id; Line = line.Id; Payroll = payroll.Id;
            }
            lock (Gate)
            {
                // 28-day periods from 2029-12-31 (a Monday) and around today, when none holds those dates.
                using (var db = DbContextFactory.Create())
                {
                    foreach (var start in new[] { new DateTime(2029, 12, 31), DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 336) })
                        if (!db.TimePeriods.Any(p => p.Start <= start && p.End >= start))
                            for (var i = 0; i < 16; i++)
                                db.TimePeriods.Add(new TimePeriodEntity { Start = start.AddDays(28 * i), End = start.AddDays(28 * i + 28).AddSeconds(-1) });
                    db.SaveChanges();
                }
            }
            Colour = new AppointmentService().UpdateAppointmentColor(new AppointmentColor { Name = Tag }, Coordinator);
        }

        /// <summary>A type of this roster named Tag + name; the outcome and leave names the service looks up stay plain.</summary>
        public AppointmentType Type(string name, SubAppointmentType flags, bool plainName = false)
        {
            var key = plainName ? name : Tag + name;
            if (!_types.TryGetValue(key, out var type))
            {
                type = new AppointmentType { Value = key, Type = flags, AppointmentColor = new AppointmentColor { Id = Colour }, PayrollCode = new PayrollCode { Id = Payroll } };
                type.Id = new AppointmentService().UpdateAppointmentType(type, Coordinator);
                _types[key] = type;
            }
            return type;
        }

        public Appointment New(AppointmentType type, DateTime start, double hours, int? staff, int? client, bool line = true,
            AppointmentStatus status = AppointmentStatus.Completed, RecurrenceType recurrence = RecurrenceType.None)
        {
            return new Appointment
            {
                AppointmentType = type, AppointmentTypeId = type.Id, Start = start, End = start.AddHours(hours), StaffId = staff, ClientId = client,
                ServiceLineId = line ? Line : (int?)null, Status = status, RecurrenceType = recurrence,
                RecurrenceInfo = recurrence == RecurrenceType.None ? "" : Guid.NewGuid().ToString(), OriginalOccurenceEnd = new DateTime(9000, 1, 1)
            };
        }

        public int Add(Appointment appointment) => new AppointmentService().AddAppointment(appointment, Coordinator);
    }

    public class AppointmentServiceTests
    {
        private static readonly DateTime Monday = new DateTime(2030, 1, 7);
        private readonly AppointmentService _service = new AppointmentService();
        private readonly Roster _r;

        public AppointmentServiceTests()
        {
            TestDatabase.Create().Dispose();
            _r = new Roster();
        }

        private static List<int> Ids(IEnumerable<Appointment> appointments) => appointments.Select(p => p.Id).OrderBy(p => p).ToList();

        [Fact]
        public void CalendarReadsGiveTheRangeAndPatternsWithoutCancelledOneOffs()
        {
            var support = _r.Type("Support", SubAppointmentType.Client | SubAppointmentType.Support);
            var inRange = _r.Add(_r.New(support, Monday.AddHours(9), 2, _r.Staff, _r.Client));
            var cancelled = _r.Add(_r.New(support, Monday.AddHours(13), 1, _r.Staff, _r.Client, status: AppointmentStatus.Cancelled));
            var later = _r.Add(_r.New(support, Monday.AddDays(30), 1, _r.Staff, _r.Client));
            var pattern = _r.Add(_r.New(support, Monday.AddDays(60), 1, _r.Staff, _r.Client, recurrence: RecurrenceType.Pattern));

            Assert.Equal(new[] { inRange, pattern }, Ids(_service.GetAppointmentsByRange(_r.Client, Monday, Monday.AddDays(6))));
            // The roster read maps each row while the rows are still being read (lazy loads on one connection).
            Assert.Equal(new[] { inRange, later, pattern }, Ids(_service.GetRosterAppointments(_r.Client, Monday)));
            Assert.Equal(new[] { inRange, cancelled }, Ids(_service.GetAppointmentsByRange2(_r.Staff, Monday, Monday.AddDays(6))));
            Assert.Equal(new[] { inRange, cancelled, later, pattern }, Ids(_service.GetAppointmentsByType(_r.Staff, SubAppointmentType.Support)));
            Assert.Empty(_service.GetAppointmentsByType(_r.Staff, SubAppointmentType.Sleepover));
            Assert.Equal("Service " + _r.Tag, _service.GetServiceTypesByAppointments(_r.Staff).Single().Name);
        }

        [Fact]
        public void ConflictChecksFindOverlappingBookingsOfStaffAndClient()
        {
            var support = _r.Type("Support", SubAppointmentType.Client);
            var booked = _r.Add(_r.New(support, Monday.AddDays(1).AddHours(9), 2, _r.Staff, _r.Client));
            var unavailable = _r.Add(_r.New(_r.Type("Away", SubAppointmentType.NoStaffAppointments), new DateTime(2040, 1, 1), 1, null, _r.Client, recurrence: RecurrenceType.Pattern));

            Assert.Equal(new[] { booked }, Ids(_service.GetAppointmentsForConflicts(_r.Staff, null, Monday.AddDays(1).AddHours(10), Monday.AddDays(1).AddHours(12))));
            Assert.Equal(new[] { booked }, Ids(_service.GetAppointmentsForConflicts(null, _r.Client, Monday.AddDays(1).AddHours(10), Monday.AddDays(1).AddHours(12))));
            // Without a lock date the lock date is now, not a fault.
            Assert.Equal(new[] { unavailable }, Ids(_service.GetConflictingAppointments(_r.Client, false)));
            // A lock date that no stored period holds: the periods holding now are moved away for the call.
            using (var db = DbContextFactory.Create())
            {
                var now = DateTime.Now;
                var holding = db.TimePeriods.Where(p => p.Start <= now && p.End >= now).ToList();
                holding.ForEach(p => { p.Start = p.Start.AddDays(-36500); p.End = p.End.AddDays(-36500); });
                db.SaveChanges();
                try { Assert.Equal(new[] { unavailable }, Ids(_service.GetConflictingAppointments(_r.Client, false))); }
                finally { holding.ForEach(p => { p.Start = p.Start.AddDays(36500); p.End = p.End.AddDays(36500); }); db.SaveChanges(); }
            }
        }

        [Fact]
        public void BookingsAreAddedEditedAsOneAndAsSeriesAndDeleted()
        {
            var support = _r.Type("Support", SubAppointmentType.Client);
            var id = _service.UpdateAppointment(_r.New(support, Monday.AddHours(9), 2, _r.Staff, _r.Client, status: AppointmentStatus.New), _r.Coordinator);
            Assert.Equal(AppointmentStatus.Pending, _service.GetAppointment(id).Status);

            var edit = _service.GetAppointment(id);
            edit.Start = edit.Start.AddHours(1);
            Assert.True(_service.EditAppointment(edit, AppointmentEditType.None, _r.Coordinator));
            Assert.Equal(Monday.AddHours(10), _service.GetAppointment(id).Start);

            var series = _r.New(support, Monday.AddHours(14), 1, _r.Staff, _r.Client, recurrence: RecurrenceType.Pattern);
            series.Id = _service.UpdateAppointment(series, _r.Coordinator);
            Assert.Equal(0, _service.UpdateAppointment(_r.New(support, Monday.AddHours(16), 1, _r.Staff, _r.Client, recurrence: RecurrenceType.Pattern).WithInfo(series.RecurrenceInfo), _r.Coordinator));
            series.End = series.End.AddHours(1);
            Assert.True(_service.EditSeriesAppointment(series, _r.Coordinator));
            Assert.Equal(Monday.AddHours(16), _service.GetAppointment(series.Id).End);

            Assert.True(_service.DeleteAppointment(id, _r.Coordinator));
            Assert.Null(_service.GetAppointment(id));
        }

        [Fact]
        public void ChangingAGeneratingPatternsOccurrenceLeavesAnUnclaimedShift()
        {
            var pattern = _r.Add(_r.New(_r.Type("Roster", SubAppointmentType.Client | SubAppointmentType.AllowAppointmentGeneration), Monday.AddHours(9), 8, _r.Staff, _r.Client, recurrence: RecurrenceType.Pattern));
            var occurrence = _r.New(_r.Type("Shift", SubAppointmentType.Client | SubAppointmentType.GenerateValidateClaim | SubAppointmentType.IsShift), new DateTime(2040, 1, 2, 9, 0, 0), 8, _r.Staff, _r.Client, recurrence: RecurrenceType.ChangedOccurrence);
            occurrence.PatternId = pattern;
            _service.UpdateAppointment(occurrence, _r.Coordinator);

            var unclaimed = _service.GetUnclaimedAppointmentsByUser(_r.Client).Single();
            Assert.Equal(UnclaimedType.Shift, unclaimed.Type);
            Assert.Equal(_r.Tag + "Shift", unclaimed.Note);

            unclaimed.Note = "covered";
            _service.UpdateUnclaimedAppointment(unclaimed, _r.Coordinator);
            Assert.Equal("covered", _service.GetUnclaimedAppointments().Single(p => p.Id == unclaimed.Id).Note);
            Assert.True(_service.DeleteUnclaimedAppointment(unclaimed.Id));
            Assert.Empty(_service.GetUnclaimedAppointmentsByUser(_r.Staff));
        }

        [Fact]
        public void AcceptingAVisitSetsItsOutcome()
        {
            var visit = _r.Type("Visit", SubAppointmentType.Client | SubAppointmentType.ActualAppointment);
            _r.Type("Staff Did Not Attend", SubAppointmentType.Client | SubAppointmentType.StaffDidNotAttend, plainName: _service.GetAppointmentTypes(SubAppointmentType.StaffDidNotAttend).All(t => t.Value != "Staff Did Not Attend"));
            var missed = _r.Add(_r.New(visit, Monday.AddHours(9), 1, _r.Staff, _r.Client, status: AppointmentStatus.Scheduled));
            var office = _r.Add(_r.New(_r.Type("Office", SubAppointmentType.NonClient), Monday.AddHours(11), 1, _r.Staff, null, status: AppointmentStatus.Scheduled));
            var past = _r.Add(_r.New(visit, new DateTime(2021, 3, 2, 9, 0, 0), 1, _r.Staff, _r.Client, status: AppointmentStatus.Scheduled));

            _service.AcceptAppointment(new Appointment { Id = missed, Mileage = 12, MileageNotes = "drove", UsedHopCard = true }, ClientAvailability.StaffDidNotAttend, _r.Coordinator);
            _service.AcceptAppointment(new Appointment { Id = office, Mileage = 12 }, ClientAvailability.BothAttended, _r.Coordinator);
            _service.AcceptWeekAppointments(_r.Staff, new DateTime(2021, 3, 1), new DateTime(2021, 3, 7));

            var accepted = _service.GetAppointment(missed);
            Assert.Equal(("Staff Did Not Attend", AppointmentStatus.Happened, 0f, ""), (accepted.AppointmentType.Value, accepted.Status, accepted.Mileage, accepted.MileageNotes));
            Assert.Equal((AppointmentStatus.Scheduled, 0f), (_service.GetAppointment(office).Status, _service.GetAppointment(office).Mileage));
            Assert.Equal(AppointmentStatus.Happened, _service.GetAppointment(past).Status);
        }

        [Fact]
        public void LeaveIsSetAndCountedAndHolidayBookingsWithoutAClientAreKept()
        {
            var support = _r.Type("Support", SubAppointmentType.Client);
            _r.Type("Sick Leave", SubAppointmentType.NonClient | SubAppointmentType.Leave | SubAppointmentType.Sick | SubAppointmentType.SalaryMovement, plainName: _service.GetAppointmentTypes(SubAppointmentType.Sick).All(t => t.Value != "Sick Leave"));
            var day1 = _r.Add(_r.New(support, Monday.AddHours(9), 8, _r.Staff, _r.Client, status: AppointmentStatus.Scheduled));
            var day2 = _r.Add(_r.New(support, Monday.AddDays(1).AddHours(9), 4, _r.Staff, _r.Client, status: AppointmentStatus.Scheduled));

            _service.SetLeave(new List<int> { day1, day2 }, SetLeaveTypes.SickLeave, "coordinator");
            var leave = _service.GetAppointment(day1);
            Assert.Equal(("Sick Leave", AppointmentStatus.Happened, (int?)null), (leave.AppointmentType.Value, leave.Status, leave.ServiceLineId));
            // One day's sick hours over that day's sick hours, for each of the two days.
            Assert.Equal(2, _service.CalculateSpentLeave(_r.Staff, LeaveBalanceType.Sick, Monday, Monday.AddDays(1)));
            Assert.Equal(new[] { day1, day2 }, Ids(_service.GetLeaveAppointmentsOfCoordinatorsStaff(_r.Coordinator, Monday, Monday.AddDays(6))));

            var holiday = _r.Add(_r.New(_r.Type("Holiday", SubAppointmentType.Work | SubAppointmentType.PublicHoliday), Monday.AddDays(3).AddHours(8), 8, _r.Staff, null, false));
            Assert.Contains(holiday, Ids(_service.GetPublicHolidayAppointments(Monday.AddDays(3), Monday.AddDays(3).AddHours(23))));
            Assert.True(_service.WorkedOnPublicHoliday(_r.Staff, Monday.AddDays(3)));
        }

        [Fact]
        public void RosterHoursSumPlannedAndActualHoursPerPeriod()
        {
            var support = _r.Type("Support", SubAppointmentType.Client | SubAppointmentType.ClientAccepted);
            var review = _r.Type("Review", SubAppointmentType.Client | SubAppointmentType.ClientAccepted | SubAppointmentType.CoordinationClientReport);
            var visit = _r.New(support, Monday.AddHours(9), 2, _r.Staff, _r.Client);
            _r.Add(visit);
            _r.Add(_r.New(support, Monday.AddDays(8).AddHours(9), 3, _r.Staff, _r.Client, status: AppointmentStatus.Unknown));
            _r.Add(_r.New(review, Monday.AddDays(9).AddHours(9), 1, _r.Coordinator, _r.Client));

            var period = _service.CheckRosteredHours(visit);
            Assert.Equal(("Service " + _r.Tag, 40f, 8f, 32f), (period.ServiceType, period.PlannedHours, period.PlannedCoordinationHours, period.PlannedSLFHours));
            Assert.Equal((6f, 3f, 1f, 1f, 1f), (period.ClientHours, period.AcceptedClientHours, period.CoordinationHours, period.CoordinatorReviewHours, period.SLFReviewHours));

            visit.ServiceLine = new ServiceLine { Id = _r.Line, ServiceType = new ServiceType { Name = "Weekly" }, CurrentHours = 10 };
            var office = _r.New(_r.Type("Office", SubAppointmentType.NonClient | SubAppointmentType.ClientProposed), Monday.AddHours(13), 1, _r.Staff, null, false);
            var weeks = _service.CalculateRosterHours(_r.Staff, Monday.AddDays(2), new List<Appointment> { visit, office });
            Assert.Equal(("Weekly", 10f, 2f), (weeks[0].ServiceType, weeks[0].PlannedHours, weeks[0].ClientHours));
            Assert.Equal(("No Service", true, 1f), (weeks[1].ServiceType, weeks[1].ServiceEndsMidPeriod, weeks[1].NonClientHours));

            // A date that no stored period holds.
            var before = _r.New(support, new DateTime(1901, 1, 7, 9, 0, 0), 2, _r.Staff, _r.Client);
            Assert.Equal(0f, _service.CalculateRosterHours(_r.Staff, before.Start, new List<Appointment> { before }, false).Single().TotalHours);
            Assert.Equal(0f, _service.CheckRosteredHours(before).TotalHours);

            // A night from the first week's Sunday into the second week's Monday counts once.
            var night = _r.New(_r.Type("Night", SubAppointmentType.Client | SubAppointmentType.AwakeShift), Monday.AddDays(6).AddHours(22), 8, _r.Staff, _r.Client);
            var twoWeeks = _service.CalculateRosterHoursByAppointment(false, null, new List<Appointment> { night }, Monday, Monday.AddDays(14));
            Assert.Equal((8f, 8f, 1), (twoWeeks.TotalHours, twoWeeks.SleepoverHours, twoWeeks.SleepoverAppointmentCount));
        }

        [Fact]
        public void ClaimAndInvoicingFeedsReadTheLinesBookingsAndMarkThem()
        {
            var care = _r.Type("Care", SubAppointmentType.Client | SubAppointmentType.Careable);
            var active = _r.New(care, Monday.AddHours(9), 2, _r.Staff, _r.Client);
            active.ProcessingStatus = AppointmentProcessingStatus.Active;
            var id = _r.Add(active);
            var lodged = _r.New(care, Monday.AddHours(12), 1, _r.Staff, _r.Client);
            lodged.ProcessingStatus = AppointmentProcessingStatus.Lodged;
            _r.Add(lodged);

            Assert.Equal(new[] { id }, Ids(_service.GetSupportClaimAppointments(_r.Line, Monday, Monday.AddDays(6))));
            Assert.Equal(2f, _service.CalculateHoursByService(_r.Client, _r.Line, false, Monday, Monday.AddDays(6)));
            Assert.Equal(AppointmentProcessingStatus.ReadyToInvoice, _service.GetSILInvoicingAppointmentsInPeriod(_r.Line, Monday, Monday.AddDays(6)).Single(p => p.Id == id).ProcessingStatus);
            Assert.Contains(new DateTime(2029, 12, 31), _service.GetSILInvoicingPeriods(_r.Line, Monday.AddDays(6)).Select(p => p.Start));

            var lastWeek = _r.Add(_r.New(care, DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 3).AddHours(9), 1, _r.Staff, _r.Client, status: AppointmentStatus.Pending));
            Assert.Contains(lastWeek, Ids(_service.GetLockableAppointments()));
            Assert.Contains(lastWeek, Ids(_service.GetAppointmentsForLocking(_r.Staff)));
        }

        [Fact]
        public void TypeEditsAndManualEditsAreSaved()
        {
            var type = _r.Type("Note", SubAppointmentType.Note);
            type.Value = _r.Tag + "Case note";
            Assert.True(_service.EditAppointmentTypes(new List<AppointmentType> { type }));
            Assert.Contains(_service.GetAppointmentTypes(SubAppointmentType.Note), t => t.Id == type.Id && t.Value == _r.Tag + "Case note");

            var vacancy = _r.Add(_r.New(_r.Type("Vacancy", SubAppointmentType.Client | SubAppointmentType.NonClaimableRoster), Monday.AddHours(9), 1, _r.Staff, _r.Client));
            Assert.True(_service.ManualEdits() >= 1);
            Assert.Null(_service.GetAppointment(vacancy).ServiceLineId);
            Assert.Contains(vacancy, Ids(_service.GetAppointmentsWithMissingServiceLine()));
        }
    }

    internal static class AppointmentExtensions
    {
        public static Appointment WithInfo(this Appointment appointment, string recurrenceInfo)
        {
            appointment.RecurrenceInfo = recurrenceInfo;
            return appointment;
        }
    }
}

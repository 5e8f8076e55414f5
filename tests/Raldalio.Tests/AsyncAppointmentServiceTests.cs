using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class AsyncAppointmentServiceTests
    {
        private static readonly DateTime Monday = new DateTime(2030, 2, 4);
        private readonly AsyncAppointmentService _service = new AsyncAppointmentService();
        private readonly Roster _r;

        public AsyncAppointmentServiceTests()
        {
            TestDatabase.Create().Dispose();
            _r = new Roster();
        }

        private static List<int> Ids(IEnumerable<Appointment> appointments) => appointments.Select(p => p.Id).OrderBy(p => p).ToList();

        [Fact]
        public async Task ReadsGiveTheFullBookingAndTheTimesheet()
        {
            var support = _r.Type("Support", SubAppointmentType.Client);
            var done = _r.Add(_r.New(support, Monday.AddHours(9), 2, _r.Staff, _r.Client));
            var open = _r.Add(_r.New(support, Monday.AddHours(13), 1, _r.Staff, _r.Client, status: AppointmentStatus.Open));

            var read = await _service.GetAppointmentByIdAsync(done);
            Assert.Equal(("Client" + _r.Tag, "Coord" + _r.Tag, "Coord" + _r.Tag, "Service " + _r.Tag), (read.Client.FirstName, read.Client.Coordinator.FirstName, read.Staff.Coordinator.FirstName, read.ServiceLine.ServiceType.Name));
            Assert.Null(await _service.GetAppointmentByIdAsync(-1));
            Assert.Equal(new[] { done }, Ids(await _service.GetTimesheetAppointmentsAsync(_r.Staff, Monday, Monday.AddDays(7))));
            Assert.Equal(new[] { done, open }, Ids(await _service.GetBasicAppointmentsByRangeAsync(_r.Client, Monday, Monday.AddDays(7))));
            Assert.Equal(new[] { open }, Ids(_service.GetAppointmentsForConflictsWithinRange(_r.Staff, Monday.AddHours(12), Monday.AddHours(14))));
            Assert.Equal(new[] { open }, Ids(_service.GetStaffAppointmentsForConflicts(_r.Staff, Monday.AddHours(12), Monday.AddHours(14))));
        }

        [Fact]
        public async Task BookingsAreClaimedPatchedAndDeleted()
        {
            var claimed = await _service.UpdateAppointmentAsync(_r.New(_r.Type("Support", SubAppointmentType.Client), Monday.AddHours(9), 1, _r.Staff, _r.Client, status: AppointmentStatus.Open), _r.Coordinator);
            var note = await _service.UpdateAppointmentAsync(_r.New(_r.Type("Note", SubAppointmentType.Note), Monday.AddHours(10), 1, _r.Staff, _r.Client, status: AppointmentStatus.Open), _r.Coordinator);
            Assert.Equal((AppointmentStatus.Claimed, AppointmentStatus.Open), ((await _service.GetAppointmentByIdAsync(claimed)).Status, (await _service.GetAppointmentByIdAsync(note)).Status));

            var pattern = await _service.UpdateAppointmentAsync(_r.New(_r.Type("Support", SubAppointmentType.Client), Monday.AddHours(8), 1, _r.Staff, _r.Client, recurrence: RecurrenceType.Periodicity), _r.Coordinator);
            Assert.True(await _service.UpdatePatternAppointmentAsync(pattern, "keys", 4.5f, null, null));
            Assert.False(await _service.UpdatePatternAppointmentAsync(claimed, "keys", null, null, null));
            var patched = await _service.GetAppointmentByIdAsync(pattern);
            Assert.Equal(("keys", 4.5f, (string)null), (patched.Note, patched.Mileage, patched.Location));

            Assert.True(await _service.DeleteAppointmentAsync(claimed, _r.Coordinator));
            Assert.False(await _service.DeleteAppointmentAsync(claimed, _r.Coordinator));
        }

        [Fact]
        public async Task UnclaimedRecordsAreMadeOnATypeChangeAndKeptUpToDate()
        {
            var direct = _r.New(_r.Type("Direct", SubAppointmentType.Client | SubAppointmentType.DirectService), new DateTime(2040, 2, 1, 9, 0, 0), 1, _r.Staff, _r.Client, status: AppointmentStatus.Pending);
            direct.Id = await _service.UpdateAppointmentAsync(direct, _r.Coordinator);
            direct.AppointmentType = _r.Type("Transport", SubAppointmentType.Client | SubAppointmentType.TransportationAssedTiming | SubAppointmentType.TimeWithMileage);
            direct.AppointmentTypeId = direct.AppointmentType.Id;
            await _service.UpdateAppointmentAsync(direct, _r.Coordinator);
            var made = (await _service.GetUnclaimedAppointmentsAsync()).Single(p => p.StaffId == _r.Staff);
            Assert.Equal((UnclaimedType.TimeWithMileage, _r.Tag + "Transport"), (made.Type, made.Note));

            made.Note = "covered";
            await _service.UpdateUnclaimedAppointmentAsync(made, _r.Coordinator);
            var read = await _service.GetUnclaimedAppointmentByIdAsync(made.Id);
            Assert.Equal(("covered", "Client" + _r.Tag, "Staff" + _r.Tag), (read.Note, read.Client.FirstName, read.Staff.FirstName));
            Assert.Null(await _service.GetUnclaimedAppointmentByIdAsync(-1));
            await Assert.ThrowsAsync<InvalidOperationException>(() => _service.UpdateUnclaimedAppointmentAsync(new UnclaimedAppointment { Id = -1 }, _r.Coordinator));
        }

        [Fact]
        public async Task LockingReadGivesTheCurrentPeriodWithItsLastChange()
        {
            var today = _r.Add(_r.New(_r.Type("Support", SubAppointmentType.Client), DateTime.Today.AddHours(9), 1, _r.Staff, _r.Client, status: AppointmentStatus.Pending));
            var locking = (await _service.GetAppointmentsForLockingAsync(_r.Staff)).Single(p => p.Id == today);
            // Minutes since 1970-01-01, as the database counts them for the row just written.
            Assert.InRange(locking.Updated, (int)(DateTime.Now.AddMinutes(-5) - new DateTime(1970, 1, 1)).TotalMinutes, (int)(DateTime.Now.AddMinutes(5) - new DateTime(1970, 1, 1)).TotalMinutes);
            Assert.Equal((_r.Coordinator, _r.Coordinator), (locking.Staff.SupervisingCoordinatorId, locking.Client.SupervisingCoordinatorId));
            Assert.Contains(today, Ids(await _service.GetClientHoursAppointmentsAsync(DateTime.Today, new List<int> { _r.Coordinator })));
            Assert.Contains(today, Ids(await _service.GetCoordinatorsReportAppointmentsAsync(DateTime.Today, new List<int> { _r.Coordinator })));
            Assert.DoesNotContain(today, Ids(await _service.GetClientHoursAppointmentsAsync(DateTime.Today, new List<int> { _r.Staff })));
        }

        [Fact]
        public async Task TypesAreReadByAnyOfTheirFlags()
        {
            var sleep = _r.Type("Sleep", SubAppointmentType.Client | SubAppointmentType.SleepOver);
            var awake = _r.Type("Awake", SubAppointmentType.Client | SubAppointmentType.AwakeShift);
            var found = (await _service.GetAppointmentTypesAsync(SubAppointmentType.SleepOver | SubAppointmentType.AwakeShift)).Select(t => t.Id).ToList();
            Assert.Contains(sleep.Id, found);
            Assert.Contains(awake.Id, found);
            Assert.DoesNotContain(found, id => id == _r.Type("Support", SubAppointmentType.Client).Id);
        }
    }
}

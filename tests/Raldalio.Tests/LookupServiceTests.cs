using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>LookupService and AsyncLookupService.</summary>
    public class LookupServiceTests
    {
        private readonly LookupService _service = new LookupService();
        private readonly AsyncLookupService _async = new AsyncLookupService();

        public LookupServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        private static UserEntity AddUser(RaldalioDevDB db, string userId, RoleType roleType)
        {
            var user = new UserEntity { UserId = userId, Role = new RoleEntity { Value = userId, RoleType = roleType } };
            db.Users.Add(user);
            return user;
        }

        [Fact]
        public void PayPeriodsAreCutIntoWeeksAndFortnights()
        {
            using (var db = TestDatabase.Create())
            {
                db.TimePeriods.Add(new TimePeriodEntity { Start = new DateTime(2091, 1, 1), End = new DateTime(2091, 1, 28, 23, 59, 59) });
                db.SaveChanges();
            }
            Assert.Equal(2, _service.AddTimePeriods(2));

            var ninthDay = new DateTime(2091, 2, 6, 9, 0, 0);
            var period = _service.GetCurrentPeriod(ninthDay);
            Assert.Equal(new DateTime(2091, 1, 29), period.Start);
            Assert.Equal(period.Id, _service.GetTimePeriod(ninthDay).Id);
            Assert.Equal(0, _service.GetCurrentWeekOfPeriod(period.Start));
            Assert.Equal(2, _service.GetCurrentWeekOfPeriod(ninthDay));
            Assert.Equal(new DateTime(2091, 2, 5), _service.GetFourWeekPeriodInWeeks(ninthDay)[1].Start);
            var fortnight = _service.GetFortnightPeriod(new DateTime(2091, 2, 13));
            Assert.Equal(new DateTime(2091, 2, 12), fortnight.Start);
            Assert.Equal(new DateTime(2091, 2, 25, 23, 59, 59), fortnight.End);
            Assert.Contains(_async.GetTimePeriodsAsync().Result, p => p.Start == new DateTime(2091, 2, 26));
            Assert.Contains(_service.GetPeriods(), p => p.Id == period.Id);
        }

        [Fact]
        public void DateRangesAreSavedAndAudited()
        {
            int userId;
            using (var db = TestDatabase.Create())
            {
                var user = AddUser(db, "LKAUD", RoleType.Staff);
                db.SaveChanges();
                userId = user.Id;
            }
            _service.UpdateDateRange(new DateRange { Type = DateRangeType.Go, StartDate = new DateTime(2091, 3, 1), EndDate = new DateTime(2091, 3, 5) }, userId);
            var range = _service.GetDateRange(DateRangeType.Go);
            range.EndDate = new DateTime(2091, 3, 9);
            _service.UpdateDateRange(range, userId);

            Assert.Equal(new DateTime(2091, 3, 9), _async.GetDateRangeAsync(DateRangeType.Go).Result.EndDate);
            Assert.Equal(1, _service.GetRolloverDates().Id);
            Assert.Equal(1, _async.GetRolloverDatesAsync().Result.Id);
            var audits = _service.GetAudits().Where(a => a.User.Id == userId && a.AuditObject == AuditObject.DateRange).ToList();
            Assert.Equal(new[] { AuditType.Add, AuditType.Edit }, audits.Select(a => a.AuditType).ToArray());
        }

        [Fact]
        public void HolidayDatesAreListedWithTheirMondays()
        {
            _service.AddPublicHoliday(new PublicHoliday { Name = "LK New Year", Type = PublicHolidayType.NewYear });
            _service.AddPublicHoliday(new PublicHoliday { Name = "LK Saturday", Type = PublicHolidayType.Custom, Date = new DateTime(2093, 4, 25), IsMondayized = true });
            _service.AddPublicHoliday(new PublicHoliday { Name = "LK General", Type = PublicHolidayType.General, Date = new DateTime(2093, 1, 3), IsMondayized = true });

            var dates = _service.GetPublicHolidayDates(new DateTime(2092, 1, 1), new DateTime(2093, 12, 31));
            var saturday = dates.Single(d => d.Name == "LK Saturday"); // not listed undated in 2092
            Assert.Equal(new DateTime(2093, 4, 27), saturday.MondayDate);
            Assert.Equal(new[] { 2092, 2093 }, dates.Where(d => d.HolidayType == PublicHolidayType.NewYear).Select(d => d.Date.Year));
            Assert.DoesNotContain(dates, d => d.Name == "LK General");

            var asyncDates = _async.GetPublicHolidayDatesAsync(new DateTime(2092, 1, 1), new DateTime(2093, 12, 31)).Result;
            Assert.Equal(new DateTime(2093, 1, 5), asyncDates.Single(d => d.Name == "LK General").Date);
            Assert.DoesNotContain(asyncDates, d => d.Name == "LK Saturday");
            Assert.Contains(_service.GetPublicHolidays(), h => h.Name == "LK Saturday");

            // Christmas on a Saturday is kept on Monday 27 December, so Boxing Day on the Sunday is kept on Tuesday 28;
            // New Year's Day on a Sunday is kept on Tuesday 3 January, as the Monday is the day after New Year's Day.
            PublicHoliday Kept(PublicHolidayType type) => new PublicHoliday { Type = type, IsMondayized = true };
            Assert.Equal(new DateTime(2094, 12, 27), _async.GetDateByType(Kept(PublicHolidayType.Christmas), false, 2094).MondayDate);
            Assert.Equal(new DateTime(2094, 12, 28), _async.GetDateByType(Kept(PublicHolidayType.Boxing), false, 2094).MondayDate);
            Assert.Equal(new DateTime(2096, 1, 3), _async.GetDateByType(Kept(PublicHolidayType.NewYear), false, 2096).MondayDate);
            Assert.Equal(new DateTime(2094, 12, 28), _service.GetDateByType(Kept(PublicHolidayType.Boxing), false, 2094).MondayDate);
            Assert.Equal(new DateTime(2096, 1, 3), _service.GetDateByType(Kept(PublicHolidayType.NewYear), false, 2096).MondayDate);
        }

        private static Role NewRole(string value, RoleType type)
        {
            return new Role
            {
                Value = value, RoleType = type, Rank = 3,
                AdministrationPermissions = new AdministrationPermissions { ViewStatistics = true },
                DocumentPermissions = new DocumentPermissions(), FormPermissions = new FormPermissions(),
                GeneralPermissions = new GeneralPermissions(), PersonalPlanPermissions = new PersonalPlanPermissions(),
                RosterPermissions = new RosterPermissions(), ServicePermissions = new ServicePermissions(),
                UserPermissions = new UserPermissions()
            };
        }

        [Fact]
        public void RolesAreSavedWithPermissionsAndFoundByType()
        {
            var both = _service.GetRole(_service.UpdateRole(NewRole("LK both", RoleType.Staff | RoleType.Coordinator)));
            Assert.True(both.AdministrationPermissions.ViewStatistics);
            var staff = _service.GetRole(_service.UpdateRole(NewRole("LK staff", RoleType.Staff)));

            staff.AdministrationPermissions.ViewStatistics = false;
            staff.Rank = 7;
            Assert.Equal(staff.Id, _service.UpdateRole(staff));
            both.Value = "LK both edited";
            Assert.True(_service.EditRoles(new List<Role> { both }));
            staff = _service.GetRole(staff.Id);
            Assert.Equal(7, staff.Rank);
            Assert.False(staff.AdministrationPermissions.ViewStatistics);

            Assert.Equal(new[] { "LK both edited" }, _service.GetRolesByType(RoleType.Staff | RoleType.Coordinator).Select(r => r.Value).Where(v => v.StartsWith("LK ")));
            Assert.Equal(new[] { "LK both edited", "LK staff" }, _async.GetRolesByTypeAsync(RoleType.Staff | RoleType.Coordinator).Result.Select(r => r.Value).Where(v => v.StartsWith("LK ")).OrderBy(v => v));
            Assert.Contains(_service.GetRoles(), r => r.Value == "LK staff");
        }

        [Fact]
        public void DisabilitiesAndTheirTypesAreSaved()
        {
            var type = _service.AddDisabilityType(new DisabilityType { Value = "LK Physical" });
            Assert.Equal(type.Id, _service.AddDisabilityType(new DisabilityType { Value = "LK Physical" }).Id);
            Assert.Equal("LK Physical", _service.GetDisabilityType(type.Id).Value);
            Assert.Contains(_service.GetDisabilityTypes(), t => t.Id == type.Id);

            _service.AddDisability(new Disability { Name = "LK palsy", DisabilityTypeId = type.Id });
            var disability = _service.GetDisabilities().Single(d => d.Name == "LK palsy");
            Assert.Equal("LK Physical", disability.Type.Value);
            disability.Type = null;
            disability.Resource = "palsy.pdf";
            Assert.True(_service.UpdateDisabilities(new List<Disability> { disability }));
            Assert.Equal("palsy.pdf", _service.GetDisabilities().Single(d => d.Name == "LK palsy").Resource);

            int userId;
            using (var db = TestDatabase.Create())
            {
                var user = AddUser(db, "LKDIS", RoleType.Client);
                user.Disabilities.Add(db.Disabilities.Single(d => d.Name == "LK palsy"));
                db.SaveChanges();
                userId = user.Id;
            }
            Assert.Equal("LK palsy", _service.GetDisabilityByUser(userId).Single().Name);
        }

        [Fact]
        public void VersionsAreIncrementedAndPublished()
        {
            var id = _service.AddVersion(new Entity.Items.Version { Name = "LK", Major = 1, Minor = 2, Revision = 3, Build = 4 });
            _service.IncrementBuild(VersionType.None);
            Assert.Equal(5, _service.GetVersion(VersionType.None).Build);

            var version = _service.IncrementMinor(id);
            Assert.Equal("1.3.0.0", version.ToString());
            Assert.Equal("1.3.0.1", _service.IncrementRevision(id).ToString());
            Assert.Equal("2.0.0.0", _service.IncrementMajor(id).ToString());
            version.Name = "LK renamed";
            Assert.Equal(id, _service.UpdateVersion(version));
            Assert.True(_service.UpdateVersionChange(new VersionChange { VersionId = id, Change = "LK change" }) > 0);

            var published = _service.PublishBuild(id);
            Assert.True(published.Published);
            Assert.Equal(DateTime.Today, published.DatePublished.Date);
            _service.UpdateVersionChange(new VersionChange { VersionId = id, Change = "LK fix" });
            Assert.Contains(_service.GetAllVersionsByType(VersionType.None), v => v.Id == id && v.Name == "LK renamed" && v.Published && v.Changes.Select(c => c.Change).OrderBy(c => c).SequenceEqual(new[] { "LK change", "LK fix" }));
            Assert.Contains(_service.GetAllVersions(), v => v.Id == id);
        }

        [Fact]
        public void FundersAndNascsAreSaved()
        {
            var funderId = _service.AddFunder(new Funder { Name = "LK funder" });
            Assert.Equal(funderId, _service.AddFunder(new Funder { Id = funderId, Name = "LK funder 2" }));
            Assert.Contains(_service.GetFunders(), f => f.Id == funderId && f.Name == "LK funder 2");

            var nascId = _service.AddNASC(new NASC { Name = "LK nasc", Funder = new Funder { Id = funderId } });
            Assert.Equal(nascId, _service.AddNASC(new NASC { Id = nascId, Name = "LK nasc 2", FunderId = funderId, Funder = new Funder { Id = funderId } }));
            var nasc = _service.GetNASCs().Single(n => n.Id == nascId);
            Assert.Equal("LK nasc 2", nasc.Name);
            Assert.Equal("LK funder 2", nasc.Funder.Name);
        }

        [Fact]
        public void SupportHoursAreCountedWeekByWeek()
        {
            int clientId, lineId, serviceTypeId;
            using (var db = TestDatabase.Create())
            {
                var staff = AddUser(db, "LKSTF", RoleType.Staff);
                var client = AddUser(db, "LKCLI", RoleType.Client);
                var code = new PayrollCodeEntity { Name = "LK" };
                var color = new AppointmentColorEntity { Name = "LK" };
                var serviceType = new ServiceTypeEntity { Name = "LK support", PayrollCode = code };
                var line = new ServiceLineEntity
                {
                    User = client, ServiceType = serviceType, Start = new DateTime(2020, 1, 1),
                    NASC = new NASCEntity { Name = "LK stats", Funder = new FunderEntity { Name = "LK stats" } }
                };
                db.ServiceLines.Add(line);
                Func<SubAppointmentType, AppointmentTypeEntity> type = t => new AppointmentTypeEntity { Value = "LK", Type = t, AppointmentColor = color, PayrollCode = code };
                Action<int, int, SubAppointmentType, AppointmentStatus> add = (day, hours, t, status) => db.Appointments.Add(new AppointmentEntity
                {
                    ServiceLine = line, Staff = staff, AppointmentType = type(t), Status = status,
                    Start = new DateTime(2091, 7, day, 9, 0, 0), End = new DateTime(2091, 7, day, 9 + hours, 0, 0)
                });
                add(2, 3, SubAppointmentType.Support | SubAppointmentType.Client, AppointmentStatus.New);
                add(9, 1, SubAppointmentType.Support | SubAppointmentType.CoordinationOffice, AppointmentStatus.None);
                add(16, 2, SubAppointmentType.SLF, AppointmentStatus.Completed);
                db.SaveChanges();
                clientId = client.Id;
                lineId = line.Id;
                serviceTypeId = serviceType.Id;
            }

            var serviceTypeItem = new ServiceType { Id = serviceTypeId };
            var user = new User { Id = clientId };
            user.ServiceLines.Add(new ServiceLine
            {
                Id = lineId, ServiceType = serviceTypeItem, Start = new DateTime(2020, 1, 1),
                Documents = new List<ServiceDocument> { new ServiceDocument { DocumentType = DocumentType.Service, StartDate = new DateTime(2091, 6, 1), EndDate = new DateTime(2092, 1, 1), WeeklyHours = 10, CoordinationHours = 2 } }
            });
            var stats = _service.GetSupportHoursStats(new List<StatsSupportHours>
            {
                new StatsSupportHours { PeriodId = 91, StartDate = new DateTime(2091, 7, 1), EndDate = new DateTime(2091, 7, 28, 23, 59, 59), ServiceType = serviceTypeItem, Users = new List<User> { user } }
            }).Single();

            Assert.Equal(new float[] { 40, 8, 32 }, new[] { stats.PlannedHours, stats.PlannedCoordinationHours, stats.PlannedSLFHours });
            Assert.Equal(new float[] { 6, 5, 4, 3 }, new[] { stats.TotalHours, stats.AcceptedlHoursTotal, stats.ClientHours, stats.AcceptedHoursClient });
            Assert.Equal(new float[] { 1, 1, 0, 3 }, new[] { stats.CoordinationHours, stats.OfficeCoordinationHours, stats.VisitCoordinationHours, stats.SLFHours });
        }
    }
}

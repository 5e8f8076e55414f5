using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.Service;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    /// <summary>AsyncUserService; people made through UpdateUserAsync.</summary>
    [Collection("Service lines")]
    public class AsyncUserServiceTests
    {
        private readonly AsyncUserService _service = new AsyncUserService();
        private readonly int _auditor;

        public AsyncUserServiceTests()
        {
            TestDatabase.Create().Dispose();
            _auditor = Lines.User();
        }

        private static Role Role(RoleType type, bool viewAll = false)
        {
            using (var db = DbContextFactory.Create())
            {
                var role = new RoleEntity { Value = "R" + Lines.Tag(), RoleType = type };
                db.Roles.Add(role);
                db.SaveChanges();
                return new Role { Id = role.Id, RoleType = type, Value = role.Value, UserPermissions = new UserPermissions { ViewAllClients = viewAll, ViewAllEmployees = viewAll } };
            }
        }

        // A client's UserId must be an NHI: three letters, three digits and the check digit.
        private static string Nhi()
        {
            var random = new Random(Guid.NewGuid().GetHashCode());
            while (true)
            {
                var stem = new string(Enumerable.Range(0, 3).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXYZ"[random.Next(24)]).ToArray()) + random.Next(1000).ToString("000");
                var nhi = Enumerable.Range(0, 10).Select(d => stem + d).FirstOrDefault(WCFHelper.Is_NZ_NHI);
                if (nhi != null)
                    return nhi;
            }
        }

        private User New(RoleType type, int? coordinator = null, DateTime? start = null, string userId = null)
        {
            // As a caller sends it: the three lists and no child records.
            var user = new User(false) { UserId = userId ?? (type == RoleType.Client ? Nhi() : Lines.Tag()), FirstName = "F" + Lines.Tag(), LastName = "User", EmploymentStartDate = start, Role = Role(type), Coordinator = coordinator == null ? null : new User { Id = coordinator.Value }, Ethnicities = new List<Ethnicity>(), Languages = new List<Languages>(), LeaveBalances = new List<LeaveBalance>() };
            var result = _service.UpdateUserAsync(user, _auditor).Result;
            Assert.True(result.Success, result.ErrorMessage);
            user.Id = result.Id.Value;
            return user;
        }

        private void Edit(User user, Action<User> change)
        {
            change(user);
            Assert.Equal(user.Id, _service.UpdateUserAsync(user, _auditor).Result.Id.Value);
        }

        [Fact]
        public void CreatesAndEditsAccounts()
        {
            var start = new DateTime(2024, 3, 1);
            var staff = New(RoleType.Staff, start: start);
            using (var db = DbContextFactory.Create())
            {
                var saved = db.Users.Include(u => u.Login).Single(u => u.Id == staff.Id);
                Assert.Equal(start, saved.EmploymentStartDate);
                Assert.StartsWith(staff.FirstName, saved.Login.Username);
                Assert.True(saved.Login.UsingTempPassword);
                // The 30/60/90-day reviews count from the given start.
                Assert.Equal(new[] { start.AddDays(30), start.AddDays(60), start.AddDays(90) }, db.StaffReviews.Where(r => r.UserId == staff.Id).OrderBy(r => r.ReviewDate).Select(r => r.ReviewDate).ToArray());
            }

            var taken = _service.UpdateUserAsync(new User { UserId = staff.UserId, Role = Role(RoleType.Staff) }, _auditor).Result;
            Assert.Equal(new object[] { false, -1, staff.UserId + "1" }, new object[] { taken.Success, taken.Id, taken.SuggestedUserId });
            var notNhi = _service.UpdateUserAsync(new User { UserId = "X" + Lines.Tag(), Role = Role(RoleType.Client) }, _auditor).Result;
            Assert.Equal("User Id does not follow correct NHI Criteria", notNhi.ErrorMessage);

            // Contractors get a random 8-digit UserId and no leave balances or reviews.
            var contractor = New(RoleType.Administrator, userId: "ignored");
            var read = _service.GetContractorByIdAsync(contractor.Id).Result;
            Assert.Matches("^[0-9]{8}$", read.UserId);
            Assert.Null(_service.GetLeaveBalancesByUserIdAsync(contractor.Id).Result);

            // An edit overwrites the row and replaces the address and the ethnicities.
            int ethnicity;
            using (var db = DbContextFactory.Create())
            {
                var e = new EthnicityEntity { Name = "E" + Lines.Tag() };
                db.Ethnicities.Add(e);
                db.SaveChanges();
                ethnicity = e.Id;
            }
            Edit(staff, u => { u.LastName = "Edited"; u.Address = new Address { UserId = u.Id, Street = "9 New Rd" }; u.Ethnicities = new List<Ethnicity> { new Ethnicity { Id = ethnicity } }; });
            using (var db = DbContextFactory.Create())
            {
                var saved = db.Users.Include(u => u.Address).Include(u => u.Ethnicities).Single(u => u.Id == staff.Id);
                Assert.Equal(new object[] { "Edited", "9 New Rd", ethnicity }, new object[] { saved.LastName, saved.Address.Street, saved.Ethnicities.Single().Id });
            }
        }

        [Fact]
        public void ReadsOneProfileAndItsLeaveBalances()
        {
            var staff = New(RoleType.Staff, start: new DateTime(2023, 5, 1));
            Edit(staff, u => u.HumanResources = new HumanResources { UserId = u.Id, AvailableHours = 32 });
            var user = _service.GetUserAsync(staff.Id).Result;
            Assert.Equal(new object[] { staff.FirstName, staff.UserId, RoleType.Staff, 32d }, new object[] { user.FirstName, user.UserId, user.Role.RoleType, user.HumanResources.AvailableHours });
            Assert.Null(_service.GetUserAsync(-1).Result);

            var balances = _service.GetLeaveBalancesByUserIdAsync(staff.Id).Result;
            Assert.Equal(3, balances.Count);
            Assert.All(balances, b => Assert.Equal(staff.FirstName, b.User.FirstName));
        }

        [Fact]
        public void PeopleListsFollowTheCallersPermissions()
        {
            var staff = New(RoleType.Staff);
            var visited = New(RoleType.Client, staff.Id);
            var other = New(RoleType.Client, staff.Id);
            var gone = New(RoleType.Client, staff.Id);
            Edit(gone, u => u.TerminationDate = DateTime.Today.AddDays(-1));
            Lines.Appointment(visited.Id, staff.Id, null);

            int[] Ids(List<User> users) => users.Select(u => u.Id).ToArray();
            Assert.Equal(new[] { visited.Id }, Ids(_service.GetPhoneClientListAsync(Role(RoleType.Client), visited.Id).Result));
            Assert.Equal(new[] { staff.Id }, Ids(_service.GetPhoneStaffListAsync(Role(RoleType.Staff), staff.Id).Result));

            // Each list keeps its own role types, clients and staff when none is named, and leaves the terminated out.
            var all = Role(RoleType.Staff, true);
            int[] Mine(List<User> users) => users.Select(u => u.Id).Where(new[] { staff.Id, visited.Id, other.Id, gone.Id }.Contains).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { staff.Id }, Mine(_service.GetPhoneStaffListAsync(all, staff.Id).Result));
            Assert.Equal(new[] { visited.Id, other.Id }, Mine(_service.GetPhoneClientListAsync(all, staff.Id).Result));
            Assert.Equal(new[] { staff.Id, visited.Id, other.Id }, Mine(_service.GetUserListAsync(all, staff.Id).Result));
            Assert.Empty(_service.GetUserListAsync(Role(RoleType.Administrator), staff.Id).Result.Where(u => u.Id == other.Id));
            // Staff who may view all employees but not all clients see only their own clients.
            var employees = Role(RoleType.Staff);
            employees.UserPermissions.ViewAllEmployees = true;
            Assert.Equal(new[] { visited.Id }, Mine(_service.GetPhoneClientListAsync(employees, staff.Id).Result));

            var row = _service.GetUserListAsync(Role(RoleType.Staff, true), staff.Id).Result.Single(u => u.Id == other.Id);
            Assert.Equal(new object[] { staff.Id, RoleType.Client, other.UserId }, new object[] { row.Coordinator.Id, row.Role.RoleType, row.UserId });
        }

        [Fact]
        public void RoleListsLeaveTerminatedUsersOutWhenAsked()
        {
            const RoleType type = RoleType.Staff | RoleType.Consultant;
            var current = New(type);
            var left = New(type, current.Id);
            Edit(left, u => u.TerminationDate = DateTime.Today.AddDays(-1));

            int[] Ids(bool includeTerminated) => _service.GetUsersByRoleAsync(type, includeTerminated).Result.Select(u => u.Id).ToArray();
            Assert.Contains(current.Id, Ids(false));
            Assert.DoesNotContain(left.Id, Ids(false));
            Assert.Equal(current.Id, _service.GetUsersByRoleAsync(type, true).Result.Single(u => u.Id == left.Id).Coordinator.Id);

            var roster = _service.GetUsersForRosterAsync().Result;
            Assert.Contains(roster, u => u.Id == current.Id);
            Assert.DoesNotContain(roster, u => u.Id == left.Id);

            // Current clients: coordinated by the staff member and without a termination date (a line's save sets MinValue).
            var client = New(RoleType.Client, current.Id);
            var lined = New(RoleType.Client, current.Id);
            Lines.Line(lined.Id, Lines.Type().Id);
            Assert.Equal(new[] { client.Id, lined.Id }, _service.GetCurrentClientsAsync(current.Id).Result.Select(u => u.Id).OrderBy(i => i).ToArray());
        }

        [Fact]
        public void ReadsContractorsTeamsAlertsAndRisks()
        {
            var staff = New(RoleType.Staff);
            var client = New(RoleType.Client, staff.Id);
            var coordinator = New(RoleType.Coordinator, client.Id);
            var contractor = New(RoleType.Administrator);
            using (var db = DbContextFactory.Create())
            {
                var users = db.Users.Where(u => u.Id == staff.Id || u.Id == client.Id || u.Id == contractor.Id).ToList();
                users.Single(u => u.Id == client.Id).Contractors = new List<UserEntity> { users.Single(u => u.Id == contractor.Id) };
                db.Teams.Add(new TeamEntity { Name = "T" + Lines.Tag(), LeaderId = staff.Id, Type = new TeamTypeEntity { Value = "Area" }, Users = users.Where(u => u.Id == staff.Id).ToList() });
                db.UserRisks.Add(new UserRiskEntity { UserId = client.Id });
                db.UserRisks.Add(new UserRiskEntity { UserId = client.Id, IsArchived = true });
                db.UserRisks.Add(new UserRiskEntity { UserId = client.Id, CeasedDate = DateTime.Today });
                db.SaveChanges();
            }

            Assert.Equal(client.Id, _service.GetContractorByIdAsync(contractor.Id).Result.Clients.Single().Id);
            var team = _service.GetTeamsByUserIdAsync(staff.Id).Result.Single();
            Assert.Equal(new object[] { staff.Id, staff.Id }, new object[] { team.Leader.Id, team.Users.Single().Id });

            var alert = new Alert { UserId = client.Id, AlertText = "cats" };
            alert.Id = _service.UpdateAlertAsync(alert).Result;
            alert.AlertText = "dogs";
            Assert.Equal(alert.Id, _service.UpdateAlertAsync(alert).Result);
            using (var db = DbContextFactory.Create())
                Assert.Equal("dogs", db.Alerts.Single(a => a.UserId == client.Id).AlertText);

            // Role 3 sees only itself; the latest risk is the newest visible, not archived one.
            var risky = _service.GetClientsWithRisksAsync(3, client.Id).Result.Single();
            Assert.Equal(coordinator.Id, risky.Coordinator.Id);
            using (var db = DbContextFactory.Create())
                Assert.Equal(db.UserRisks.Single(r => r.UserId == client.Id && !r.IsArchived && r.CeasedDate == null).Id, risky.LatestUserRisk.Id);
        }

        [Fact]
        public void SchedulesAndSeedsStaffReviews()
        {
            var start = new DateTime(2024, 3, 1);
            var staff = New(RoleType.Staff, start: start);
            var reviews = _service.GetStaffReviewsByUserAsync(staff.Id).Result;
            var ninety = _service.GetStaffReviewByIdAsync(reviews[2].Id).Result;
            Assert.Equal(new object[] { StaffReviewType.NinetyDayProbationPeriod, staff.FirstName + " User" }, new object[] { ninety.ReviewType, ninety.FullName });

            // Completing the 90-day review schedules the yearly one on the next anniversary.
            ninety.CompletedDate = new DateTime(2024, 6, 5);
            Assert.Equal(ninety.Id, _service.UpdateStaffReviewAsync(ninety).Result);
            var next = _service.GetStaffReviewsByUserAsync(staff.Id).Result.Last();
            Assert.Equal(new object[] { StaffReviewType.Annual, new DateTime(2025, 3, 1) }, new object[] { next.ReviewType, next.ReviewDate });
            // Saving the completed review again schedules nothing more.
            _service.UpdateStaffReviewAsync(ninety).Wait();
            Assert.Equal(next.Id, _service.GetStaffReviewsByUserAsync(staff.Id).Result.Single(r => r.ReviewType == StaffReviewType.Annual).Id);

            // Fixing gives one yearly review per anniversary up to today, the first one reused.
            _service.FixStaffReviewsAsync().Wait();
            var yearly = _service.GetStaffReviewsByUserAsync(staff.Id).Result.Where(r => r.ReviewType == StaffReviewType.Annual).Select(r => r.ReviewDate).ToList();
            Assert.Equal(Enumerable.Range(1, 10).Select(start.AddYears).Where(d => d <= DateTime.Today).ToList(), yearly);
        }

        [Fact]
        public void OverviewsListGoals()
        {
            var staff = New(RoleType.Staff);
            var client = New(RoleType.Client, staff.Id);
            using (var db = DbContextFactory.Create())
            {
                foreach (var status in new[] { GoalStatus.NotStarted, GoalStatus.Completed, GoalStatus.Deleted })
                    db.Goals.Add(new GoalEntity { UserId = client.Id, Status = status, Value = status.ToString(), Steps = new List<GoalStepEntity> { new GoalStepEntity { Step = "step", StepOrder = 1 } } });
                db.SaveChanges();
            }

            var open = _service.GetGoalsOverviewAsync().Result.Where(g => g.UserId == client.Id).ToList();
            Assert.Equal(new[] { "Deleted", "NotStarted" }, open.Select(g => g.Value).OrderBy(v => v).ToArray());
            Assert.Equal(new object[] { client.FirstName, staff.FirstName, 1 }, new object[] { open[0].User.FirstName, open[0].User.Coordinator.FirstName, open[0].Steps.Count });

            var progress = _service.GetClientProgressOverviewAsync().Result.Single(u => u.FirstName == client.FirstName);
            Assert.Equal(new[] { "Completed", "NotStarted" }, progress.Goals.Select(g => g.Value).OrderBy(v => v).ToArray());
        }

        [Fact]
        public void CoordinatorReportsTakeThePeriodOfTheDate()
        {
            using (var db = DbContextFactory.Create())
            {
                if (!db.TimePeriods.Any(p => p.Start == new DateTime(2093, 1, 29)))
                {
                    db.TimePeriods.Add(new TimePeriodEntity { Start = new DateTime(2093, 1, 1), End = new DateTime(2093, 1, 28, 23, 59, 59) });
                    db.TimePeriods.Add(new TimePeriodEntity { Start = new DateTime(2093, 1, 29), End = new DateTime(2093, 2, 25, 23, 59, 59) });
                    db.SaveChanges();
                }
            }
            var coordinator = New(RoleType.Coordinator);
            var financial = New(RoleType.Financial, coordinator.Id);
            var hr = New(RoleType.HumanResources, coordinator.Id, new DateTime(2092, 1, 1));
            var type = Lines.Type();
            var line = Lines.Line(financial.Id, type.Id);
            Lines.Service.UpdateServiceDocument(new ServiceDocument { ServiceLineId = line, DocumentType = DocumentType.Plan, ReceiveDate = new DateTime(2092, 12, 20), StartDate = new DateTime(2093, 1, 1), EndDate = new DateTime(2093, 12, 31), WeeklyHours = 10 }, _auditor);

            // Four weekly samples of the period holding 5 February 2093.
            var report = _service.CoordinatorWeeklyReportAsync(new List<int> { coordinator.Id }, new DateTime(2093, 2, 5)).Result;
            var client = report.Single(r => !r.IsStaff);
            Assert.Equal(new object[] { financial.Id, line, type.Code, 40d, new DateTime(2093, 1, 29) }, new object[] { client.UserId, client.ServiceLineId, client.ServiceType, client.PlannedHours, client.Period.Start });
            Assert.Equal(new object[] { hr.Id, new DateTime(2092, 3, 31) }, new object[] { report.Single(r => r.IsStaff).UserId, report.Single(r => r.IsStaff).ReviewDate });

            var hours = _service.GetClientHoursServicesAsync(new List<int> { coordinator.Id }).Result.Single();
            Assert.Equal(new object[] { line, financial.Id, 10f }, new object[] { hours.Id, hours.User.Id, hours.Documents.Single().WeeklyHours });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.ProgressNotes;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class UserServiceTests
    {
        private static readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        private static readonly Random Random = new Random();
        private readonly UserService service = new UserService();

        public UserServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        private static Role NewRole(RoleType type, int rank = 1, bool viewAll = false)
        {
            using (var db = TestDatabase.Create())
            {
                var role = new RoleEntity
                {
                    Value = "US" + Tag, RoleType = type, Rank = rank,
                    UserPermissions = new UserPermissionsEntity { ViewAllEmployees = viewAll, ViewAllClients = viewAll },
                    AdministrationPermissions = new AdministrationPermissionsEntity(), DocumentPermissions = new DocumentsPermissionsEntity(),
                    FormPermissions = new FormsPermissionsEntity(), GeneralPermissions = new GeneralPermissionsEntity(),
                    PersonalPlanPermissions = new PersonalPlanPermissionsEntity(), RosterPermissions = new RosterPermissionsEntity(),
                    ServicePermissions = new ServicesPermissionsEntity()
                };
                db.Roles.Add(role);
                db.SaveChanges();
                return new Role { Id = role.Id, Value = role.Value, RoleType = type, Rank = rank, UserPermissions = new UserPermissions { ViewAllEmployees = viewAll, ViewAllClients = viewAll } };
            }
        }

        private static string Nhi()
        {
            while (true)
            {
                var nhi = new string(Enumerable.Range(0, 3).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXY"[Random.Next(23)]).ToArray()) + Random.Next(1000, 10000);
                if (WCFHelper.Is_NZ_NHI(nhi))
                    return nhi;
            }
        }

        private int NewUser(Role role, string first, string userId = null, Action<User> edit = null)
        {
            var user = new User
            {
                FirstName = first + Tag, LastName = "Test", Role = role, UserId = userId ?? (role.IsClient ? Nhi() : first + Tag),
                UserType = role.IsClient ? UserType.Client : UserType.Staff, EmploymentStartDate = new DateTime(2026, 1, 5)
            };
            edit?.Invoke(user);
            return service.UpdateUser(user, 1);
        }

        private static User Light(int id, Role role)
        {
            return new User(id) { Role = role, Ethnicities = new List<Ethnicity>(), Languages = new List<Languages>() };
        }

        private static void Book(int clientId, int staffId, DateTime start, SubAppointmentType type = SubAppointmentType.Support)
        {
            using (var db = TestDatabase.Create())
            {
                db.Appointments.Add(new AppointmentEntity
                {
                    ClientId = clientId, StaffId = staffId, Start = start, End = start.AddHours(2), Status = AppointmentStatus.Accepted,
                    OriginalOccurenceStart = start, OriginalOccerenceEnd = start,
                    AppointmentType = new AppointmentTypeEntity { Value = "US", Type = type, AppointmentColor = new AppointmentColorEntity { Name = "Blue" }, PayrollCode = new PayrollCodeEntity { Name = "ORD" } }
                });
                db.SaveChanges();
            }
        }

        private static List<int> Ids(IEnumerable<User> users) => users.Select(u => u.Id).OrderBy(i => i).ToList();

        [Fact]
        public void PeopleListsFollowTheCallersPermissions()
        {
            var staffRole = NewRole(RoleType.Staff);
            var clientRole = NewRole(RoleType.Client);
            var adminRole = NewRole(RoleType.Staff | RoleType.Administrator, 10, true);
            var worker = NewUser(staffRole, "Pw");
            var client = NewUser(clientRole, "Pc");
            var other = NewUser(clientRole, "Po");
            var gone = NewUser(clientRole, "Pg", edit: u => u.TerminationDate = new DateTime(2025, 1, 1));
            var provider = NewUser(NewRole(RoleType.ProviderUser), "Pp");
            Book(client, worker, DateTime.Today.AddDays(-1));

            // A client sees themselves and their current staff; staff without ViewAll see themselves
            // and the clients they saw in the last week.
            Assert.Equal(new[] { worker, client }, Ids(service.GetUsersPhoneUserListRole(clientRole, clientRole.Id, client)));
            Assert.Equal(new[] { worker, client }, Ids(service.GetUsersPhoneUserListRole(staffRole, staffRole.Id, worker)));

            // ViewAll: every staff member and client, terminated ones only when asked; a provider is neither.
            var all = Ids(service.GetUsersByPermission(adminRole, 1));
            Assert.Contains(other, all);
            Assert.Contains(worker, all);
            Assert.DoesNotContain(provider, all);
            Assert.DoesNotContain(gone, all);
            Assert.Contains(gone, Ids(service.GetUsersByPermission(adminRole, 1, true)));
        }

        [Fact]
        public void FiltersUsersAndTellsWhereAnAgencyIs()
        {
            var clientRole = NewRole(RoleType.Client);
            var client = NewUser(clientRole, "Fc");
            var gone = NewUser(clientRole, "Fg", edit: u => u.TerminationDate = new DateTime(2025, 1, 1));
            var agency = NewUser(NewRole(RoleType.ContractAgency), "Fa");
            var worker = NewUser(NewRole(RoleType.Staff), "Fw");
            Book(agency, worker, DateTime.Now.AddHours(-1));

            Assert.Contains(client, Ids(service.GetUsersByRole(RoleType.Client)));
            Assert.DoesNotContain(gone, Ids(service.GetUsersByRole(RoleType.Client)));
            Assert.Contains(gone, Ids(service.GetUsersByRole(RoleType.Client, true)));

            Assert.Equal("Currently with Fw" + Tag + " Test", service.GetLocation(agency, RoleType.ContractAgency));
            Assert.Equal("Currently with Fw" + Tag + " Test", service.GetUserAndLocations(RoleType.ContractAgency).Single(l => l.Id == agency).Location);
            Assert.Equal(string.Empty, service.GetLocation(client, RoleType.ContractAgency));
        }

        [Fact]
        public void ReadsOneProfile()
        {
            var coordinator = NewUser(NewRole(RoleType.Staff | RoleType.Coordinator), "Rc");
            var id = NewUser(NewRole(RoleType.Client), "Rp", edit: u => { u.Coordinator = new User { Id = coordinator }; u.Address.Street = "5 Rata St"; });

            var user = service.GetUser(id);
            Assert.Equal("5 Rata St", user.Address.Street);
            Assert.Equal(coordinator, user.Coordinator.Id);
            Assert.NotNull(user.Role.UserPermissions);
            Assert.StartsWith("Rp" + Tag, user.Login.Username);
            Assert.Equal("5 Rata St", service.GetUserInformation(id).Address.Street);
            Assert.Null(service.GetUser(-1));
            Assert.Null(service.GetUserInformation(-1));
        }

        [Fact]
        public void CreatesEditsActivatesAndDeletesAccounts()
        {
            var clientRole = NewRole(RoleType.Client);
            var nhi = Nhi();
            var id = NewUser(clientRole, "Ac", nhi);
            var taken = NewUser(clientRole, "At");

            var duplicate = Assert.Throws<FaultException<UserIdException>>(() => NewUser(clientRole, "Ad", nhi));
            Assert.Equal(nhi + "1", duplicate.Detail.NewUserId);
            Assert.Equal("User Id does not follow correct NHI Criteria", Assert.Throws<FaultException<UserIdException>>(() => NewUser(clientRole, "Ab", "ABC1234")).Detail.Message);
            Assert.Matches("^[0-9]{8}$", service.GetUser(NewUser(NewRole(RoleType.ProviderUser), "Ap")).UserId);
            var staff = NewUser(NewRole(RoleType.Staff), "As");
            Assert.Equal(StaffReviewType.Probation30, service.GetStaffReviewsByUser(staff).Single().ReviewType);
            Assert.Equal(3, service.GetLeaveBalancesByUserId(staff).Count);

            // EditUser refuses another user's or an invalid UserId and saves a valid one.
            var user = service.GetUser(id);
            user.UserId = service.GetUser(taken).UserId;
            Assert.Equal("Duplicate UserId Already Present", service.EditUser(user, 1, nhi));
            user.UserId = "ABC1234";
            Assert.Equal("User Id does not follow correct NHI Criteria", service.EditUser(user, 1, nhi));
            user.UserId = Nhi();
            user.FirstName = "Edited" + Tag;
            Assert.Equal(string.Empty, service.EditUser(user, 1, nhi));
            Assert.Equal(user.UserId, service.GetUser(id).UserId);
            Assert.Equal("Edited" + Tag, service.GetUser(id).FirstName);

            service.ActivateUser(true, id);
            Assert.True(service.GetUser(id).Login.PCActive);
            service.ActivateUser(false, id);
            Assert.False(service.GetUser(id).Login.PCActive);

            var bare = NewUser(clientRole, "Ax", edit: u => { u.LastName = null; u.Address = null; u.Profile = null; u.HumanResources = null; u.HazardAssessment = null; });
            Assert.True(service.DeleteUser(bare, 1));
            Assert.Null(service.GetUser(bare));
        }

        [Fact]
        public void TerminatesClientsAndRecordsExits()
        {
            var clientRole = NewRole(RoleType.Client);
            var open = NewUser(clientRole, "To");
            var ended = NewUser(clientRole, "Te");
            int serviceType;
            using (var db = TestDatabase.Create())
            {
                var type = new ServiceTypeEntity { Name = "US" + Tag, PayrollCode = new PayrollCodeEntity { Name = "ORD" } };
                var nasc = new NASCEntity { Name = "US", Funder = new FunderEntity { Name = "US" } };
                db.ServiceLines.Add(new ServiceLineEntity { UserId = open, ServiceType = type, NASC = nasc, Status = ServiceLineStatus.Active });
                db.ServiceLines.Add(new ServiceLineEntity { UserId = ended, ServiceType = type, NASC = nasc, Status = ServiceLineStatus.Terminated });
                db.SaveChanges();
                serviceType = type.Id;
            }

            // Only a client whose every service line has ended is terminated.
            service.TerminateClient(open, new DateTime(2026, 12, 31));
            service.TerminateClient(ended, new DateTime(2026, 12, 31));
            Assert.Null(service.GetUser(open).TerminationDate);
            Assert.Equal(new DateTime(2026, 12, 31), service.GetUser(ended).TerminationDate);
            service.SetTerminationDate(ended, new DateTime(2027, 1, 31));
            Assert.Equal(new DateTime(2027, 1, 31), service.GetUser(ended).TerminationDate);

            var exit = new Exit { UserId = open, ServiceCode = new ServiceType { Id = serviceType }, ExitDate = new DateTime(2026, 12, 20), Comments = "moved" };
            exit.Id = service.UpdateExit(exit, false, 1);
            Assert.Null(service.GetUser(open).TerminationDate);
            exit.Comments = "moved away";
            Assert.Equal(exit.Id, service.UpdateExit(exit, true, 1));
            Assert.Equal(new DateTime(2026, 12, 20), service.GetUser(open).TerminationDate);
            Assert.Equal("moved away", service.GetExits(open).Single().Comments);
            Assert.Contains(service.GetLatestExits(), e => e.Id == exit.Id);
        }

        [Fact]
        public void RebuildsMyStaffKeepingAdminLinks()
        {
            var staffRole = NewRole(RoleType.Staff);
            var coordinator = NewUser(staffRole, "Mc");
            var worker = NewUser(staffRole, "Mw");
            var admin = NewUser(staffRole, "Ma");
            var stale = NewUser(staffRole, "Ms");
            var client = NewUser(NewRole(RoleType.Client), "Mk", edit: u => u.Coordinator = new User { Id = coordinator });
            Book(client, worker, DateTime.Today.AddDays(-1));
            Book(client, worker, DateTime.Now.AddDays(3));
            service.UpdateMyUser(new MyUser(client, admin, MyUserStatus.Admin), 1);
            service.UpdateMyUser(new MyUser(client, stale, MyUserStatus.None), 1);

            service.ClearAndRefreshMyStaff(client);
            service.UpdateMyStaff(client);
            Assert.Equal(new[] { coordinator, worker, admin }, service.GetMyUsersByClientId(client).Select(m => m.StaffUserId).OrderBy(i => i));
            Assert.Contains(client, service.GetMyUsersByStaffId(worker).Select(m => m.ClientUserId));

            var myStaff = service.GetCurrentMyStaff(client);
            Assert.True(myStaff.Single(m => m.UserId == worker).NextAppointment > DateTime.Now);
            Assert.Equal(DateTime.MinValue, myStaff.Single(m => m.UserId == coordinator).NextAppointment);
        }

        [Fact]
        public void SyncsContractorsAndClients()
        {
            var clientRole = NewRole(RoleType.Client);
            var providerRole = NewRole(RoleType.ProviderUser);
            var provider = NewUser(providerRole, "Cp");
            var first = NewUser(clientRole, "Cf");
            var second = NewUser(clientRole, "Cs");
            List<int> Clients()
            {
                using (var db = TestDatabase.Create())
                    return db.Users.Include(p => p.Clients).Single(p => p.Id == provider).Clients.Select(c => c.Id).OrderBy(i => i).ToList();
            }

            service.UpdateContractorClients(new User { Id = provider, Role = providerRole, Clients = { Light(first, clientRole), Light(second, clientRole) } });
            Assert.Equal(new[] { first, second }, Clients());
            service.UpdateContractorClients(new User { Id = provider, Role = providerRole, Clients = { Light(second, clientRole) } });
            Assert.Equal(new[] { second }, Clients());
            service.UpdateUserContractors(new User { Id = first, Role = clientRole, Contractors = { Light(provider, providerRole) } });
            Assert.Equal(new[] { first, second }, Clients());
        }

        [Fact]
        public void BuildsTeamsWithMembersAndChildTeams()
        {
            var staffRole = NewRole(RoleType.Staff);
            var leader = NewUser(staffRole, "Tl");
            var member = NewUser(staffRole, "Tm");
            var childMember = NewUser(staffRole, "Tc");
            var type = service.UpdateTeamType(new TeamType { Value = "Type" + Tag }, 1);
            Assert.Equal(type, service.UpdateTeamType(new TeamType { Id = type, Value = "Lines" + Tag }, 1));
            Assert.Equal("Lines" + Tag, service.GetTeamTypeById(type).Value);

            var parent = service.UpdateTeam(new Team { Name = "North" + Tag, Rank = 5, LeaderId = leader, TeamTypeId = type, Type = new TeamType { Id = type }, Users = new List<User>() }, 1);
            var child = service.UpdateTeam(new Team { Name = "South" + Tag, Rank = 3, LeaderId = member, ParentTeamId = parent, TeamTypeId = type, Type = new TeamType { Id = type }, Users = new List<User>() }, 1);
            service.UpdateTeamUsers(new Team { Id = parent, Users = new List<User> { Light(leader, staffRole), Light(member, staffRole) } });
            service.UpdateTeamUsers(new Team { Id = child, Users = new List<User> { Light(childMember, staffRole) } });

            var team = service.GetTeamById(parent);
            Assert.Equal(leader, team.Leader.Id);
            Assert.Equal("Lines" + Tag, team.Type.Value);
            Assert.Equal(new[] { leader, member }, Ids(team.Users));
            Assert.Equal(child, service.GetTeamByLeaderId(leader).ChildTeams.Single().Id);
            Assert.Contains(service.GetTeamsByUserId(member), t => t.Id == parent);
            // The members of child teams are among a member's team users.
            Assert.Contains(childMember, Ids(service.GetTeamUsersByRole(member, staffRole)));
        }

        [Fact]
        public void KeepsLeaveBalancesAndAdjustments()
        {
            var staff = NewUser(NewRole(RoleType.Staff), "Lv", edit: u => u.HumanResources.IsSalary = true);
            var annual = service.GetLeaveBalancesByUserId(staff).Single(b => b.EntitlementId == LeaveBalanceType.Annual);
            annual.Earned = 10;
            annual.Accrual = 5;
            Assert.Equal(annual.Id, service.UpdateLeaveBalance(annual));

            var adjustment = new LeaveAdjustment { LeaveBalanceId = annual.Id, EntitlementId = LeaveBalanceType.Annual, EarnedAdjustment = 2, ManualAdjustment = true, Description = "Correction", DateAdjusted = DateTime.Now, LastUpdated = DateTime.Now, UpdatedTo = DateTime.Now };
            adjustment.Id = service.UpdateLeaveAdjustment(adjustment, 1);
            // A saved adjustment is not applied twice.
            Assert.Equal(adjustment.Id, service.UpdateLeaveAdjustment(adjustment, 1));

            var info = service.GetLeaveInformation(staff, LeaveBalanceType.Annual);
            Assert.Equal(12, info.EarnedBalance);
            Assert.Equal(15, info.LeaveAvailable);
            Assert.True(info.RolloverDate >= DateTime.Today.AddDays(14) && info.RolloverDate.Day == 5);
            // A start in the other half of the year: the rollover six months on comes first, not a year after it.
            var start = DateTime.Today.AddDays(30).AddMonths(-6);
            var late = NewUser(NewRole(RoleType.Staff), "Lw", edit: u => { u.HumanResources.IsSalary = true; u.EmploymentStartDate = start; });
            Assert.Equal(start.AddMonths(6), service.GetLeaveInformation(late, LeaveBalanceType.Annual).RolloverDate);
            Assert.Equal(40, service.GetAverageHours(staff, 4));
            Assert.Equal("Correction", service.GetManualAdjustments(staff).Single().Description);
            Assert.Contains(staff, Ids(service.GetUsersWithLeaveBalances(false)));
        }

        [Fact]
        public void KeepsAlerts()
        {
            var client = NewUser(NewRole(RoleType.Client), "Al");
            var first = service.UpdateAlert(new Alert { UserId = client, AlertText = "cats", DateCreated = DateTime.Now });
            var second = service.UpdateAlert(new Alert { UserId = client, AlertText = "ramp", DateCreated = DateTime.Now });
            Assert.Equal(first, service.UpdateAlert(new Alert { Id = first, UserId = client, AlertText = "dogs", DateCreated = DateTime.Now }));
            Assert.True(service.DeleteAlert(new Alert { Id = second }));
            Assert.Equal("dogs", service.GetAlertsByUser(client).Single().AlertText);
        }

        [Fact]
        public void ListsClientsWithRisks()
        {
            var counsellorRole = NewRole(RoleType.Staff | RoleType.CounsellingPsychSocialStaff, 3, true);
            var clientRole = NewRole(RoleType.Client | RoleType.TPSSocialClient);
            var counsellor = NewUser(counsellorRole, "Kc");
            var risky = NewUser(clientRole, "Rr");
            var calm = NewUser(clientRole, "Rm");
            using (var db = TestDatabase.Create())
            {
                foreach (var id in new[] { risky, calm })
                {
                    var myLife = db.MyLife.Add(new MyLifeEntity { UserId = id });
                    db.SaveChanges();
                    var item = new ChoiceControlDomainItemEntity();
                    if (id == risky)
                        item.Risks.Add(new DomainRiskEntity { WhatIsTheRisk = "falls" });
                    myLife.ChoiceControlDomain = new ChoiceControlDomainEntity { UserId = id, Items = new List<ChoiceControlDomainItemEntity> { item } };
                    db.SaveChanges();
                }
            }

            var listed = Ids(service.GetClientsWithRisks(counsellorRole.Id, counsellor));
            Assert.Contains(risky, listed);
            Assert.DoesNotContain(calm, listed);
            // A client with no counselling role sees only themselves.
            Assert.Equal(new[] { risky }, Ids(service.GetClientsWithRisks(clientRole.Id, risky)));
            Assert.Empty(service.GetClientsWithRisks(clientRole.Id, calm));
        }

        [Fact]
        public void KeepsContactsAndTheAgent()
        {
            var client = NewUser(NewRole(RoleType.Client), "Nk");
            Assert.Null(service.GetAgent(client));
            var mother = service.UpdateNextOfKin(new NextOfKin { UserId = client, FirstName = "Mum", ContactOrder = ContactOrder.Primary }, 1);
            var agent = service.UpdateNextOfKin(new NextOfKin { UserId = client, FirstName = "Lawyer", ContactOrder = ContactOrder.Agent }, 1);
            Assert.Equal(mother, service.UpdateNextOfKin(new NextOfKin { Id = mother, UserId = client, FirstName = "Mother", ContactOrder = ContactOrder.Primary }, 1));

            Assert.Equal("Lawyer", service.GetAgent(client).FirstName);
            Assert.Equal(new[] { "Lawyer", "Mother" }, service.GetNextOfKin(client).Select(n => n.FirstName).OrderBy(n => n));
            Assert.Equal(2, service.GetContactsFromUsers(new List<User> { new User(client) }).Count);
            service.DeleteNextOfKin(agent);
            Assert.Null(service.GetAgent(client));
        }

        [Fact]
        public void KeepsConsents()
        {
            var client = NewUser(NewRole(RoleType.Client), "Cn");
            var photo = service.UpdateConsent(new NoConsent { UserId = client, Name = "Photo", Date = DateTime.Today }, 1);
            var video = service.UpdateConsent(new NoConsent { UserId = client, Name = "Video", Date = DateTime.Today }, 1);
            Assert.Equal(photo, service.UpdateConsent(new NoConsent { Id = photo, UserId = client, Name = "Photos", Date = DateTime.Today }, 1));
            Assert.True(service.DeleteNoConsent(new NoConsent { Id = video }, 1, client));
            Assert.Equal("Photos", service.GetConsent(client).Single().Name);

            var media = service.UpdateMediaConsent(new MediaConsent { UserId = client, Date = DateTime.Today }, 1);
            Assert.Equal(media, service.GetMediaConsent(client).Single().Id);
            var raldalio = service.UpdateRaldalioConsent(new RaldalioConsent { UserId = client, Name = "Records", DateAdded = DateTime.Today }, 1);
            Assert.Equal(raldalio, service.UpdateRaldalioConsent(new RaldalioConsent { Id = raldalio, UserId = client, Name = "All records", DateAdded = DateTime.Today }, 1));
            Assert.Equal("All records", service.GetRaldalioConsent(client).Single().Name);
        }

        [Fact]
        public void KeepsEthnicitiesLanguagesAndDisabilities()
        {
            var ethnicity = service.UpdateEthnicities(new Ethnicity { Name = "E" + Tag }, 1);
            var language = service.UpdateLanguage(new Languages { Name = "L" + Tag }, 1);
            Assert.Contains(service.GetAllEthnicities(), e => e.Id == ethnicity);
            Assert.Contains(service.GetAllLanguages(), l => l.Id == language);
            var client = NewUser(NewRole(RoleType.Client), "Dc", edit: u => { u.Ethnicities.Add(new Ethnicity { Id = ethnicity }); u.Languages.Add(new Languages { Id = language }); });
            Assert.Equal(ethnicity, service.GetEthnicitiesByUserId(client).Single().Id);
            Assert.Equal(language, service.GetLanguagesByUserId(client).Single().Id);

            int[] disabilities;
            using (var db = TestDatabase.Create())
            {
                var type = new DisabilityTypeEntity { Value = "US" };
                var added = new[] { "Mobility", "Vision" }.Select(n => new DisabilityEntity { Name = n, Type = type }).ToList();
                db.Disabilities.AddRange(added);
                db.SaveChanges();
                disabilities = added.Select(d => d.Id).ToArray();
            }
            service.UpdateDisability(client, disabilities[0], false);
            Assert.Null(service.GetPrimaryDisability(client));
            service.UpdateDisability(client, disabilities[1], true);
            Assert.Equal(disabilities[1], service.GetPrimaryDisability(client).PrimaryDisabilityId);
            service.DeleteDisability(client, disabilities[0]);
            Assert.Equal("Vision", service.GetUserDisabilities(client).Single().Name);
        }

        [Fact]
        public void ReplacesStaffTrainingAndKeepsItsParts()
        {
            var staff = NewUser(NewRole(RoleType.Staff), "Tr");
            service.UpdateStaffTraining(new StaffTraining { UserId = staff }, 1);
            var other = service.UpdateOtherTraining(new OtherTraining { UserId = staff, Details = "First aid", DateCompleted = DateTime.Today }, 1);
            service.UpdateHealthTraining(new HealthTraining { UserId = staff, Details = "Level 2", DateStarted = DateTime.Today, DateCompleted = DateTime.Today }, 1);
            service.UpdateFurtherTraining(new FurtherTraining { UserId = staff, Details = "Lifting", DateCompleted = DateTime.Today }, 1);
            Assert.Equal(other, service.UpdateOtherTraining(new OtherTraining { Id = other, UserId = staff, Details = "First aid 2", DateCompleted = DateTime.Today }, 1));

            var training = service.GetStaffTraining(staff);
            Assert.Equal("First aid 2", training.OtherTraining.Single().Details);
            Assert.Single(training.HealthTraining);
            Assert.Single(training.FurtherTraining);
            // The record is replaced whole: its parts go with it.
            service.UpdateStaffTraining(new StaffTraining { UserId = staff }, 1);
            Assert.Empty(service.GetStaffTraining(staff).OtherTraining);
        }

        [Fact]
        public void KeepsTaxiAboutMeAndHouses()
        {
            var client = NewUser(NewRole(RoleType.Client), "Tx");
            var company = service.UpdateTaxiCompany(new TaxiCompany { Name = "Cabs" + Tag }, 1);
            Assert.Equal(company, service.UpdateTaxiCompany(new TaxiCompany { Id = company, Name = "Blue Cabs" + Tag }, 1));
            Assert.Contains(service.GetAllTaxiCompanies(), c => c.Name == "Blue Cabs" + Tag);
            service.UpdateTaxiInformation(new TaxiInformation { UserId = client, AccountNumber = "A1", TaxiCompanyId = company }, 1);
            Assert.Equal("Blue Cabs" + Tag, service.GetAllTaxiInformation(client).Single().TaxiCompany.Name);

            service.UpdateAboutMe(new AboutMe { UserId = client, HopesAndAmbitions = "Travel" }, 1);
            service.UpdateAboutMe(new AboutMe { UserId = client, HopesAndAmbitions = "Work" }, 1);
            Assert.Equal("Work", service.GetAboutMe(client).HopesAndAmbitions);

            service.AddClientHouse(new House { Name = "Rata" + Tag });
            service.AddClientHouse(new House { Name = "Kowhai" + Tag });
            var kowhai = service.GetClientHouses().Single(h => h.Name == "Kowhai" + Tag).Id;
            Assert.Equal("Kowhai" + Tag, service.GetHouse(kowhai).Name);
            Assert.True(service.DeleteHouse(kowhai));
            Assert.Null(service.GetHouse(kowhai));
        }

        [Fact]
        public void SchedulesTheNextStaffReview()
        {
            var staff = NewUser(NewRole(RoleType.Staff), "Sr");
            var first = service.GetStaffReviewsByUser(staff).Single();
            first.CompletedDate = new DateTime(2026, 2, 6);
            service.UpdateStaffReview(first);

            // Completing the 30-day review books the next one (start + 2 months).
            var next = service.GetStaffReviewsByUser(staff).Single(r => r.Id != first.Id);
            Assert.Equal(StaffReviewType.Sixty, next.ReviewType);
            Assert.Equal(new DateTime(2026, 3, 5), next.ReviewDate);
            Assert.Contains(service.GetStaffReviews(staff, 1), r => r.Id == next.Id);
            Assert.Contains(service.GetAllStaffReviews(), r => r.Id == next.Id);

            // A resident without reviews gets one from CalculateStaffReviews; one without a start date is passed over.
            var resident = NewUser(NewRole(RoleType.Client | RoleType.Resident), "Rs");
            var undated = NewUser(NewRole(RoleType.Client | RoleType.Resident), "Ru");
            using (var db = TestDatabase.Create()) { db.Users.Find(undated).EmploymentStartDate = null; db.SaveChanges(); }
            Assert.True(service.CalculateStaffReviews() >= 1);
            Assert.Single(service.GetStaffReviewsByUser(resident));
            Assert.Empty(service.GetStaffReviewsByUser(undated));
        }

        [Fact]
        public void KeepsProgressNotes()
        {
            var staffRole = NewRole(RoleType.Staff | RoleType.SupportWorker);
            var worker = NewUser(staffRole, "Pn");
            var client = NewUser(NewRole(RoleType.Client), "Pk");
            Book(client, worker, DateTime.Today.AddHours(1));
            ProgressNote Note(string text, ProgressNotesViewStatus status) => new ProgressNote { UserId = client, AuthorId = worker, Note = text, Date = new DateTime(2026, 12, 10), ViewStatus = status };

            Assert.Equal(-1, service.UpdateNote(Note("", ProgressNotesViewStatus.Neither), worker));
            var first = service.UpdateNote(Note("Went shopping", ProgressNotesViewStatus.Neither), worker);
            var second = service.UpdateNote(Note("Cooked dinner", ProgressNotesViewStatus.FollowUpRequired), worker);
            var saved = service.GetProgressNotes(client).Single(n => n.Id == first);
            // A new note repeating a saved one is skipped; an edit is saved.
            Assert.Equal(0, service.UpdateNote(new ProgressNote { UserId = client, AuthorId = worker, Note = saved.Note, Date = saved.Date }, worker));
            saved.Note = "Went shopping and to a cafe";
            Assert.Equal(first, service.UpdateNote(saved, worker));
            using (var db = TestDatabase.Create())
                Assert.Equal(client, db.Audits.First(a => a.ObjectId == first && a.AuditObject == Shared.Enums.General.AuditObject.Progress_Note).ClientId);

            Assert.Equal(new[] { second }, service.GetProgressNotesByAmount(client, 0, 1).Select(n => n.Id));
            Assert.Equal(new[] { first }, service.GetProgressNotesByAmount(client, 1, 5).Select(n => n.Id));
            Assert.Equal(2, service.GetNotesByAuthor(worker).Count);
            Assert.Contains(service.GetProgressNotesByDate(DateTime.Today, DateTime.Today.AddDays(1)), n => n.Id == first);
            // A support worker sees read-only and plain notes only.
            Assert.Equal(new[] { first }, service.GetNotesByPermission(staffRole, worker, DateTime.Today, DateTime.Today.AddDays(1)).Select(n => n.Id));
            service.DeleteNote(second);
            Assert.Equal(new[] { first }, service.GetProgressNotes(client).Select(n => n.Id));
        }

        [Fact]
        public void KeepsRoutinesAndExpenses()
        {
            var client = NewUser(NewRole(RoleType.Client), "Rt");
            var breakfast = service.UpdateRoutine(new Routine { UserId = client, Note = "Breakfast" });
            var shower = service.UpdateRoutine(new Routine { UserId = client, Note = "Shower" });
            Assert.Equal(breakfast, service.UpdateRoutine(new Routine { Id = breakfast, UserId = client, Note = "Breakfast and meds" }));
            service.DeleteRoutine(shower);
            Assert.Equal("Breakfast and meds", service.GetRoutines(client).Single().Note);
            Assert.Equal(breakfast, service.GetRoutine(client).Single().Id);

            var expense = service.UpdateExpense(new Expense { UserId = client, Description = "Bus", Amount = 12.5f, Date = DateTime.Today, DateCreated = DateTime.Today });
            Assert.Equal(expense, service.UpdateExpense(new Expense { Id = expense, UserId = client, Description = "Bus", Amount = 12.5f, ApprovedAmount = 12.5f, Date = DateTime.Today, DateCreated = DateTime.Today }));
        }

        [Fact]
        public void KeepsGoalsAndTheirPercentages()
        {
            var client = NewUser(NewRole(RoleType.Client), "Gl");
            var goal = service.UpdateGoal(new Goal { UserId = client, Value = "Get a job", Steps = new List<GoalStep> { new GoalStep { StepOrder = 1, Step = "Write CV" } } }, 1);
            Assert.Equal(goal, service.UpdateGoal(new Goal { Id = goal, UserId = client, Value = "Get a paid job" }, 1));
            var done = service.GetGoalById(goal).Steps.Single();
            done.Status = GoalStepStatus.Completed;
            service.UpdateGoalSteps(done, 1);
            service.UpdateGoalSteps(new GoalStep { GoalId = goal, StepOrder = 2, Step = "Apply" }, 1);
            var dropped = service.UpdateGoalSteps(new GoalStep { GoalId = goal, StepOrder = 3, Step = "Interview" }, 1);
            service.DeleteGoalStep(dropped);

            service.SetAllGoalPercentages();
            var read = service.GetGoalById(goal);
            Assert.Equal("Get a paid job", read.Value);
            Assert.Equal(50, read.Percentage);
            Assert.Equal(goal, service.GetGoalsByUser(client).Single().Id);
            Assert.Contains(service.GetGoals(), g => g.Id == goal);
        }

        [Fact]
        public void SavesSilPlansWithTheirSafetyPlans()
        {
            var client = NewUser(NewRole(RoleType.Client), "Sp");
            var plan = new SILActionPlan { UserId = client, HopesAndAmbitions = "Travel", DateCreated = DateTime.Today, DateModified = DateTime.Today, SafetyPlan = null };
            plan.Id = service.UpdateSILActionPlan(plan, 1);
            // A plan saved first without a safety plan gets one on a later save.
            plan.SafetyPlan = new SafetyPlan { ActionPlanId = plan.Id, InCaseOfEmergency = "111" };
            Assert.Equal(plan.Id, service.UpdateSILActionPlan(plan, 1));
            Assert.Equal("111", service.GetSafetyPlan(plan.Id).InCaseOfEmergency);

            plan.HopesAndAmbitions = "Travel far";
            plan.SafetyPlan = new SafetyPlan { ActionPlanId = plan.Id, InCaseOfEmergency = "Call the coordinator" };
            Assert.Equal(plan.Id, service.UpdateSILActionPlan(plan, 1));
            var read = service.GetSILActionPlans(client).Single();
            Assert.Equal("Travel far", read.HopesAndAmbitions);
            Assert.Equal("Call the coordinator", read.SafetyPlan.InCaseOfEmergency);
            Assert.Equal(plan.Id, service.GetActionPlans(client).Single().Id);
        }

        [Fact]
        public void FindsAudits()
        {
            var author = NewUser(NewRole(RoleType.Staff), "Au");
            var client = NewUser(NewRole(RoleType.Client), "Ak");
            var contact = service.UpdateNextOfKin(new NextOfKin { UserId = client, FirstName = "Dad" }, author);

            Assert.Contains(service.GetAuditsByUser(client), a => a.ObjectId == contact);
            Assert.Contains(service.GetAuditsByUser(author), a => a.ObjectId == contact);
            Assert.Contains(service.GetAuditsById(client), a => a.AuditType == Shared.Enums.General.AuditType.Add);
            Assert.Contains(service.GetAuditsByString(" Au" + Tag + " "), a => a.ObjectId == contact);
        }

        [Fact]
        public void TestFunctionReachesTheDatabase()
        {
            Assert.True(service.TestFunction());
        }
    }
}

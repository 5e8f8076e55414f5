using System;
using System.Linq;
using System.ServiceModel;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Settings;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class AccessServiceTests
    {
        private readonly AccessService _service = new AccessService();

        public AccessServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        // A user with a login "name", a role of that rank and a password set through the service.
        private int NewUser(string name, int rank = 1, bool canImpersonate = false, DateTime? terminated = null, string token = null)
        {
            using (var db = TestDatabase.Create())
            {
                var user = new UserEntity
                {
                    UserId = name.Substring(0, Math.Min(10, name.Length)), FirstName = name, TerminationDate = terminated,
                    Role = new RoleEntity { Value = name, Rank = rank, AdministrationPermissions = new AdministrationPermissionsEntity { CanImpersonate = canImpersonate } },
                    Login = new LoginEntity { Username = name, Password = "x", ImpersonationToken = token }
                };
                db.Users.Add(user);
                db.SaveChanges();
                _service.SetPassword(user.Id, "pw-" + name, false);
                return user.Id;
            }
        }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void SignsInByPasswordKeyAndPin()
        {
            var name = Unique("ac1");
            var id = NewUser(name);
            var user = _service.AuthenticatePCUser(name, "pw-" + name, "3.1");
            Assert.Equal(id, user.Id);
            Assert.Equal("3.1", user.Login.PCVersion);
            Assert.Null(_service.AuthenticatePCUser(name, "wrong", "3.1"));

            var pin = new Random().Next(100000, int.MaxValue);
            _service.UpdateKey(id, "key-" + name);
            _service.UpdatePin(id, pin);
            Assert.Equal(id, _service.AuthenticateKey("key-" + name).Id);
            Assert.Equal(id, _service.AuthenticateKeyEntity("key-" + name).Id);
            Assert.Equal(id, _service.AuthenticatePin(pin).Id);
            Assert.Equal(pin.ToString(), _service.GetPin(id));
        }

        [Fact]
        public void TerminatedBeforeTodayGetsFaultButNotOnTheDay()
        {
            var gone = Unique("gone");
            NewUser(gone, terminated: DateTime.Today.AddDays(-1));
            Assert.Throws<FaultException<TerminatedUserException>>(() => _service.AuthenticatePCUser(gone, "pw-" + gone, "1"));

            var leaving = Unique("leav");
            NewUser(leaving, terminated: DateTime.Today);
            Assert.NotNull(_service.AuthenticatePCUser(leaving, "pw-" + leaving, "1"));
        }

        [Fact]
        public void ImpersonatesOnlyWithPermissionAndRank()
        {
            var admin = Unique("adm");
            var staff = Unique("stf");
            var adminId = NewUser(admin, 10, true, token: "tok-" + admin);
            var staffId = NewUser(staff, 1, true, token: "tok-" + staff);

            Assert.Equal(staffId, _service.GetUserImpersonationToken("tok-" + staff).Id);
            Assert.Equal(staffId, _service.AuthenticateImpersonationPCUser(admin + "/tok-" + staff, "pw-" + admin).Id);
            Assert.Null(_service.AuthenticateImpersonationPCUser(admin + "/tok-" + staff, "wrong"));
            Assert.Equal(staffId, _service.AuthenticateImpersonationMobileUser(adminId, "tok-" + staff).Id);
            // Lower rank, and no permission to impersonate.
            Assert.Null(_service.AuthenticateImpersonationMobileUser(staffId, "tok-" + admin));
            var plain = NewUser(Unique("pln"), 10);
            Assert.Null(_service.AuthenticateImpersonationMobileUser(plain, "tok-" + staff));
        }

        [Fact]
        public void StoresPasswordsHashedAndChecksOtherUsernames()
        {
            var name = Unique("ac3");
            var id = NewUser(name);
            Assert.True(_service.UpdatePassword(id, "temp", true));
            var login = _service.GetLoginsByUserId(id);
            Assert.NotEqual("temp", login.Password);
            Assert.True(login.UsingTempPassword);
            Assert.NotNull(_service.AuthenticatePCUser(name, "temp", "1"));
            Assert.Equal("", _service.GetPin(id));

            Assert.False(_service.CheckUsername(id, name));
            Assert.True(_service.CheckUsername(id + 1000000, name));
        }

        [Fact]
        public void UpdateLoginOverwritesAndAudits()
        {
            var admin = NewUser(Unique("aud"));
            var id = NewUser(Unique("ac4"));
            var login = _service.GetLoginsByUserId(id);
            login.Username = Unique("ren");

            Assert.Equal(id, _service.UpdateLogin(login, admin, true));
            var user = _service.GetLogins().Single(u => u.Id == id);
            Assert.Equal(login.Username, user.Login.Username);
            Assert.True(user.IsTestUser);
            using (var db = TestDatabase.Create())
            {
                var audit = db.Audits.Include("AuditEdits").Single(a => a.UserId == admin && a.ObjectId == id);
                Assert.Equal(AuditObject.AccountInformation, audit.AuditObject);
                Assert.Equal(AuditType.Modified, audit.AuditType);
                Assert.Contains(audit.AuditEdits, e => e.PropertyName == "Username" && e.NewValue == login.Username);
            }
        }

        [Fact]
        public void NewMobileReplacesThoseWithItsPhoneId()
        {
            var id = NewUser(Unique("ac5"));
            var phone = Unique("ph");
            _service.UpdateMobile(new Mobile { LoginId = id, PhoneId = phone, Pin = "1111" });
            var second = _service.UpdateMobile(new Mobile { LoginId = id, PhoneId = phone, Pin = "2222" });

            Assert.Equal(second, _service.GetMobiles(id).Single().Id);
            Assert.Equal(second, _service.GetMobile(phone).Id);
            Assert.Equal("2222", _service.GetPinByMobile(phone));
            Assert.Equal("", _service.GetPinByMobile(Unique("none")));
        }

        [Fact]
        public void MaintenanceBannerFollowsTheMaintenanceRange()
        {
            _service.CreateDatabase();
            using (var db = TestDatabase.Create())
            {
                var range = new DateRangeEntity { Type = DateRangeType.MaintenanceMode, StartDate = DateTime.Now.AddHours(-1), EndDate = DateTime.Now.AddHours(1) };
                db.DateRanges.Add(range);
                db.SaveChanges();
                var active = _service.GetMaintenanceMode();
                Assert.Equal(MaintenanceMode.Active, active.MaintenanceMode);
                Assert.Equal("In Maintenance Until " + range.EndDate.ToString("f"), active.Message);

                range.StartDate = DateTime.Now.AddDays(1);
                range.EndDate = DateTime.Now.AddDays(2);
                db.SaveChanges();
                Assert.Equal(MaintenanceMode.Scheduled, _service.GetMaintenanceMode().MaintenanceMode);

                range.StartDate = DateTime.Now.AddDays(-2);
                range.EndDate = DateTime.Now.AddDays(-1);
                db.SaveChanges();
                var over = _service.GetMaintenanceMode();
                Assert.Equal(MaintenanceMode.None, over.MaintenanceMode);
                Assert.Null(over.Message);
            }
        }
    }
}

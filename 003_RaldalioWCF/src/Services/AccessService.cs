/*
 * Serves account access over WCF: it reports the maintenance window, registers mobile devices,
 * updates login keys, PINs and passwords, and authenticates users by password, key, PIN or
 * impersonation token. Each method opens its own context from DbContextFactory and disposes it
 * before returning, so no state carries between calls, and Mapper turns entities into contract
 * types. The impersonation paths build on the other methods: AuthenticateImpersonationPCUser first
 * checks the caller with AuthenticatePCUser, and then loads the target with
 * GetUserImpersonationToken. Both impersonation methods drop the result when the caller's role
 * rank is lower than the target's, or when the caller lacks CanImpersonate.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Entity.Items.Settings;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Settings;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Security;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// PerCall gives each request a fresh instance, which is why the class keeps no fields and
    /// every method works on its own short-lived context.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class AccessService : IAccessContract
    {
        /// <summary>
        /// The status comes from the single MaintenanceMode date range; when the window has already
        /// ended, mode, message and colour keep their defaults.
        /// </summary>
        public MaintenanceInformation GetMaintenanceMode()
        {
            MaintenanceInformation maintenanceInformation = new MaintenanceInformation();

            using (var ctx = DbContextFactory.Create())
            {
                // Start and End are read by two separate queries on the same row, and
                // SingleOrDefault throws if more than one MaintenanceMode range exists.
                maintenanceInformation.Start = ctx.DateRanges.SingleOrDefault(p => p.Type == DateRangeType.MaintenanceMode).StartDate;
                maintenanceInformation.End = ctx.DateRanges.SingleOrDefault(p => p.Type == DateRangeType.MaintenanceMode).EndDate;

                // Both comparisons are strict, so exactly Start or End is not Active; with Start
                // 10:00 and End 12:00, 11:00 gives Active, 09:00 gives Scheduled and 13:00 leaves
                // the defaults.
                if (DateTime.Now > maintenanceInformation.Start && DateTime.Now < maintenanceInformation.End)
                {
                    maintenanceInformation.MaintenanceMode = MaintenanceMode.Active;

                    // The "f" pattern formats the time as full date plus short time in the current
                    // culture.
                    maintenanceInformation.Message = "In Maintenance Until " + maintenanceInformation.End.ToString("f");
                    // The colour travels as an ARGB int, which the client can turn back into a
                    // Color.
                    maintenanceInformation.Color = Color.Red.ToArgb();
                }
                else if (maintenanceInformation.Start > DateTime.Now)
                {
                    maintenanceInformation.MaintenanceMode = MaintenanceMode.Scheduled;

                    maintenanceInformation.Message = "Scheduled Maintenance at " + maintenanceInformation.Start.ToString("f");
                    maintenanceInformation.Color = Color.Orange.ToArgb();
                }
            }

            return maintenanceInformation;
        }

        public List<Mobile> GetMobiles(int userId)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // The first ToList brings the entities into memory so that Mapper.MapMobile runs
                // in .NET; LINQ to Entities could not translate that call into SQL.
                return ctx.Mobiles.Where(p => p.LoginId == userId).ToList().Select(p => Mapper.MapMobile(p)).ToList();
            }
        }

        public Mobile GetMobile(string mobileId)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // The lookup is by PhoneId, the device string, not by the numeric Id.
                return Mapper.MapMobile(ctx.Mobiles.SingleOrDefault(p => p.PhoneId == mobileId));
            }
        }

        public int UpdateMobile(Mobile mobile)
        {
            MobileEntity mobileEntity = Mapper.MapMobile(mobile);

            using (var ctx = DbContextFactory.Create())
            {
                // Id 0 marks a new device: the code removes rows with the same PhoneId before
                // adding the new one, so after the save only one row holds that PhoneId. The
                // removal and the insert commit in the same SaveChanges.
                if (mobileEntity.Id == 0)
                {
                    List<MobileEntity> mobilesWithSamePhoneId = ctx.Mobiles.Where(p => p.PhoneId == mobile.PhoneId).ToList();
                    ctx.Mobiles.RemoveRange(mobilesWithSamePhoneId);

                    ctx.Mobiles.Add(mobileEntity);
                }
                else
                {
                    // Attaching as Modified writes every mapped column, so any field left unset on
                    // the incoming Mobile overwrites the stored value.
                    ctx.Entry(mobileEntity).State = EntityState.Modified;
                }

                ctx.SaveChanges();
            }

            // After SaveChanges, EF fills in the generated key of an added entity, so the caller
            // gets the new Id.
            return mobileEntity.Id;
        }

        /// <summary>
        /// Returns true when a different login already uses the name; excluding id lets a login
        /// keep its own name, so login 5 checking its current username gets false.
        /// </summary>
        public bool CheckUsername(int id, string username)
        {
            using (var ctx = DbContextFactory.Create())
            {
                return ctx.Logins.Any(p => p.Username == username && p.LoginId != id);
            }
        }

        /// <summary>
        /// Only an existing login (nonzero LoginId) is written; for 0 nothing is saved and 0 is
        /// returned.
        /// </summary>
        public int UpdateLogin(Login login, int auditUserId, bool isTestUser = false)
        {           
            LoginEntity loginEntity = Mapper.MapLogin(login);

            using (var ctx = DbContextFactory.Create())
            {
                if (loginEntity.LoginId != 0)
                {
                    // The user row is found by Id equal to the LoginId, so the two share the same
                    // id value.
                    ctx.Users.SingleOrDefault(p => p.Id == login.LoginId).IsTestUser = isTestUser;

                    // AsNoTracking reads the stored row without attaching it, so loginEntity,
                    // which has the same key, can still be attached below. The Clone is the
                    // before-state passed to the audit.
                    LoginEntity preChanges = ctx.Logins.AsNoTracking().SingleOrDefault(p => p.LoginId == login.LoginId).Clone();

                    ctx.Entry(loginEntity).State = EntityState.Modified;
                    // The IsTestUser flag and the login changes commit in this one save, and only
                    // then does the audit record the before and after values.
                    ctx.SaveChanges();

                    AuditTrail.Audit(ctx, auditUserId, loginEntity.LoginId, loginEntity.LoginId, loginEntity.LoginId, AuditObject.AccountInformation, AuditType.Modified, preChanges, loginEntity);
                }

                return loginEntity.LoginId;
            }
        }

        /// <summary>
        /// Returns null for an unknown username or a wrong password; it throws a FaultException
        /// only when the user exists and is terminated.
        /// </summary>
        public User AuthenticatePCUser(string username, string password, string version)
        {
            User user = null;
            using (var ctx = DbContextFactory.Create())
            {
                // The permission collections are eager-loaded so that Mapper can read them after
                // the context is disposed; FirstOrDefault takes the first user if several share
                // the username.
                UserEntity usere = ctx.Users.Include(p => p.Login).Include(p => p.PhotoId).Include(p => p.Role).Include(p => p.Parent)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .Include(p => p.LeaveBalances)
                    .Include(p => p.HumanResources)
                    .FirstOrDefault(u => u.Login.Username == username);
                if (usere != null)
                {
                    // A null or MinValue termination date counts as not terminated; because the
                    // comparison is <=, a user whose termination date is today can still sign in.
                    if (usere.TerminationDate == null || usere.TerminationDate == DateTime.MinValue || DateTime.Today <= usere.TerminationDate)
                    {
                        if (PasswordStorage.VerifyPassword(password, usere.Login.Password))
                        {
                            // "IMPERSONATE" is the value AuthenticateImpersonationPCUser passes;
                            // it skips recording a PC version, but LastLoggedIn is still stamped.
                            if (version != "IMPERSONATE")
                                usere.Login.PCVersion = version;
                            usere.Login.LastLoggedIn = DateTime.Now;
                            ctx.SaveChanges();

                            user = Mapper.MapUser(usere, null, false, false, false, false, true, false, false);
                        }
                    }
                    else
                        throw new FaultException<TerminatedUserException>(new TerminatedUserException { Message = "This user has been terminated. If this is incorrect contact an administrator" });
                }
            }

            return user;
        }

        /// <summary>
        /// Matches Login.Key in SQL with the role permissions loaded; more than one user with the
        /// same key throws.
        /// </summary>
        public User AuthenticateKey(string key)
        {
            using (var ctx = DbContextFactory.Create())
            {
                return Mapper.MapUser(ctx.Users
                    .Include(p => p.Login)
                    .Include(p => p.Login.Mobiles)
                    .Include(p => p.Role)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .SingleOrDefault<UserEntity>(p => p.Login.Key == key));
            }
        }

        /// <summary>
        /// Unlike AuthenticateKey, this loads and maps every user that has a login through
        /// GetLogins and then finds the key in memory.
        /// </summary>
        public User AuthenticateKeyEntity(string key)
        {
            using (var ctx = DbContextFactory.Create())
            {
                return GetLogins().SingleOrDefault(p => p.Login.Key == key);
            }
        }

        /// <summary>
        /// impersonatedUser holds the user loaded by LoggedInUserId, and user holds the account
        /// that owns the token; the rank check compares the two.
        /// </summary>
        public User AuthenticateImpersonationMobileUser(int LoggedInUserId, string impersonationToken)
        {
            User user = null;
            User impersonatedUser = null;

            using (var ctx = DbContextFactory.Create())
            {
                impersonatedUser = Mapper.MapUser(ctx.Users.Include(p => p.Login).Include(p => p.PhotoId).Include(p => p.Role).Include(p => p.Parent)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .Include(p => p.LeaveBalances)
                    .FirstOrDefault(u => u.Id == LoggedInUserId));
            }

            // The token lookup opens its own context after the first one is disposed.
            user = GetUserImpersonationToken(impersonationToken);
            // If no user has the token, null comes back. Otherwise the result is cleared when the
            // caller's rank is lower, for example rank 2 against 3.
            if (user != null)
            {
                //User not allowed to impersonate
                if (impersonatedUser.Role.Rank < user.Role.Rank || !impersonatedUser.Role.AdministrationPermissions.CanImpersonate)
                    user = null;
            }

            return user;
        }

        /// <summary>
        /// The username may take the form "caller/target". For "admin/clerk", the slash is at index
        /// 5, Substring(5, 6) gives "/clerk", Remove(0, 1) gives "clerk", and loggedUsername
        /// becomes "admin". With no slash, both names are the full input.
        /// </summary>
        public User AuthenticateImpersonationPCUser(string username,string password)
        {
            User user = null;
            User impersonatedUser = null;
            var impersonatedUsername = username;
            var loggedUsername = username;
            string seperator = @"/";
            if (username.Contains(seperator))
            {
                var splitPosition = username.IndexOf(seperator);
                if (splitPosition != -1)
                {
                    var lengthOfImpersonatedName = impersonatedUsername.Length - splitPosition;
                    impersonatedUsername = impersonatedUsername.Substring(splitPosition, lengthOfImpersonatedName);
                    impersonatedUsername = impersonatedUsername.Remove(0, 1);
                    loggedUsername = loggedUsername.Remove(splitPosition);
                }
            }
 
            // The password is checked against the caller's account; a terminated caller gets the
            // fault thrown by AuthenticatePCUser.
            impersonatedUser = AuthenticatePCUser(loggedUsername, password, "IMPERSONATE");
            if (impersonatedUser != null)
            {                
                // The text after the slash goes to GetUserImpersonationToken, so it is matched
                // against Login.ImpersonationToken and not against Username.
                user = GetUserImpersonationToken(impersonatedUsername);
                if (user != null)
                {
                    //User not allowed to impersonate
                    if (impersonatedUser.Role.Rank < user.Role.Rank || !impersonatedUser.Role.AdministrationPermissions.CanImpersonate)
                        user = null;
                }
            }
            
            return user;
        }

        /// <summary>
        /// Mapping uses the same flag set as AuthenticatePCUser; a token shared by more than one
        /// login throws.
        /// </summary>
        public User GetUserImpersonationToken(string Token)
        {
            using (var ctx = DbContextFactory.Create())
            {
                return Mapper.MapUser(ctx.Users.Include(p => p.Login)
                    .Include(p => p.Login.Mobiles)
                    .Include(p => p.Role)
                    .Include(p => p.Parent)
                    .Include(p => p.HumanResources)
                    .Include(p => p.Role.AdministrationPermissions)
                    .Include(p => p.Role.GeneralPermissions)
                    .Include(p => p.Role.FormPermissions)
                    .Include(p => p.Role.RosterPermissions)
                    .Include(p => p.Role.UserPermissions)
                    .Include(p => p.Role.ServicePermissions)
                    .Include(p => p.Role.DocumentPermissions)
                    .Include(p => p.Role.PersonalPlanPermissions)
                    .Include(p => p.LeaveBalances)
                    .SingleOrDefault(p => p.Login.ImpersonationToken == Token), null, false, false, false, false, true, false, false);
            }
        }

        /// <summary>
        /// Overwrites the stored key that AuthenticateKey and AuthenticateKeyEntity match against.
        /// </summary>
        public bool UpdateKey(int id, string key)
        {
            using (var ctx = DbContextFactory.Create())
            {
                ctx.Logins.SingleOrDefault(u => u.LoginId == id).Key = key;
                ctx.SaveChanges();

                return true;
            }
        }

        /// <summary>
        /// PCActive is set to the same value as usingTempPassword. The password is stored as a
        /// PasswordStorage hash, which AuthenticatePCUser later checks with VerifyPassword.
        /// </summary>
        public bool UpdatePassword(int id, string password, bool usingTempPassword)
        {
            using (var ctx = DbContextFactory.Create())
            {
                LoginEntity login = ctx.Logins.SingleOrDefault(u => u.LoginId == id);
                login.PCActive = usingTempPassword;
                login.Password = PasswordStorage.CreateHash(password);
                login.UsingTempPassword = usingTempPassword;
                ctx.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// The integer PIN must belong to a single login; a duplicate PIN makes SingleOrDefault
        /// throw.
        /// </summary>
        public User AuthenticatePin(int pin)
        {
            using (var ctx = DbContextFactory.Create())
            {
                return Mapper.MapUser(ctx.Users.Include(p => p.Login).SingleOrDefault<UserEntity>(p => p.Login.Pin == pin));
            }
        }

        public bool UpdatePin(int id, int pin)
        {
            using (var ctx = DbContextFactory.Create())
            {
                ctx.Logins.SingleOrDefault(u => u.LoginId == id).Pin = pin;
                ctx.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Unlike UpdatePassword, this goes through the user row with Single, so an unknown id
        /// throws, and it leaves PCActive unchanged.
        /// </summary>
        public void SetPassword(int id, string password, bool usingTempPassword)
        {
            using (var ctx = DbContextFactory.Create())
            {
                UserEntity usere = ctx.Users.Include(p => p.Login).Single(p => p.Id == id);
                string k = PasswordStorage.CreateHash(password);
                usere.Login.Password = k;
                usere.Login.UsingTempPassword = usingTempPassword;
                ctx.SaveChanges();
            }
        }

        public List<User> GetLogins()
        {
            using (var ctx = DbContextFactory.Create())
            {
                // Only users that have a login are returned; Profile, Address and NextOfKin are
                // loaded so that the full mapping has them.
                return ctx.Users.Include(p => p.Login).Include(p => p.Login.Mobiles).Include(p => p.Role).Include(p => p.Profile).Include(p => p.Address).Include(p => p.NextOfKin).Where(p => p.Login != null).ToList().Select(p => Mapper.MapUser(p)).ToList();
            }
        }

        public Login GetLoginsByUserId(int userId)
        {
            using (var ctx = DbContextFactory.Create())
            {
                // The whole user is mapped, and only its Login is returned.
                return Mapper.MapUser(ctx.Users.Include(p => p.Login).SingleOrDefault(p => p.Id == userId)).Login;
            }
        }

       

        /// <summary>
        /// userId is compared with LoginId; the result is an empty string when there is no such
        /// login or its PIN has no value.
        /// </summary>
        public string GetPin(int userId)
        {
            string pin = string.Empty;

            using (var ctx = DbContextFactory.Create())
            {
                LoginEntity login = ctx.Logins.SingleOrDefault(p => p.LoginId == userId);
                if (login != null)
                {
                    if (login.Pin.HasValue)
                        pin = login.Pin.ToString();
                }

                return pin;
            }
        }

        /// <summary>
        /// The mobile PIN is a string stored on the device row, separate from the integer PIN on
        /// the login; an unknown device gives an empty string.
        /// </summary>
        public string GetPinByMobile(string mobileId)
        {
            string pin = string.Empty;

            using (var ctx = DbContextFactory.Create())
            {
                MobileEntity mobile = ctx.Mobiles.SingleOrDefault(p => p.PhoneId == mobileId);
                if (mobile != null && mobile.Pin != null)
                    pin = mobile.Pin;

                return pin;
            }
        }

        public void CreateDatabase()
        {
            using (var ctx = DbContextFactory.Create())
            {
                UserEntity masterUser = ctx.Users.SingleOrDefault(p => p.Id == 2);
            }

        }
    }
}

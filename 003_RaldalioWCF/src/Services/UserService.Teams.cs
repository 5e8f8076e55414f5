/*
 * Reads and saves teams, team types, team membership and users, and deletes houses and users. Each
 * public method opens its own context from DbContextFactory, converts between contract objects and
 * entities with Mapper, and, for most saves, records the action through AuditTrail after
 * SaveChanges. Saves follow one pattern: an Id of zero adds a new row; any other Id reads an
 * untracked copy for the audit, then attaches the incoming mapped entity as Modified. For an
 * existing user, UpdateUser saves the user first and then calls helpers that replace related rows,
 * each in its own context and its own SaveChanges. EditUser checks a changed UserId before it
 * hands the user to UpdateUser.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Transactions;
using System.Web;
using System.Web.Security;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Exceptions;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Extensions;
using Raldalio.WCF.Security;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        #region Team Type Methods
        /// <summary>
        /// Returns every team type, mapped to contract objects; with no rows the list is empty.
        /// </summary>
        public List<TeamType> GetAllTeamTypes()
        {
            var teamTypes = new List<TeamType>();
            using (var db = DbContextFactory.Create())
            {
                var teamTypeEntities = db.TeamTypes;
                if (teamTypeEntities != null)
                {
                    // ToList runs the query before Select, so Mapper runs in memory rather than
                    // inside a LINQ to Entities query that could not translate it.
                    teamTypes = teamTypeEntities.ToList().Select((p) => Mapper.MapTeamType(p)).ToList();
                }
            }
            return teamTypes;
        }

        public List<Team> GetAllTeams(TeamType teamType)
        {
            var teamTypes = new List<Team>();
            using (var db = DbContextFactory.Create())
            {
                // The includes load members with their roles, the leader with its role, the parent
                // team and the type in one query, so Mapper can read them after the context is
                // disposed.
                var teamTypeEntities = db.Teams
                    .Include(p => p.Users)
                    .Include(p => p.Users.Select(n => n.Role))
                    .Include(p => p.Leader)
                    .Include(p => p.Leader.Role)
                    .Include(p => p.ParentTeam)
                    .Include(p => p.Type);
                if (teamTypeEntities != null)
                {
                    // All teams are loaded and mapped, whatever teamType is passed.
                    teamTypes = teamTypeEntities.ToList().Select((p) => Mapper.MapTeam(p)).ToList();
                }
            }
            return teamTypes;
        }

        /// <summary>
        /// Get Team Type details by its id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>TeamType</returns>
        public TeamType GetTeamTypeById(int id)
        {
            // If no row matches, the caller gets this empty TeamType, not null.
            var teamType = new TeamType();
            using (var db = DbContextFactory.Create())
            {
                // AsNoTracking is enough here because the entity is only read and mapped;
                // SingleOrDefault throws if more than one row had this Id.
                var teamTypeEntity = db.TeamTypes.AsNoTracking().SingleOrDefault(p => p.Id == id);
                if (teamTypeEntity != null)
                {
                    teamType = Mapper.MapTeamType(teamTypeEntity);
                }
            }

            return teamType;
        }

        /// <summary>
        /// 1. Saves TeamType item : If zero (0) id, then ADD a new item. 
        ///                       Otherwise UPDATE changes to the existing item.
        /// 2. Audits Action being taken.
        /// </summary>
        /// <param name="teamType"></param>
        /// <param name="auditUserId"></param>
        /// <returns></returns>
        public int UpdateTeamType(TeamType teamType, int auditUserId)
        {
            // will return an mapped entity with values already set based on TeamType passed.
            var entity = Mapper.MapTeamType(teamType);
            using (var db = DbContextFactory.Create())
            {
                // Check whether ID 0 or not
                if (entity.Id == 0)
                {
                    // Add item
                    db.TeamTypes.Add(entity);

                    // Save changes
                    db.SaveChanges();

                    // Audit changes
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.TeamTypes, AuditType.Add);
                }
                else
                {
                    //get existing copy
                    TeamTypeEntity existingRecord = db.TeamTypes.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    // UPDATE ENTITY
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;

                    // Save Item
                    db.SaveChanges();

                    // Audit changes
                    AuditTrail.Audit<TeamTypeEntity>(db, auditUserId, null, null, entity.Id, AuditObject.TeamTypes, AuditType.Edit, existingRecord, entity);
                }
            }
            // On the add path the database sets this Id during SaveChanges, so the caller gets the
            // new key.
            return entity.Id;
        }
        #endregion
        #region Team Methods

        /// <summary>
        /// 1. Saves Team item : If zero (0) id, then ADD a new item. 
        ///                       Otherwise UPDATE changes to the existing item.
        /// 2. Audits Action being taken.
        /// </summary>
        /// <param name="team"></param>
        /// <param name="auditUserId"></param>
        /// <returns></returns>
        public int UpdateTeam(Team team, int auditUserId)
        {
            // will return an mapped entity with values already set based on Team passed.
            var entity = Mapper.MapTeam(team);
            // Membership is cleared from the mapped entity, so UpdateTeam never writes team users;
            // UpdateTeamUsers does that.
            entity.Users.Clear();
            using (var db = DbContextFactory.Create())
            {
                // Check whether ID 0 or not
                if (team.Id == 0)
                {
                    // The type is looked up in this context so Add links the existing type row
                    // instead of inserting a copy; Single throws if team.Type.Id does not exist.
                    entity.Type = db.TeamTypes.Single(p=>p.Id==team.Type.Id);
                    // Add item
                    db.Teams.Add(entity);

                    // Save changes
                    db.SaveChanges();

                    // Audit changes
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.Team, AuditType.Add);
                }
                else
                {
                    //get existing copy
                    TeamEntity existingRecord = db.Teams.AsNoTracking().SingleOrDefault(p => p.Id == entity.Id).Clone();
                    // UPDATE ENTITY
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;

                    // Save Item
                    db.SaveChanges();

                    // Audit changes
                    AuditTrail.Audit<TeamEntity>(db, auditUserId, null, null, entity.Id, AuditObject.Team, AuditType.Edit, existingRecord, entity);
                }
            }
            // Returns the new Id after an add, or the unchanged Id after an edit.
            return entity.Id;
        }
        #endregion
        #region Team Users Methods
        /// <summary>
        /// 1. Saves NEW Users : stored in Team.Users
        /// </summary>
        /// <param name="team"></param>
        public void UpdateTeamUsers(Team team)
        {
            using (var db = DbContextFactory.Create())
            {
                // Users are included so the current membership can be compared with the incoming
                // one.
                var existingTeam = db.Teams.Include(p => p.Users).Where(s => s.Id == team.Id).FirstOrDefault();
                // The incoming members become new, detached UserEntity instances that this context
                // does not track yet.
                var teamUsers = team.Users.Select(p => Mapper.MapUser(p)).ToList();
                //Removing users differences
                var usersToRemove = existingTeam.Users.Except(teamUsers, dis => dis.Id).ToList();
                //Adding users differences
                var usersToAdd = teamUsers.Except(existingTeam.Users, dis => dis.Id).ToList();
                // Members whose Id is not in the incoming list are taken out of the tracked
                // collection. For example, current {1,2,3} and incoming {2,3,4} removes 1 and adds
                // 4.
                usersToRemove.ForEach(c=> existingTeam.Users.Remove(c));
                foreach (var u in usersToAdd)
                {
                    // Attach marks a detached user Unchanged, so SaveChanges writes only the team
                    // link and no new user row.
                    if (db.Entry(u).State == System.Data.Entity.EntityState.Detached)
                    {
                        // Role is cleared before Attach so the mapped role object is not attached
                        // along with the user.
                        u.Role = null;
                        db.Users.Attach(u);
                    }
                    existingTeam.Users.Add(u);
                }                
                // One SaveChanges writes both the removals and the additions.
                db.SaveChanges();
            }

            

        }
        #endregion

        /// <summary>
        /// Get Team people by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Team</returns>
        public Team GetTeamById(int id)
        {
            var team = new Team();
            using (var db = DbContextFactory.Create())
            {
                // Users, leader and type are loaded eagerly for Mapper; an unknown id yields an
                // empty Team rather than null.
                var teamEntity = db.Teams.Include(p => p.Users).Include(p => p.Leader).Include(p => p.Type).AsNoTracking().SingleOrDefault(p => p.Id == id);
                if (teamEntity != null)
                {
                    team = Mapper.MapTeam(teamEntity);
                }
            }

            return team;
        }

        /// <summary>
        /// Returns a team by the teammember's user id
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<Team> GetTeamsByUserId(int userId)
        {
            var teams = new List<Team>();
            using (var db = DbContextFactory.Create())
            {
                // The Any filter runs in the database, so only teams that have this user as a
                // member are loaded; if there are none, the list is empty.
                teams = db.Teams.Include(p=>p.Users).Include(p => p.Leader).Where(p => p.Users.Any(c => c.Id == userId)).ToList().Select(p => Mapper.MapTeam(p)).ToList();
            }

            return teams;
        }

        /// <summary>
        /// Deletes HouseEntity according to the id passed
        /// </summary>
        /// <param name="id">Id of the 'HouseEntity'</param>
        /// <returns>Boolean : Value specifying whether the 'HouseEntity' deletion is valid or not</returns>
        public bool DeleteHouse(int id)
        {
            using (var db = DbContextFactory.Create())
            {
                var ndo = db.Houses.SingleOrDefault(p => p.Id == id);
                // The found house is marked Deleted, and the next SaveChanges removes it; the
                // method then returns true.
                db.Entry(ndo).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();

                return true;
            }
        }

        #region DeleteUser
        /// <summary>
        /// Deletes the UserEntity according to the id passed and audits :
        /// AuditType.Delete
        /// </summary>
        /// <param name="userId">Id of the 'UserEntity'</param>
        /// <param name="auditUserId"></param>
        /// <returns>Boolean : Value specifying whether the 'UserEntity' deletion is successful or not</returns>
        public bool DeleteUser(int userId, int auditUserId)
        {
            using (var db = DbContextFactory.Create())
            {
                // Clients are included so those related rows are in the context when the user is
                // removed.
                var user = db.Users.Include(p => p.Clients).SingleOrDefault(p => p.Id == userId);

                db.Users.Remove(user);
                // A save that affects any row counts as success; the audit type then records
                // Delete or FailedDelete.
                var saved = db.SaveChanges() > 0;
                if (saved)
                {
                    AuditTrail.Audit(db, auditUserId, null, null, user.Id, AuditObject.User, AuditType.Delete);
                }
                else
                {
                    AuditTrail.Audit(db, auditUserId, null, null, user.Id, AuditObject.User, AuditType.FailedDelete);
                }

                return saved;
            }
        }

        #endregion
        #region UpdateUser
        /// <summary>
        /// 1. Saves User item : If zero (0) id, then ADD a new item.
        ///                       Otherwise UPDATE changes to the existing item.
        /// 2. Audits Action being taken :
        ///                       AuditType.Add
        ///                       AuditType.Edit
        /// </summary>
        /// <param name="user"></param>
        /// <param name="auditUserId"></param>
        /// <returns></returns>
        public int UpdateUser(User user, int auditUserId)
        {
            // The mapped entity is what gets written; the incoming user is still read for the Id,
            // role, dates and related parts.
            var entity = Mapper.MapUser(user);


            using (var db = DbContextFactory.Create())
            {
                // One exception object serves both UserId checks below; only the duplicate case
                // fills NewUserId.
                var userIdError = new UserIdException();
                // Check whether ID 0 or not
                if (user.Id == 0)
                {                    
                    // Check if userId already exists
                    if (db.Users.Any(u => u.UserId == user.UserId))
                    {
                        // The count includes the existing exact match, so it is at least 1. For
                        // example, if UserId "smith" is taken and 3 UserIds contain "smith", the
                        // suggested id is "smith3".
                        var qty = db.Users.Where(u => u.UserId.Contains(user.UserId)).Count();

                        userIdError.Message = "Duplicate UserId Already Present";
                        userIdError.NewUserId = user.UserId + qty.ToString();
                        throw new FaultException<UserIdException>(userIdError); 
                                              
                    }

                    // The start date defaults to today so the probation review below can always
                    // read EmploymentStartDate.Value.
                    if (user.EmploymentStartDate == null)
                    {
                        user.EmploymentStartDate = DateTime.Today;
                    }
                    //for NZ UserIds
                    if (user.Role.IsClient)
                    {
                        // Only client roles have their UserId checked with Is_NZ_NHI; a failure
                        // throws before anything is saved.
                        if (!WCFHelper.Is_NZ_NHI(user.UserId))
                        {
                            userIdError.Message = "User Id does not follow correct NHI Criteria";
                            throw new FaultException<UserIdException>(userIdError);
                        }
                        if (user.LeadSupportWorker != null)
                        {
                            // The lead support worker is loaded from this context so Add links the
                            // existing user and does not insert a new one.
                            entity.LeadSupportWorker = db.Users.Single(p => p.Id == user.LeadSupportWorker.Id);
                        }
                        
                    }
                    else if(EnumUtilities.HasAny(user.Role.RoleType,RoleType.ProviderUser | RoleType.ContractKPI))
                    {
                        // For roles checked with HasAny against ProviderUser or ContractKPI, the
                        // incoming UserId is replaced by GenerateContractorId.
                        entity.UserId = GenerateContractorId();
                    }
                    else
                    {
                        // Staff who are neither clients nor contractors get a 30-day probation
                        // review dated 30 days after the start date. The UserId set here is still
                        // 0, so the review is linked through the StaffReviews collection.
                        var staffReview = new StaffReviewEntity
                        {
                            UserId = user.Id,
                            ReviewType = StaffReviewType.Probation30,
                            ReviewDate = user.EmploymentStartDate.Value.AddDays(30)
                        };
                        entity.StaffReviews.Add(staffReview);

                        // Three leave balances are created, Annual, Compensation and Sick, with no
                        // amounts set here, only LastUpdated.
                        var leavePayBalance = new LeaveBalanceEntity
                        {
                            LastUpdated = DateTime.Now,
                            EntitlementId = LeaveBalanceType.Annual,

                        };

                        var leaveCommpBalance = new LeaveBalanceEntity
                        {
                            EntitlementId = LeaveBalanceType.Compensation,
                            LastUpdated = DateTime.Now,
                        };

                        var leaveSickBalance = new LeaveBalanceEntity
                        {
                            EntitlementId = LeaveBalanceType.Sick,
                            LastUpdated = DateTime.Now,
                        };

                        entity.LeaveBalances.Add(leavePayBalance);
                        entity.LeaveBalances.Add(leaveCommpBalance);
                        entity.LeaveBalances.Add(leaveSickBalance);


                    }


                    entity.EmploymentStartDate = user.EmploymentStartDate;
                    // GeneratePassword(8, 0) gives 8 characters. The regex then swaps each
                    // non-alphanumeric one for a random digit from 0 to 9, so "aB#d!fGh" could
                    // become "aB7d2fGh".
                    var password = Membership.GeneratePassword(8, 0);
                    var rnd = new Random();
                    password = Regex.Replace(password, "[^a-zA-Z0-9]",
                               m => rnd.Next(0, 10).ToString());
                    // Only this hash goes into the login, and the plain password is not stored.
                    var hashedPassword = PasswordStorage.CreateHash(password);
                    entity.RoleId = user.Role.Id;
                    // ParentId is the coordinator's Id, or null when there is no coordinator.
                    entity.ParentId = user.Coordinator != null ? user.Coordinator.Id : (int?)null;
                    // Max over int? returns null on an empty table, so the value is 1 then;
                    // otherwise it is one above the highest Id, e.g. 42 when the highest Id is 41.
                    var tempUserId = (db.Users.Max(u => (int?)u.Id) ?? 0) + 1;
                    // A login is made only when both names are present; its username is the
                    // cleaned first name followed by that number, and it is flagged as a temporary
                    // password.
                    if(entity.FirstName != null && entity.LastName != null)
                    {
                        entity.Login = new LoginEntity
                        {
                            Username = string.Join("", new[]
                                {
                                    WCFHelper.RemoveSpecialCharacters(entity.FirstName), tempUserId.ToString()

                                }),
                            Password = hashedPassword,
                            UsingTempPassword = true,
                        };
                    }
                    
                    // Ethnicities and languages are existing lookups: link them rather than add copies.
                    foreach (var ethnicity in entity.Ethnicities) db.Ethnicities.Attach(ethnicity);
                    foreach (var language in entity.Languages) db.Languages.Attach(language);
                    // Add item
                    db.Users.Add(entity);

                    // Save changes
                    db.SaveChanges();

                    // Audit changes
                    AuditTrail.Audit(db, auditUserId, null, null, entity.Id, AuditObject.User, AuditType.Add);
                }
                else
                {
                    //get existing copy to compare values for the log.
                    UserEntity existingRecord = db.Users.AsNoTracking().FirstOrDefault(usr => usr.Id == user.Id);
                    // UPDATE ENTITY
                    db.Entry(entity).State = System.Data.Entity.EntityState.Modified;

                    // Save Item
                    db.SaveChanges();

                    // Audit Action            

                    AuditTrail.Audit(db, auditUserId, null, null, user.Id, AuditObject.User, AuditType.Edit, existingRecord?.Clone(), entity);

                    // These helpers run only after the user save above, and each opens its own
                    // context and saves on its own, so a later helper failing leaves earlier saves
                    // in place.
                    if (user.HumanResources != null)
                    {
                        UpdateHumanResources(user, auditUserId);
                    }

                    if (user.Address != null)
                    {
                        UpdateAddress(user, auditUserId);
                    }
                    if (user.Profile != null)
                    {
                        UpdateProfile(user, auditUserId);
                    }

                    if (user.Contractor != null)
                    {
                        UpdateContractor(user, auditUserId);
                    }

                    // A null list leaves ethnicities untouched, while an empty list is passed on
                    // to UpdateUserEthnicities.
                    if (user.Ethnicities != null)
                    {
                        UpdateUserEthnicities(user, auditUserId);
                    }

                    if (user.Languages != null)
                    {
                        UpdateUserLanguages(user);
                    }
                }
            }
            return entity.Id;
        }
        #endregion

        #region EditUser
        /// <summary>
        /// Saves an existing user as UpdateUser does. A UserId changed from oldUserId must not be
        /// another user's and, for a client, must be a valid NHI; otherwise nothing is saved and the
        /// reason is returned. An empty string means the user was saved.
        /// </summary>
        public string EditUser(User user, int auditUserId, string oldUserId = null)
        {
            // The checks run only when the UserId changed; an unchanged id goes straight to
            // UpdateUser.
            if (user.UserId != oldUserId)
            {
                using (var db = DbContextFactory.Create())
                {
                    // The user's own row is excluded, so keeping one's own id is never reported as
                    // a duplicate.
                    if (db.Users.Any(u => u.UserId == user.UserId && u.Id != user.Id))
                    {
                        return "Duplicate UserId Already Present";
                    }
                }
                // The NHI rule applies only to client roles, as on the add path of UpdateUser.
                if (user.Role.IsClient && !WCFHelper.Is_NZ_NHI(user.UserId))
                {
                    return "User Id does not follow correct NHI Criteria";
                }
            }
            // Exceptions from UpdateUser are not caught here, so they reach the caller instead of
            // being returned as a message.
            UpdateUser(user, auditUserId);
            return string.Empty;
        }
        #endregion

        #region UpdateMyUser

        /// <summary>
        /// 1. Saves User item : If zero (0) id, then ADD a new item.
        ///                       Otherwise UPDATE changes to the existing item.
        /// 2. Audits Action being taken :
        ///                       AuditType.Add
        ///                       AuditType.Edit
        /// </summary>
        /// <param name="myUser"></param>
        /// <param name="auditUserId"></param>
        public void UpdateMyUser(MyUser myUser, int auditUserId)
        {
            using (var db = DbContextFactory.Create())
            {
                // Read untracked so it can be marked Deleted and compared in the audit without
                // clashing with the new entity added below.
                MyUserEntity oldEntity = db.MyUsers.AsNoTracking().Where(p => p.Id == myUser.Id).FirstOrDefault();
                if (oldEntity != null)
                {
                    db.Entry(oldEntity).State = System.Data.Entity.EntityState.Deleted;
                }

                if (myUser != null)
                {
                    // Delete followed by add replaces the whole row in the single SaveChanges
                    // below, instead of updating columns in place.
                    db.MyUsers.Add(Mapper.MapMyUser(myUser));
                }
                // The audit runs before SaveChanges and is given the old clone and a second,
                // freshly mapped copy of the new values.
                AuditTrail.Audit<MyUserEntity>(db, auditUserId, null, null, myUser.Id, AuditObject.MyUser, AuditType.Edit, oldEntity?.Clone(), Mapper.MapMyUser(myUser));

                // Save changes
                db.SaveChanges();
            }
        }
        #endregion

        private void UpdateContractor(User user, int auditUserId)
        {
            // Associate with entity repository before saving
            using (var db = DbContextFactory.Create())
            {
                // The contractor row is found by the user's Id, not by its own key; if none
                // exists, only the add happens.
                ContractorEntity oldEntity = db.Contractors.AsNoTracking().Where(contractor => contractor.UserId == user.Id).FirstOrDefault();
                if (oldEntity != null)
                {
                    // Marking the untracked entity Deleted attaches it, so SaveChanges removes the
                    // old row before the new one is inserted.
                    db.Entry(oldEntity).State = System.Data.Entity.EntityState.Deleted;
                }

                if (user.Contractor != null)
                {
                    db.Contractors.Add(Mapper.MapContractor(user.Contractor));
                }

                // The old clone and a newly mapped copy of user.Contractor are audited before the
                // save.
                AuditTrail.Audit<ContractorEntity>(db, auditUserId, null, null, user.Id, AuditObject.MyUser, AuditType.Edit, oldEntity?.Clone(), Mapper.MapContractor(user.Contractor));

                // Save changes
                db.SaveChanges();
            }
        }

        private void UpdateProfile(User user, int auditUserId)
        {
            // Associate with entity repository before saving
            using (var db = DbContextFactory.Create())
            {
                // This query tracks the profile and loads its user, so the entity can be marked
                // Deleted directly.
                ProfileEntity oldEntity = db.Profiles.Include(p=>p.User).Where(profile => profile.UserId == user.Id).FirstOrDefault();
                if (oldEntity != null)
                {
                    db.Entry(oldEntity).State = System.Data.Entity.EntityState.Deleted;
                }

                if (user.Profile != null)
                {
                    // The new profile is mapped from user.Profile and added, replacing the deleted
                    // one in the same SaveChanges.
                    db.Profiles.Add(Mapper.MapProfile(user.Profile));
                }

                // The audit sees the old profile clone, or null if there was none, and a
                // separately mapped copy of the new profile.
                AuditTrail.Audit<ProfileEntity>(db, auditUserId, null, null, user.Id, AuditObject.Profile, AuditType.Edit, oldEntity?.Clone(), Mapper.MapProfile(user.Profile));

                // Save changes
                db.SaveChanges();
            }
        }
    }
}

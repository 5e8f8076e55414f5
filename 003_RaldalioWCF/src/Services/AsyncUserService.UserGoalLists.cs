/*
 * Reads users and open goals for the service contract. Each method opens its own database context,
 * which is disposed when the method returns. Both methods finish their queries before returning,
 * so their results don't depend on the context afterwards. The user listing turns the caller's
 * role into a table of permission flags per target type and action, built from active role-map
 * rows. It then uses six of those Get flags to narrow the user query for Staff and Basic callers,
 * and finally fetches selected columns and copies them into User objects. The goal listing fetches
 * open goals with owner, coordinator and step details and copies them into Goal objects.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Helpers;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// Lists the users that the caller with this id and role may see. Administrator, Supervisor
        /// and any role without a case get every user. Staff and Basic get the filter for the first
        /// permission flag that is true, or no users at all.
        /// </summary>
        public async Task<List<User>> ListUsersAsync(int id, Role role)
        {
            using var DB = DbContextFactory.Create();

            var childrenIds = (await DB.Users
                .Where(u => u.ParentId == id)
                .Select(u => u.Id)
                .ToListAsync());

            // Only active rows for this role count. Each row gives eight action flags for one
            // target type and one ownership scope.
            var matchingRoles = (await DB.Set<RoleMapEntity>()
                .Where(r => r.RoleType == role && r.Active == true)
                .Select(r => new
                {
                    r.CanCreate,
                    r.CanDelete,
                    r.CanGet,
                    r.CanGetAll,
                    r.CanHardDelete,
                    r.CanRestore,
                    r.CanUndelete,
                    r.CanUpdate,
                    r.Target,
                    r.Ownership
                })
                .ToListAsync());

            var RoleMap = new Dictionary<TypeName, Dictionary<Common.Action, bool>[]>();

            foreach (var (permission, index) in matchingRoles.Select((permission, index) => (permission, index))) {
                var permissions = new Dictionary<Common.Action, bool>()
                {
                    { Common.Action.Create, permission.CanCreate },
                    { Common.Action.Delete, permission.CanDelete },
                    { Common.Action.Get, permission.CanGet },
                    { Common.Action.GetAll, permission.CanGetAll },
                    { Common.Action.HardDelete, permission.CanHardDelete },
                    { Common.Action.Restore, permission.CanRestore },
                    { Common.Action.Undelete, permission.CanUndelete },
                    { Common.Action.Update, permission.CanUpdate },
                };

                // A target seen for the first time gets an empty two-slot array, and a slot stays
                // null until a row for that ownership fills it. A later row for the same target
                // and ownership replaces the earlier set.
                if (!RoleMap.ContainsKey(permission.Target)) {
                    RoleMap.Add(permission.Target, new Dictionary<Common.Action, bool>[2]);
                }

                //This is a 2 item array so I can store the "Any" and "OwnedBy" sets of permissions as index 0 and index 1
                RoleMap[permission.Target][permission.Ownership == Raldalio.Shared.Enums.Common.Ownership.Any ? 0 : 1] = permissions;                
            }

            // True only when the type has an entry, the chosen slot (0 for Any, 1 for owned) is
            // filled and the action maps to true. Example: with a Patient row for Any with CanGet
            // true and no owned row, CanForType(Patient, Get, true) reads the null slot 1, the ?.
            // yields null, and the result is false, while ownedBy false gives true.
            bool CanForType(TypeName type, Common.Action action, bool ownedBy)
                => RoleMap.TryGetValue(type, out var permissionSets) && permissionSets is not null && (ownedBy ? permissionSets[1] : permissionSets[0])?.GetValueOrDefault(action) == true;

            // Only the User check reads the Any set; the other five read the owned set. These six
            // flags drive the Staff and Basic branches below.
            var permissionsForUser = CanForType(TypeName.User, Common.Action.Get, false);
            var permissionsForAppUser = CanForType(TypeName.AppUser, Common.Action.Get, true);
            var permissionsForPatient = CanForType(TypeName.Patient, Common.Action.Get, true);
            var permissionsForAppPatient = CanForType(TypeName.AppPatient, Common.Action.Get, true);
            var permissionsForService = CanForType(TypeName.Service, Common.Action.Get, true);
            var permissionsForAppService = CanForType(TypeName.AppService, Common.Action.Get, true);

            // Starts from all users; roles that no case below narrows return this unfiltered set.
            IQueryable<UserEntity> usersQuery = DB.Users;

            //First filter down the user set based on what we allow the user to do
            switch (role) {
                case Role.Administrator:
                    break;
                case Role.Supervisor:
                    break;
                case Role.Staff:
                    // Ids of every member of every team that has the caller as a member, the
                    // caller included, with duplicates where teams overlap. EF sends this
                    // in-memory list to the database as an IN list in the filters below.
                    var teamIds = (await DB.Set<TeamEntity>()
                        .Where(t => t.Members.Any(m => m.UserId == id))
                        .SelectMany(t => t.Members.Select(m => m.UserId))
                        .ToListAsync());

                    // The branches are tested in this order and only the first true flag applies.
                    // For example, a caller with both AppUser and Patient rights gets the AppUser
                    // filter, which also returns users whose ParentId is the caller.
                    if (permissionsForUser) {
                        usersQuery = usersQuery.Where(u => u.Id == id);
                    } else if (permissionsForAppUser) {
                        usersQuery = usersQuery.Where(u => u.Caseload.Any(c => c.UserId == id) || u.ParentId == id);
                    } else if (permissionsForPatient) {
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Client && u.Caseload.Any(c => c.UserId == id));
                    } else if (permissionsForAppPatient) {
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Client && u.Caseload.Any(c => c.UserId == id || teamIds.Contains(c.UserId)));
                    } else if (permissionsForService) {
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Employee && u.Id == id);
                    } else if (permissionsForAppService) {
                        // Because && binds tighter than ||, this matches the caller's own employee
                        // record or any user whose id is in teamIds, whatever that user's type.
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Employee && u.Id == id || teamIds.Contains(u.Id));
                    } else {
                        // With none of the six flags, the always-false predicate yields an empty
                        // list rather than leaving the query unfiltered.
                        usersQuery = usersQuery.Where(u => false);
                    }

                    break;
                case Role.Basic:
                    // Same order, and the same first two filters and Patient and Service filters,
                    // as Staff. The two wider App variants reach through management links instead
                    // of team membership.
                    if (permissionsForUser) {
                        usersQuery = usersQuery.Where(u => u.Id == id);
                    } else if (permissionsForAppUser) {
                        usersQuery = usersQuery.Where(u => u.Caseload.Any(c => c.UserId == id) || u.ParentId == id);
                    } else if (permissionsForPatient) {
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Client && u.Caseload.Any(c => c.UserId == id));
                    } else if (permissionsForAppPatient) {
                        // Clients on a caseload held by the caller, or by an employee whose staff
                        // records have the caller as manager.
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Client && u.Caseload.Any(c => c.UserId == id || c.Employee.Staff.Any(s => s.Manager.ManagerId == id)));
                    } else if (permissionsForService) {
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Employee && u.Id == id);
                    } else if (permissionsForAppService) {
                        // As in the Staff case, precedence makes this the caller's own employee
                        // record, or any user whose service provider's manager is the caller.
                        usersQuery = usersQuery.Where(u => u.Type == UserType.Employee && u.Id == id || u.ServiceProvider.Manager.ManagerId == id);
                    } else {
                        usersQuery = usersQuery.Where(u => false);
                    }

                    break;
                default:
                    break;
            }
            
            // The anonymous projection keeps the SQL to the listed columns. The query runs at
            // ToListAsync, and only then are rows copied into User objects in memory.
            var users = (await usersQuery
                .Select(u => new 
                {
                    PhotoId = u.PhotoId,
                    hasPhotoIdSet = (u.PhotoId > 0 && u.PhotoId != null),

                    u.Id,
                    u.FirstName,
                    u.MiddleInitial,
                    u.LastName,
                    u.UserName,
                    u.Address,
                    u.City,
                    u.State,
                    u.PostalCode,
                    u.OfficePhone,
                    u.MobilePhone,
                    u.EmailAddress,
                    u.TerminationDate,
                    u.ParentId,
                    u.Gender,
                    u.Zone,
                    u.CanImpersonate
                })
                .ToListAsync())
                .Select((u, index) => new User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    MiddleInitial = u.MiddleInitial,
                    LastName = u.LastName,
                    UserName = u.UserName,
                    Address = u.Address,
                    City = u.City,
                    State = u.State,
                    PostalCode = u.PostalCode,
                    OfficePhone = u.OfficePhone,
                    MobilePhone = u.MobilePhone,
                    EmailAddress = u.EmailAddress,
                    TerminationDate = u.TerminationDate,
                    ParentId = u.ParentId,
                    Gender = u.Gender,
                    Zone = u.Zone,
                    CanImpersonate = u.CanImpersonate
                })
                .ToList();

            return users;
        }

        /// <summary>
        /// Lists every goal whose status is neither Completed nor Closed, for all users, not only
        /// the caller's.
        /// </summary>
        public async Task<List<Goal>> ListGoalsAsync()
        {
            using var DB = DbContextFactory.Create();

            // Owner names, termination date, the owner's parent's names and the steps all come
            // back in one query. The owner and the Coordinator become User objects holding only
            // those fields. Steps keep whatever order the database returns, with StepOrder copied
            // so callers can sort by it.
            return (await DB.Goals
                .Where(g => g.Status != GoalStatus.Completed && g.Status != GoalStatus.Closed)
                .Select(g => new
                {
                    g.Id,
                    g.UserId,
                    g.Value,
                    g.Outcome,
                    g.CompleteByDate,
                    g.DateStarted,
                    g.DateCreated,
                    g.Status,
                    UserFirstName = g.User.FirstName,
                    UserLastName = g.User.LastName,
                    CoordinatorFirstName = g.User.Parent.FirstName,
                    CoordinatorLastName = g.User.Parent.LastName,
                    g.User.TerminationDate,
                    Steps = g.Steps.Select(s => new
                    {
                        s.Id,
                        s.Step,
                        s.StepOrder,
                        s.Status,
                    })
                    .ToList()
                })
                .ToListAsync())
                .Select(g => new Goal
                {
                    Id = g.Id,
                    UserId = g.UserId,
                    Value = g.Value,
                    Outcome = g.Outcome,
                    CompleteByDate = g.CompleteByDate,
                    DateStarted = g.DateStarted,
                    DateCreated = g.DateCreated,
                    Status = g.Status,                    
                    User = new User
                    {
                        FirstName = g.UserFirstName,
                        LastName = g.UserLastName,
                        TerminationDate = g.TerminationDate,
                        Coordinator = new User
                        {
                            FirstName = g.CoordinatorFirstName,
                            LastName = g.CoordinatorLastName
                        }
                    },
                    Steps = g.Steps.Select(s => new GoalStep
                        {
                            Id = s.Id,
                            Step = s.Step,
                            StepOrder = s.StepOrder,
                            Status = s.Status
                        })
                        .ToList()
                })
                .ToList();
        }
    }
}

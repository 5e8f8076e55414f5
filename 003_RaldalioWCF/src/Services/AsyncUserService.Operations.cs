/*
 * Asynchronous operations of the user service for staff, client and user lists, contractor
 * details, report exports and staff reviews. Many operations hand work to other methods of the
 * class through Task.Run. The rest open their own database context in a using block and await
 * Entity Framework queries inside it, so the context is disposed only after the query finishes.
 * Queries project entities into new User, Goal and StaffReview objects, so only the listed fields
 * are filled in. Ethnicity updates load the stored user, compare collections by Id, save, and then
 * write an audit entry on the same context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        #region PhoneStaffList
        /// <summary>
        /// These wrappers run the people lists on a thread-pool thread, so they free the
        /// caller but not a worker thread.
        /// </summary>
        public Task<List<User>> GetPhoneStaffListAsync(Role role, int id) =>
            Task.Run(() => GetAllUsers(id, role.MapRole(), RoleType.Staff, false, false, false, false, false));
        #endregion

        #region PhoneClientList
        /// <summary>
        /// Same call as the staff list except for RoleType.Client; the five false flags are passed
        /// through unchanged.
        /// </summary>
        public Task<List<User>> GetPhoneClientListAsync(Role role, int id) =>
            Task.Run(() => GetAllUsers(id, role.MapRole(), RoleType.Client, false, false, false, false, false));
        #endregion

        #region UserList
        /// <summary>
        /// Passes null where the staff and client lists pass a role type, with the same flags.
        /// </summary>
        public Task<List<User>> GetUserListAsync(Role role, int id) => Task.Run(() => GetAllUsers(id, role.MapRole(), null, false, false, false, false, false));
        #endregion

        #region UserUpdate EthnicityCollection
        /// <summary>
        /// Makes the stored user's ethnicities match those on the incoming user, compared by Id.
        /// For example, stored {1, 2} and incoming {2, 3} removes 1, adds 3 and leaves 2. If no
        /// stored user has this Id, the method returns without saving or auditing.
        /// </summary>
        private async Task UpdateUserEthnicitiesAsync(User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                var existingUser = await context.Users.Include(p => p.Ethnicities)
                    .FirstOrDefaultAsync(s => s.Id == user.Id);
                if (existingUser == null) return;
                var disconnectedEthnicities = user.Ethnicities.Select(p =>
                {
                    var ethnicityEntity = Mapper.MapEthnicities(p);
                    return ethnicityEntity;
                }).ToList();
                // Matching uses Id rather than object identity, because the incoming items are
                // produced by the mapper and are not the instances the context is tracking.
                var removeEthnicities = existingUser.Ethnicities.Where(e => !disconnectedEthnicities.Any(de => de.Id == e.Id)).ToList();
                var addEthnicities = disconnectedEthnicities.Where(de => !existingUser.Ethnicities.Any(e => e.Id == de.Id)).ToList();
                // removeEthnicities was already copied to a list, so removing items does not
                // change the sequence being enumerated.
                removeEthnicities.ForEach(c => existingUser.Ethnicities.Remove(c));
                foreach (var ethnicity in addEthnicities)
                {
                    // A detached ethnicity is attached as an existing row first. Without this,
                    // adding it to the navigation collection would make Entity Framework insert a
                    // new ethnicity instead of only adding the link.
                    if (context.Entry(ethnicity).State == EntityState.Detached)
                        context.Ethnicities.Attach(ethnicity);
                    existingUser.Ethnicities.Add(ethnicity);
                }
                await context.SaveChangesAsync();
                // The audit runs only after a successful save, so a failed save throws before any
                // audit entry is written. The entry records the updated user's Id under
                // AdminModifyStaff.
                await AuditTrail.AuditAsync(context, auditUserId, null, null, user.Id, AuditObject.AdminModifyStaff, AuditType.Updated);
            }
        }
        #endregion

        #region Report/Roster GetUsersForRoster
        /// <summary>
        /// The combined Client | Staff flags are passed as a single role filter.
        /// </summary>
        public Task<List<User>>
            GetUsersForRosterAsync() => Task.Run(() => GetPageableCoordinatorsByFilter(RoleType.Client | RoleType.Staff, false));
        #endregion

        #region Contractor GetContractorById
        /// <summary>
        /// Copies only the listed fields. Address, Profile, Role and HumanResources stay null when
        /// the related entity is missing, and the method returns null when no user has this Id.
        /// </summary>
        public async Task<User> GetContractorByIdAsync(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                var user = await context.Users.Where(u => u.Id == id).Select(entity => new User
                {
                    UserId = entity.UserId,
                    Id = entity.Id,
                    IRDNumber = entity.IRDNumber,
                    CompanyName = entity.CompanyName,
                    FirstName = entity.FirstName,
                    LastName = entity.LastName,
                    MobilePhone = entity.MobilePhone,
                    Email = entity.Email,
                    EmploymentStartDate = entity.EmploymentStartDate,
                    TerminationDate = entity.TerminationDate,
                    UserType = entity.UserType,
                    IsRenaissanceContractor = entity.IsRenaissanceContractor,
                    Address = entity.Address != null
                        ? new Address
                        {
                            Street = entity.Address.Street,
                            Suburb = entity.Address.Suburb,
                            Province = entity.Address.Province,
                            PostalCode = entity.Address.PostalCode
                        }
                        : null,
                    Profile = entity.Profile != null
                        ? new Profile
                        {
                            DateOfBirth = entity.Profile.DateOfBirth
                        }
                        : null,
                    Role = entity.Role != null
                        ? new Role
                        {
                            Value = entity.Role.Value
                        }
                        : null,
                    HumanResources = entity.HumanResources != null
                        ? new HumanResources
                        {
                            PoliceCheckStatus = entity.HumanResources.PoliceCheckStatus,
                            PoliceCheckReferenceNumber = entity.HumanResources.PoliceCheckReferenceNumber,
                            ImmigrationStatus = entity.HumanResources.ImmigrationStatus
                        }
                        : null
                }).FirstOrDefaultAsync();
                if (user == null) return null;
                // Clients are the users whose Contractors collection contains this user; they get
                // only Id and names. This query needs user.Id, so it runs only after the
                // contractor is found.
                var clients = await context.Users
                    .Where(c => c.Contractors.Any(contractor => contractor.Id == user.Id))
                    .Select(c => new User
                    {
                        Id = c.Id,
                        FirstName = c.FirstName,
                        LastName = c.LastName,
                    }).ToListAsync();
                user.Clients = clients;
                return user;
            }
        }
        #endregion

        #region Report/Export GetGoalsOverview
        /// <summary>
        /// Passes GetGoalsOverview as a method group, so Task.Run calls it on a thread-pool thread.
        /// </summary>
        public Task<List<Goal>>
            GetGoalsOverviewAsync() => Task.Run(GetGoalsOverview);
        #endregion

        #region Report/Export GetClientProgressOverview
        public async Task<List<User>>
            GetClientProgressOverviewAsync()
        {
            // The role test is bitwise, so any role whose RoleType includes the Client flag
            // counts. For example, a Client | Staff role gives a nonzero result and is included.
            // Goals with Deleted status are left out, and each remaining goal carries its steps
            // with Id, text and status.
            using (var context = DbContextFactory.Create())
                return await context.Users.Include(u => u.Goals.Select(g => g.Steps))
                    .Where(u => ((int)u.Role.RoleType & (int)RoleType.Client) != 0).Select(u => new User
                    {
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        TerminationDate = u.TerminationDate,
                        Goals = u.Goals.Where(g => g.Status != GoalStatus.Deleted).Select(g => new Goal
                        {
                            Id = g.Id,
                            Value = g.Value,
                            Steps = g.Steps.Select(s => new GoalStep
                            {
                                Id = s.Id,
                                Step = s.Step,
                                Status = s.Status
                            }).ToList()
                        }).ToList()
                    }).ToListAsync();
        }
        #endregion

        #region Report/Roster CoordinatorWeeklyReport
        /// <summary>
        /// The ids and date go unchanged to GetCoordinatedServiceLinesAsync. Task.Run unwraps the
        /// returned task.
        /// </summary>
        public Task<List<CoordinatorReportItem>> CoordinatorWeeklyReportAsync(List<int> ids, DateTime date) =>
            Task.Run(() => GetCoordinatedServiceLinesAsync(ids, date));
        #endregion

        #region Staff StaffReviews
        /// <summary>
        /// Wraps GetStaffReview in Task.Run.
        /// </summary>
        public Task<StaffReview> GetStaffReviewByIdAsync(int id) => Task.Run(() => GetStaffReview(id));

        /// <summary>
        /// The int result of SaveStaffReviewAsync is returned as is; Task.Run unwraps its task.
        /// </summary>
        public Task<int> UpdateStaffReviewAsync(StaffReview review) => Task.Run(() => SaveStaffReviewAsync(review));

        /// <summary>
        /// Returns the user's reviews sorted by ReviewDate from earliest to latest. FullName is
        /// built in the query as first name, a space and last name.
        /// </summary>
        public async Task<List<StaffReview>> GetStaffReviewsByUserAsync(int userId)
        {
            using (var context = DbContextFactory.Create())
                return await context.StaffReviews
                    .Where(r => r.UserId == userId)
                    .OrderBy(r => r.ReviewDate)
                    .Select(r => new StaffReview
                {
                    Id = r.Id,
                    UserId = r.UserId,
                    FullName = r.User.FirstName + " " + r.User.LastName,
                    ReviewType = r.ReviewType,
                    ReviewDate = r.ReviewDate,
                    CompletedDate = r.CompletedDate
                }).ToListAsync();
        }

        #endregion

        #region Fix
        /// <summary>
        /// Task.Run starts GenerateStaffReviewsAsync, and the returned task completes when that
        /// method's own task completes.
        /// </summary>
        public Task FixStaffReviewsAsync() => Task.Run(GenerateStaffReviewsAsync);
        
        #endregion
    }
}

/*
 * Reads and writes user-related records for a per-call WCF service: client service hours, clients
 * with their coordinator and latest risk, leave balances, teams, alerts and full user records.
 * Each public method opens its own context from DbContextFactory and disposes it before returning,
 * so no state is shared between calls. UpdateUserAsync is the central write path. For a new user
 * it validates the id, builds the login, leave balances and probation reviews, then saves. For an
 * existing user it saves the user row, then hands each attached sub-record to a helper that opens
 * a separate context and replaces the old row with a new one.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Forms;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.Leave;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Security;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Security;
using Items = Raldalio.Entity.Items;

namespace Raldalio.WCF.Services
{
    [
            AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed),
            ServiceBehavior(IncludeExceptionDetailInFaults = false, InstanceContextMode = InstanceContextMode.PerCall)
        ]
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// Retrieves a list of service hours for clients associated with the specified parent IDs.
        /// </summary>
        /// <param name="parentIds">A list of parent IDs to filter the clients by.</param>
        /// <returns>A list of service hours, including service details and associated documents.</returns>
        public async Task<List<Raldalio.Entity.Items.ServiceLine>> GetClientHoursServicesAsync(List<int> parentIds)
        {
            // The context lives only for this query; the projected items are plain objects, so
            // nothing returned is tracked once it is disposed.
            using (var context = DbContextFactory.Create())
            {
                // parentIds.Contains becomes a SQL IN list, so an empty list yields an empty
                // result. Lines whose user has no ParentId are always excluded. The whole shape,
                // including each line's documents, is projected in one query rather than loaded as
                // entities.
                return await context.ServiceLines
                    .Where(sl => sl.User.ParentId.HasValue && parentIds.Contains(sl.User.ParentId.Value))
                    .Select(sl => new Raldalio.Entity.Items.ServiceLine
                    {
                        Id = sl.Id,
                        Start = sl.Start,
                        End = sl.End,
                        Status = sl.Status,
                        ServiceType = new ServiceType
                        {
                            Id = sl.ServiceType.Id,
                            Name = sl.ServiceType.Name
                        },
                        User = new Items.User
                        {
                            Id = sl.User.Id,
                            FirstName = sl.User.FirstName,
                            LastName = sl.User.LastName
                        },
                        Documents = sl.ServiceDocuments.Select(doc => new Items.ServiceDocument
                        {
                            StartDate = doc.StartDate,
                            EndDate = doc.EndDate,
                            ReceiveDate = doc.ReceiveDate,
                            WeeklyHours = doc.WeeklyHours, 
                            CoordinationHours = doc.CoordinationHours, 
                            AnnualAllocation = doc.AnnualAllocation 
                        }).ToList()
                    })
                    .ToListAsync();
            }
        }


        /// <summary>
        /// Retrieves a list of users who are currently assigned to the specified staff member as their coordinator and are active.
        /// </summary>
        /// <param name="staffId">The ID of the staff member whose clients are to be retrieved.</param>
        /// <returns>A list of user entities associated with the staff member.</returns>
        public async Task<List<Raldalio.Entity.Items.User>> GetCurrentClientsAsync(int staffId)
        {
            using (var context = DbContextFactory.Create())
            {
                // A user counts as current when TerminationDate is either null or
                // DateTime.MinValue, so both "never set" forms are treated as active. Only Id and
                // names are projected.
                return await context.Users.Where(x => x.ParentId == staffId && (x.TerminationDate == null || x.TerminationDate == DateTime.MinValue)).AsNoTracking().Select(y => new Items.User
                {
                    Id = y.Id,
                    FirstName = y.FirstName,
                    LastName = y.LastName
                }).ToListAsync();
            }
        }
        /// <summary>
        /// Retrieves clients based on the specified role ID and user ID.
        /// </summary>
        public async Task<List<Raldalio.Entity.Items.User>> GetClientsWithRisksAsync(int roleId, int userId)
        {
            // Each client below triggers two or three extra queries on this same context, so the
            // cost grows with the number of clients returned.
            using (var context = DbContextFactory.Create())
            {
                var query = context.Users.AsNoTracking().AsQueryable();

                // Role id 3 narrows the list to the caller's own record; any other role id returns
                // every user.
                if (roleId == 3)
                {
                    query = query.Where(p => p.Id == userId);
                }

                // Entities are materialised first and mapped in memory, because Mapper.MapUser
                // cannot run inside a LINQ to Entities query.
                var clients = (await query.ToListAsync()).Select(p => Mapper.MapUser(p)).ToList();

                // The coordinator is the first Coordinator-role user whose ParentId equals this
                // client's Id. If there is none, the first Administrator-role user is used. The
                // latest risk is the one with the highest Id that has no CeasedDate and is not
                // archived.
                foreach(var client in clients)
                {
                    // Query for the coordinator
                    var coordinatorQuery = context.Users
                        .Where(q => q.Role.RoleType == RoleType.Coordinator && q.ParentId == client.Id);

                    // Check if a coordinator exists, else get the adminUser ('Administrator')
                    client.Coordinator = Mapper.MapUser(await coordinatorQuery.FirstOrDefaultAsync()
                        ?? await context.Users.Where(q => q.Role.RoleType == RoleType.Administrator).FirstOrDefaultAsync());

                    // Query for the latest visible and non-archived UserRisks
                    // Get the latest UserRisk
                    client.LatestUserRisk = Mapper.MapUserRisk(await context.UserRisks
                        .Where(r => r.UserId == client.Id && r.CeasedDate == null && r.IsArchived == false) // Visible and not archived
                        .OrderByDescending(r => r.Id) // Order by Id
                        .FirstOrDefaultAsync()); // Fetch the first record
                }
                // The clients are returned after the loop, with Coordinator and LatestUserRisk
                // filled in on each.
                return clients;
            }

        }
        /// <summary>
        /// Retrieves leave balances for a specific user.
        /// </summary>
        public async Task<List<LeaveBalance>> GetLeaveBalancesByUserIdAsync(int userId)
        {
            // The value stays null when the user has no balances, so callers receive null rather
            // than an empty list.
            List<LeaveBalance> output = null;
            using (var context = DbContextFactory.Create())
            {
                // User, its Parent, HumanResources and Role are eagerly included so that
                // MapLeaveBalance can read them after the context is gone.
                var leaveBalance = await context.LeaveBalances.AsNoTracking().Include(x => x.User).Include(x => x.User.Parent).Include(x => x.User.HumanResources).Include(x => x.User.Role).Where(p => p.UserId == userId).ToListAsync();

                // ToListAsync never returns null, so in practice the Count check alone decides
                // between a mapped list and null.
                if (leaveBalance != null && leaveBalance.Count > 0)
                {
                    output = leaveBalance.Select(p => Mapper.MapLeaveBalance(p)).ToList();
                }

                return output;
            }
        }
        /// <summary>
        /// Updates an alert in the system.
        /// </summary>
        public async Task<int> UpdateAlertAsync(Raldalio.Entity.Items.Alert alert)
        {
            // The mapped entity is the one that gets saved, so after the save its Id carries the
            // database key.
            var alertEntity = Mapper.MapAlert(alert);

            using (var context = DbContextFactory.Create())
            {
                // Id 0 marks a new alert to insert. Any other Id attaches the entity as Modified,
                // which writes every mapped column from the incoming values.
                if (alertEntity.Id == 0)
                {
                    context.Alerts.Add(alertEntity);
                }
                else
                {
                    context.Entry(alertEntity).State = System.Data.Entity.EntityState.Modified;
                }

                // After an insert, Entity Framework writes the generated key back into
                // alertEntity.Id, which is what the method returns.
                await context.SaveChangesAsync();
            }
            return alertEntity.Id;
        }
        /// <summary>
        /// Retrieves a list of teams for a specific user.
        /// </summary>
        public async Task<List<Team>> GetTeamsByUserIdAsync(int userId)
        {
            using (var context = DbContextFactory.Create())
            {
                // Returns the teams that have this user as a member. Users and Leader are included
                // so MapTeam can read them after loading; the mapping itself runs in memory.
                return (await context.Teams
                    .AsNoTracking()
                    .Include(p => p.Users)
                    .Include(p => p.Leader)
                    .Where(p => p.Users.Any(c => c.Id == userId))
                    .ToListAsync()).Select(p => Mapper.MapTeam(p)).ToList();
            }
        }
        /// <summary>
        /// Updates a user in the system.
        /// </summary>
        public async Task<UserUpdateResult> UpdateUserAsync(Raldalio.Entity.Items.User user, int auditUserId)
        {
            // A single result object reports success, the new or existing Id, or an error message
            // with a suggested alternative id.
            var result = new UserUpdateResult();
            var userEntity = Mapper.MapUser(user);

            using (var context = DbContextFactory.Create())
            {
                // Id 0 means a new user is being created; any other Id updates an existing one.
                if (user.Id == 0)
                {
                    // The suggestion appends the number of existing UserIds that contain the
                    // requested one. For example, if "jsmith" and "jsmith1" exist, the count is 2
                    // and "jsmith2" is suggested. That suggestion is not itself checked for
                    // uniqueness.
                    if (await context.Users.AnyAsync(u => u.UserId == user.UserId))
                    {
                        // If the user ID already exists, suggest a new unique ID
                        int count = await context.Users
                            .CountAsync(u => u.UserId.Contains(user.UserId));

                        result.Success = false;
                        result.ErrorMessage = "Duplicate UserId Already Present";
                        result.SuggestedUserId = user.UserId + count.ToString();
                        result.Id = -1;
                        return result;
                    }
                    // userDetails is the same object as user, so defaulting the start date here
                    // also changes the caller's item.
                    var userDetails = user;
                    DateTime? empStartDate = userDetails.EmploymentStartDate;
                    // Default the employment start date to today if not provided.
                    if (!empStartDate.HasValue)
                    {
                        DateTime? newUsers = DateTime.Today;
                        userDetails.EmploymentStartDate = newUsers;
                    }

                    // Clients must pass the NHI check before anything is saved. Their lead support
                    // worker is loaded as a tracked entity so the insert links to the existing row
                    // instead of creating a new one; SingleAsync throws if that Id does not exist.
                    if (user.Role.IsClient)
                    {
                        // Check if the user ID is a valid NZ NHI
                        if (!WCFHelper.Is_NZ_NHI(user.UserId))
                        {
                            result.Success = false;
                            result.ErrorMessage = "User Id does not follow correct NHI Criteria";
                            result.Id = -1;
                            return result;
                        }
                        if (user.LeadSupportWorker != null)
                        {
                            userEntity.LeadSupportWorker = await context.Users.SingleAsync(p => p.Id == user.LeadSupportWorker.Id);
                        }
                        
                    }
                    else
                    {
                        // Roles with the Administrator or InactiveEmployee flag have their UserId
                        // replaced with a random eight-digit id. All other non-client roles start
                        // with three empty leave balances: annual, sick and bereavement.
                        if (user.Role.RoleType.HasAny(RoleType.Administrator | RoleType.InactiveEmployee))
                        {
                            userEntity.UserId = GenerateContractorId();
                        }
                        else
                        {
                            userEntity.LeaveBalances.Add(new LeaveBalanceEntity
                            {
                                LastUpdated = DateTime.Now,
                                EntitlementId = LeaveBalanceType.AnnualLeave
                            });
                            userEntity.LeaveBalances.Add(new LeaveBalanceEntity
                            {
                                LastUpdated = DateTime.Now,
                                EntitlementId = LeaveBalanceType.SickLeave
                            });

                            userEntity.LeaveBalances.Add(new LeaveBalanceEntity
                            {
                                LastUpdated = DateTime.Now,
                                EntitlementId = LeaveBalanceType.BereavementLeave
                            });
                        }
                    }

                    // The start date was defaulted on the input item, so it is copied onto the
                    // entity here; the mapped entity was built before that default was applied.
                    userEntity.EmploymentStartDate = userDetails.EmploymentStartDate;
                    // GeneratePassword(8, 0) may still include symbols. The regex swaps every
                    // non-alphanumeric character for a random digit, so only letters and digits
                    // are hashed.
                    string password = Membership.GeneratePassword(8, 0);
                    // Generate a new hash from the provided password
                    var hashPassword = PasswordStorage.CreateHash(Regex.Replace(password, "[^a-zA-Z0-9]", m => GetRandomDigit().ToString()));
                    // The role and coordinator are set as foreign key Ids, so the insert does not
                    // depend on tracked Role or coordinator objects. A missing coordinator leaves
                    // ParentId null.
                    userEntity.RoleId = user.Role.Id;
                    userEntity.ParentId = user.Coordinator?.Id;
                    // The username suffix is the current maximum Id plus one, or 1 on an empty
                    // table. A first name such as "Ann" with a maximum Id of 41 gives "Ann42".
                    // This number is only a guess at the Id the new row will receive.
                    var latestUserId = (await context.Users.MaxAsync(u => (int?)u.Id)).GetValueOrDefault() + 1;

                    // Generate unique username and login
                    if (userEntity.FirstName != null && userEntity.LastName != null)
                    {
                        // A login is only created when both names are present, and it is flagged
                        // as using a temporary password.
                        userEntity.Login = new LoginEntity
                        {
                            Username = $"{WCFHelper.RemoveSpecialCharacters(userEntity.FirstName)}{latestUserId}",
                            Password = hashPassword,
                            UsingTempPassword = true
                        };
                    }

                    // The first save inserts the user with its login and leave balances and
                    // assigns userEntity.Id. The reviews below need that Id.
                    context.Users.Add(userEntity);
                    await context.SaveChangesAsync();


                    // Add default staff reviews for non-client, non-contractor
                    if (!user.Role.IsClient && !user.Role.RoleType.HasAny(RoleType.Administrator | RoleType.InactiveEmployee))
                    {
                        // Ensure EmploymentStartDate is not null before using it
                        // this will default the start date to today, if not set already
                        DateTime employmentStart = userEntity.EmploymentStartDate ?? DateTime.Today;

                        // Generate the staff reviews and save them to the context
                        var staffReviews = GenerateInitialReviews(employmentStart, userEntity.Id);
                        // Probation reviews are saved in a second save, so the user row already
                        // exists if this one fails.
                        context.StaffReviews.AddRange(staffReviews);
                        await context.SaveChangesAsync();
                    }

                    // The audit entry for the add is recorded against the newly assigned Id.
                    AuditTrail.Audit(context, auditUserId, null, null, userEntity.Id, AuditObject.User, AuditType.Add);
                    result.Success = true;
                    result.Id = userEntity.Id;
                }
                else
                {
                    // Fetch the current user from the database
                    var currentUser = await context.Users
                        .AsNoTracking()
                        .FirstOrDefaultAsync(usr => usr.Id == user.Id);

                    // Update the user entity
                    context.Entry(userEntity).State = EntityState.Modified;
                    await context.SaveChangesAsync();

                    // currentUser is read untracked before the overwrite so the audit receives the
                    // old values, as a clone, alongside the new ones.
                    AuditTrail.Audit(context, auditUserId, null, null, user.Id, AuditObject.User, AuditType.Update, currentUser?.Clone(), userEntity);
                    // Update the HumanResources.
                    if (user.HumanResources != null)
                    {
                        // Each helper below opens its own context and saves on its own, so the
                        // user row and its sub-records are not written in a single transaction.
                        await UpdateHumanResourcesAsync(user, auditUserId);
                    }

                    // Update the Address
                    if (user.Address != null)
                    {
                        await UpdateAddressAsync(user, auditUserId);
                    }

                    // Update the Profile
                    if (user.Profile != null)
                    {
                        await UpdateProfileAsync(user, auditUserId);
                    }

                    // Update the Contractor
                    if (user.Contractor != null)
                    {
                        await UpdateContractorAsync(user, auditUserId);
                    }

                    // Update the Ethnicities
                    if (user.Ethnicities != null)
                    {
                        await UpdateUserEthnicitiesAsync(user, auditUserId);
                    }

                    // Update the Languages
                    if (user.Languages != null)
                    {
                        await UpdateUserLanguagesAsync(user);
                    }

                    result.Success = true;
                    result.Id = user.Id;
                }
            }

            // The returned result signals duplicates or NHI failures through Success = false and
            // Id = -1, not through exceptions.
            return result;
        }

        // Returns a random digit from a cryptographic source.
        private static int GetRandomDigit()
        {
            // Bytes 250 to 255 are rejected so that 0 to 249 map evenly onto ten digits, 25 values
            // each. For example, byte 137 gives 7, while byte 253 is drawn again.
            var buffer = new byte[1];
            using (var rng = RandomNumberGenerator.Create())
            {
                do
                {
                    rng.GetBytes(buffer);
                }
                while (buffer[0] >= 250);
            }
            // The remainder of a value from 0 to 249 is a digit from 0 to 9.
            return buffer[0] % 10;
        }

        // Generates a list of initial reviews based on the employment start date.
        private List<StaffReviewEntity> GenerateInitialReviews(DateTime employmentStart, int userId)
        {
            // Reviews fall 30, 60 and 90 days after the start. A start of 1 March gives 31 March,
            // 30 April and 30 May.
            return new List<StaffReviewEntity>
            {
                new StaffReviewEntity { UserId = userId, ReviewType = StaffReviewType.ThirtyDayProbationPeriod, ReviewDate = employmentStart.AddDays(30) },
                new StaffReviewEntity { UserId = userId, ReviewType = StaffReviewType.SixtyDayProbationPeriod, ReviewDate = employmentStart.AddDays(60) },
                new StaffReviewEntity { UserId = userId, ReviewType = StaffReviewType.NinetyDayProbationPeriod, ReviewDate = employmentStart.AddDays(90) }
            };
        }

        // Generates a random unique 8-digit ID for contractors.
        private string GenerateContractorId()
        {
            // This uses its own context and blocking queries, and it loops until a generated id is
            // not already taken by any user.
            string randomId = null;
            using (var context = DbContextFactory.Create())
            {
                Random random = new Random();
                while (randomId == null)
                {
                    // Random.Next excludes its upper bound, so ids range from 10000000 to
                    // 99999998. A new Random is created per call.
                    string generatedId = random.Next(10000000, 99999999).ToString(); // 8-digit ID
                    if (!context.Users.Any(p => p.UserId == generatedId))
                    {
                        randomId = generatedId;
                    }
                }
            }
            return randomId;
        }
        /// <summary>
        /// Updates the languages of a user by comparing the existing languages with the new ones.
        /// </summary>
        /// <param name="user"></param>
        private async Task UpdateUserLanguagesAsync(Items.User user)
        {
            // Identify the languages that need to be removed (those not present in the disconnectedLanguages list)
            List<LanguageEntity> languagesToDelete;
            using (var context = DbContextFactory.Create())
            {
                // Languages are loaded with the user so the many-to-many collection can be changed
                // in place. An unknown user Id leaves everything unchanged.
                var existingUser = await context.Users.Include(p => p.Languages).FirstOrDefaultAsync(s => s.Id == user.Id);
                if (existingUser == null)
                {
                    return;
                }

                var disconnectedLanguages = user.Languages.Select(p => Mapper.MapLanguages(p)).ToList();

                // The comparison is by Id only. With existing {1, 2} and incoming {2, 3}, language
                // 1 is removed and language 3 is added.
                languagesToDelete = existingUser.Languages.Where(l => !disconnectedLanguages.Any(dl => dl.Id == l.Id)).ToList();


                // Identify new languages that need to be added (those in disconnectedLanguages but not in existingUser.Languages)
                var languagesToAdd = disconnectedLanguages.Where(dl => !existingUser.Languages.Any(l => l.Id == dl.Id)).ToList();

                // Remove languages that are no longer associated with the user
                languagesToDelete.ForEach(c => existingUser.Languages.Remove(c));

                // Add new languages that are in disconnectedLanguages but not yet in existing user
                foreach (var language in languagesToAdd)
                {
                    // Reattach the language entity to the context if it's not already tracked
                    if (context.Entry(language).State == EntityState.Detached)
                    {
                        // Attaching marks the mapped language as an existing row, so saving
                        // inserts only the link to the user and not a new language.
                        context.Languages.Attach(language); // Attach the language to the context
                    }

                    // Add the language to the user's list of languages
                    existingUser.Languages.Add(language);
                }

                // Save the changes to the database
                await context.SaveChangesAsync();

            }
        }
        /// <summary>
        /// Updates the contractor details for a specified user by removing existing records 
        /// and adding new contractor details.
        /// </summary>
        private async Task UpdateContractorAsync(Items.User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                // Any existing contractor row for the user is removed and a freshly mapped one is
                // added. Removal and insert are committed by the same save.
                var cont = await context.Contractors.FirstOrDefaultAsync(contractor => contractor.UserId == user.Id);
                if (cont != null)
                {
                    context.Contractors.Remove(cont);
                }
                if (user.Contractor != null)
                {
                    var contractorEntity = Mapper.MapContractor(user.Contractor);

                    context.Contractors.Add(contractorEntity);
                    await context.SaveChangesAsync();

                    await AuditTrail.AuditAsync(context, auditUserId, null, null, user.Id, AuditObject.Contractor, AuditType.Update);
                }

            }
        }
        /// <summary>
        /// Updates the profile of a user by removing existing profiles and adding a new one.
        /// </summary>
        private async Task UpdateProfileAsync(Items.User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                // The profile is replaced by delete-then-insert, keyed on UserId, in one save, and
                // then audited.
                var prfle = await context.Profiles.FirstOrDefaultAsync(profile => profile.UserId == user.Id);
                if (prfle != null)
                {
                    context.Profiles.Remove(prfle);
                }
                if (user.Profile != null)
                {
                    var profileEntity = Mapper.MapProfile(user.Profile);

                    context.Profiles.Add(profileEntity);
                    await context.SaveChangesAsync();

                    await AuditTrail.AuditAsync(context, auditUserId, null, null, user.Id, AuditObject.Profile, AuditType.Update);
                }
            }
        }
        /// <summary>
        /// Updates the human resources details of a user by removing existing records 
        /// and adding a new one.
        /// </summary>
        private async Task UpdateHumanResourcesAsync(Items.User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                // The HR record is replaced by delete-then-insert. This audit call also passes the
                // user's Id in its second id slot, unlike the other helpers.
                var existingHr = await context.HumanResources.FirstOrDefaultAsync(hr => hr.UserId == user.Id);
                if (existingHr != null)
                {
                    context.HumanResources.Remove(existingHr);
                }
                if (user.HumanResources != null)
                {
                    var humanRsrcs = Mapper.MapHumanResources(user.HumanResources);

                    context.HumanResources.Add(humanRsrcs);
                    await context.SaveChangesAsync();

                    await AuditTrail.AuditAsync(context, auditUserId, user.Id, null, user.Id, AuditObject.HumanResources, AuditType.Update);
                }
            }
        }
        /// <summary>
        /// Updates the address of a user by removing existing addresses and adding a new one.
        /// </summary>
        public async Task UpdateAddressAsync(Items.User user, int auditUserId)
        {
            using (var context = DbContextFactory.Create())
            {
                // The address is replaced by delete-then-insert in one save, and then audited as
                // an Address update.
                var existingAddr = await context.Addresses.FirstOrDefaultAsync(addr => addr.UserId == user.Id);
                if (existingAddr != null)
                {
                    context.Addresses.Remove(existingAddr);
                }
                if (user.Address != null)
                {
                    var addrss = Mapper.MapAddress(user.Address);

                    context.Addresses.Add(addrss);
                    await context.SaveChangesAsync();

                    await AuditTrail.AuditAsync(context, auditUserId, null, null, user.Id, AuditObject.Address, AuditType.Update);
                }
            }
        }
        /// <summary>
        /// Retrieves a user by their ID asynchronously.
        /// </summary>
        public async Task<Items.User> GetUserAsync(int id)
        {
            using (var context = DbContextFactory.Create())
            {
                // Projected in SQL, so the result is null when no user has this Id. AvailableHours
                // is cast to a nullable float so that a missing HR row yields 0.
                return await context.Users.Where(u => u.Id == id).
                    Select(u => new Items.User
                    {
                        Id = u.Id,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        EmploymentStartDate = u.EmploymentStartDate,
                        TerminationDate = u.TerminationDate,
                        AlertNote = u.AlertNote,
                        CompanyName = u.CompanyName,
                        DDINumber = u.DDINumber,
                        Email = u.Email,
                        HomePhone = u.HomePhone,
                        IRDNumber = u.IRDNumber,
                        IsRenaissanceContractor = u.IsRenaissanceContractor,
                        MiddleName = u.MiddleName,
                        MobilePhone = u.MobilePhone,
                        UserType = u.UserType,
                        WorkEmail = u.WorkEmail,
                        UserId = u.UserId,
                        HumanResources = new Items.HumanResources
                        {
                            AvailableHours = (float?)u.HumanResources.AvailableHours ?? 0
                        },
                        Role = new Items.Role
                        {
                            Id = u.RoleId,
                            RoleType = u.Role.RoleType
                        }
                    }).FirstOrDefaultAsync();
            }
        }
        /// <summary>
        /// Retrieves users by their role type.
        /// </summary>
        public async Task<List<Items.User>> GetUsersByRoleAsync(RoleType roleType, bool includeTerminated = false)
        {
            using (var context = DbContextFactory.Create())
            {
                // Role, Parent and HumanResources are included because the mapping runs in memory
                // after ToListAsync. The terminated filter is also applied in memory, on the
                // loaded list.
                return (await context.Users.Include(p => p.Parent).Include(p => p.Role).Include(p => p.HumanResources).Where(p => p.Role.RoleType == roleType).ToListAsync())
                    .Where(p => includeTerminated || !p.Terminated).Select(u => new Items.User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    EmploymentStartDate = u.EmploymentStartDate,
                    TerminationDate = (u.TerminationDate == null) ? null : u.TerminationDate,
                    AlertNote = u.AlertNote,
                    CompanyName = u.CompanyName,
                    DDINumber = u.DDINumber,
                    Email = u.Email,
                    HomePhone = u.HomePhone,
                    IRDNumber = u.IRDNumber,
                    IsRenaissanceContractor = u.IsRenaissanceContractor,
                    MiddleName = u.MiddleName,
                    MobilePhone = (u.TerminationDate == null) ? u.MobilePhone : null,
                    UserType = u.UserType,
                    WorkEmail = u.WorkEmail,
                    UserId = u.UserId,
                    IsTestUser = u.IsTestUser,
                    Role = Mapper.MapRole(u.Role),
                    HumanResources = u.HumanResources == null ? null : Mapper.MapHumanResources(u.HumanResources),
                    Coordinator = u.Parent == null ? null : new Items.User
                    {
                        Id = u.Parent.Id,
                        FirstName = u.Parent.FirstName,
                        LastName = u.Parent.LastName,
                        EmploymentStartDate = u.Parent.EmploymentStartDate,
                        TerminationDate = (u.Parent.TerminationDate == null) ? null : u.Parent.TerminationDate,
                        AlertNote = u.Parent.AlertNote,
                        CompanyName = u.Parent.CompanyName,
                        DDINumber = u.Parent.DDINumber,
                        Email = u.Parent.Email,
                        HomePhone = u.Parent.HomePhone,
                        IRDNumber = u.Parent.IRDNumber,
                        IsRenaissanceContractor = u.Parent.IsRenaissanceContractor,
                        MiddleName = u.Parent.MiddleName,
                        MobilePhone = (u.TerminationDate == null) ? u.Parent.MobilePhone : null,
                        UserType = u.Parent.UserType,
                        WorkEmail = u.Parent.WorkEmail,
                        UserId = u.Parent.UserId
                    }
                }).ToList();


            }
        }
    }
}

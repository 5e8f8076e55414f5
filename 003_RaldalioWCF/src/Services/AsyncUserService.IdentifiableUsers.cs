/*
 * Returns the Client and Staff users a caller may see, leaving out System-flagged roles, as User
 * objects with contact, coordinator, role, address, profile and risk data. The user query is first
 * narrowed by the role's view permissions. Then one projection query flattens the related rows,
 * and MyLife domains are checked for risks for the client rows only. The results are joined in
 * memory by user Id to fill RiskIndicatorCount. Every query runs on one context and is awaited
 * before that context is disposed.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Security;
using Raldalio.Utilities;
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
        /// id is used in two ways: as a user's own Id, for the client and staff cases, and as the
        /// StaffId whose appointments define the assigned clients.
        /// </summary>
        public async Task<List<User>> GetUsersIdentifiableAsync(int id)
        {
            // All queries are awaited inside this block, so each one finishes before the context
            // is disposed; the final in-memory mapping uses only lists already loaded.
            using (var dbc = DbContextFactory.Create())
            {
                // This only builds the query; no SQL runs until the projection below is
                // materialized, so the branch filters that follow are added to the same WHERE
                // clause.
                var users = dbc.Users.Where(u => (u.Role.RoleType.HasFlag(RoleType.Client) || u.Role.RoleType.HasFlag(RoleType.Staff))
                                                 && !u.Role.RoleType.HasFlag(RoleType.System)).AsQueryable();

                // Filter appropriately
                if (!role.UserPermissions.ViewAllEmployees || !role.UserPermissions.ViewAllClients)
                {
                    // The branches are checked in order, so a role with both IsClient and IsStaff
                    // set takes the client branch. A role with neither that has ViewAllEmployees
                    // set gets no extra filter here.
                    if (role.IsClient)
                    {
                        // A client is limited to the single row whose Id equals id, and only if
                        // that row passes the Client/Staff/System filter above.
                        users = users.Where(u => u.Id == id);
                    }
                    else if (role.IsStaff)
                    {
                        // Staff can see the clients assigned to them
                        var viewAllEmployees = role.UserPermissions.ViewAllEmployees;
                        // DateTime.Today has no time part, so the cutoff is midnight seven days
                        // back. Appointments that started earlier still count if they are
                        // recurring and their OriginalOccerenceEnd reaches the cutoff.
                        var date = DateTime.Today.AddDays(-7);
                        // Distinct removes clients who have several appointments, and ToListAsync
                        // runs this query now so the ids can be passed into the user filter as a
                        // constant list.
                        var clientIds = await dbc.Appointments
                            .Where(p => p.StaffId == id && (p.Start >= date || (p.RecurrenceType == Shared.Enums.Calendar.RecurrenceType.Recurring && p.OriginalOccerenceEnd >= date)))
                            .Select(p => p.ClientId).Distinct().ToListAsync();

                        // The staff member always sees their own row as well as the assigned
                        // clients. The id list is already in memory, so EF turns Contains into an
                        // IN list over those ids. With ViewAllEmployees, every Staff-flagged user is
                        // included too.
                        users = users.Where(u => clientIds.Contains(u.Id) || u.Id == id || (viewAllEmployees && u.Role.RoleType.HasFlag(RoleType.Staff)));
                    }
                    else if (!role.UserPermissions.ViewAllEmployees)
                    {
                        // A role that is neither client nor staff and lacks ViewAllEmployees sees
                        // only Staff-flagged users.
                        users = users.Where(u => u.Role.RoleType.HasFlag(RoleType.Staff));
                    }
                }

                // The anonymous projection is translated into a single SQL query. The null checks
                // on Parent, LeadSupportWorker, Role and HumanResources become conditional
                // expressions. A missing role yields RoleType.None and Rank Int32.MinValue, and a
                // missing HumanResources row yields ImmigrationStatus.NA. AsNoTracking keeps the
                // loaded rows out of the change tracker.
                var result = await (from u in users
                                    select new
                                    {
                                        // Id is kept as the key for the later lookups by user,
                                        // since the MyLife risk rows are matched back to these
                                        // rows through it.
                                        Id = u.Id,
                                        UserId = u.UserId,
                                        FirstName = u.FirstName,
                                        LastName = u.LastName,
                                        AlsoKnownAs = u.AlsoKnownAs,
                                        Email = u.Email,
                                        WorkEmail = u.WorkEmail,
                                        MobilePhone = u.MobilePhone,
                                        WorkPhone = u.WorkPhone,

                                        CoordinatorId = u.ParentId,
                                        CoordinatorFirstName = u.Parent != null ? u.Parent.FirstName : null,
                                        CoordinatorLastName = u.Parent != null ? u.Parent.LastName : null,
                                        LeadSupportWorkerId = u.LeadSupportWorkerId,
                                        LeadSupportWorkerFirstName = u.LeadSupportWorker != null ? u.LeadSupportWorker.FirstName : null,
                                        LeadSupportWorkerLastName = u.LeadSupportWorker != null ? u.LeadSupportWorker.LastName : null,
                                        RoleValue = u.Role != null ? u.Role.Value : null,
                                        RoleType = u.Role != null ? u.Role.RoleType : RoleType.None,
                                        Rank = u.Role != null ? u.Role.Rank : Int32.MinValue,
                                        AlertNote = u.AlertNote,
                                        TerminationDate = u.TerminationDate,
                                        EmploymentStartDate = u.EmploymentStartDate,
                                        CompanyName = u.CompanyName,
                                        Suburb = u.Address.Suburb,
                                        Zone = u.Address.Zone,
                                        Street = u.Address.Street,
                                        Province = u.Address.Province,
                                        Ethnicities = u.Ethnicities.Select(e => e.Name).ToList(),
                                        Languages = u.Languages.Select(l => l.Name).ToList(),
                                        Disabilities = u.Disabilities.Select(d => d.Name).ToList(),
                                        VisaStatus = u.HumanResources != null ? u.HumanResources.ImmigrationStatus : Shared.Enums.User.ImmigrationStatus.NA,
                                        Gender = u.Profile.Gender,
                                        DateOfBirth = u.Profile.DateOfBirth,
                                        IsClient = u.Role.RoleType.HasFlag(RoleType.Client)
                                    }).AsNoTracking().ToListAsync();

                // The ids are copied into a list so that later queries can filter on them with an
                // IN list.
                var userIds = result.Select(u => u.Id).ToList();

                var primaryContacts = await dbc.NextOfKin.Where(k => k.ContactOrder == 0 && userIds.Contains(k.UserId)).ToListAsync();

                // Only rows flagged as Client are sent to the risk query, so staff rows never get
                // a risk entry.
                var riskClientIds = result.Where(u => u.IsClient).Select(u => u.Id).ToList();

                // Each MyLife row for those clients becomes one row of eight flags. A flag is true
                // when any item in that domain has at least one risk, which Any turns into an
                // EXISTS test in SQL rather than loading the items.
                var risksByUserId = await (from p in dbc.MyLife.Where(p => riskClientIds.Contains(p.UserId))
                                           select new
                                           {
                                               // UserId is the only link back to the user rows; if
                                               // a client has several MyLife rows, the lookup below
                                               // uses whichever FirstOrDefault returns first.
                                               UserId = p.UserId,
                                               ChoiceControlRisks = p.ChoiceControlDomain.Items.Any(i => i.Risks.Any()),
                                               CommunitySocialRisks = p.CommunitySocialDomain.Items.Any(i => i.Risks.Any()),
                                               CulturalRelationshipsRisks = p.CulturalRelationshipsDomain.Items.Any(i => i.Risks.Any()),
                                               DailyLivingRisks = p.DailyLivingDomain.Items.Any(i => i.Risks.Any()),
                                               EmotionalBehaviourRisks = p.EmotionalBehaviourWellbeingDomain.Items.Any(i => i.Risks.Any()),
                                               EmploymentRisks = p.EmploymentDomain.Items.Any(i => i.Risks.Any()),
                                               LivingSituationRisks = p.LivingSituationDomain.Items.Any(i => i.Risks.Any()),
                                               PhysicalHealthRisks = p.PhysicalHealthDomain.Items.Any(i => i.Risks.Any())
                                           }).AsNoTracking().ToListAsync();

                // The DTOs are built in memory, and each user scans the risk list once per domain
                // term. When a user has no risk row, as with every staff user, FirstOrDefault
                // returns null and each ?. term becomes null. Adding nullable values gives null
                // when any term is null, so RiskIndicatorCount is null for them rather than zero.
                return result.Select(u => new User
                                    {
                                        Id = u.Id,
                                        UserId = u.UserId,
                                        FirstName = u.FirstName,
                                        LastName = u.LastName,
                                        AlsoKnownAs = u.AlsoKnownAs,
                                        Email = u.Email,
                                        WorkEmail = u.WorkEmail,
                                        MobilePhone = u.MobilePhone,
                                        WorkPhone = u.WorkPhone,

                                        CoordinatorId = u.CoordinatorId,
                                        CoordinatorFirstName = u.CoordinatorFirstName,
                                        CoordinatorLastName = u.CoordinatorLastName,
                                        LeadSupportWorkerId = u.LeadSupportWorkerId,
                                        LeadSupportWorkerFirstName = u.LeadSupportWorkerFirstName,
                                        LeadSupportWorkerLastName = u.LeadSupportWorkerLastName,
                                        RoleValue = u.RoleValue,
                                        RoleType = u.RoleType,
                                        Rank = u.Rank,
                                        AlertNote = u.AlertNote,
                                        TerminationDate = u.TerminationDate,
                                        EmploymentStart = u.EmploymentStartDate,
                                        CompanyName = u.CompanyName,
                                        Suburb = u.Suburb,
                                        Zone = u.Zone,
                                        Street = u.Street,
                                        Province = u.Province,
                                        Ethnicities = u.Ethnicities,
                                        Languages = u.Languages,
                                        Disabilties = u.Disabilities,
                                        VisaStatus = u.VisaStatus,
                                        Gender = u.Gender,
                                        DateOfBirth = u.DateOfBirth,
                                        RiskIndicatorCount = risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.ChoiceControlRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.CommunitySocialRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.CulturalRelationshipsRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.DailyLivingRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.EmotionalBehaviourRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.EmploymentRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.LivingSituationRisks.ToInt() +
                                                            risksByUserId.FirstOrDefault(r => r.UserId == u.Id)?.PhysicalHealthRisks.ToInt(),
                                    }).ToList();
            }
        }
    }
}

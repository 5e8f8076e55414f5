/*
 * Builds the phone-list view of client and staff users that a caller may see, together with
 * per-client risk flags. One database context serves three queries: the base user filter narrowed
 * by the caller's role and permissions, a projection of contact, coordinator, role, photo, address
 * and profile fields, and a risk lookup over the MyLife records of the returned clients. The
 * projected rows are then mapped in memory into User objects. A client caller also gets the
 * results of GetCurrentStaff appended at the end.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.NewItems.ListItems;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using NewAddressForm = Raldalio.Entity.Items.Address;
using AppointmentRecurrenceType = Raldalio.Shared.Enums.Appointments.RecurrenceType;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {

        /// <summary>
        /// Here role is the caller's role and id is the caller's user id; id selects the client's
        /// own record or the staff member's appointments, and includeTerminated widens the base
        /// filter to users whose termination date has passed.
        /// </summary>
        public List<User> GetUsersPhoneUserListRole(Role role, int roleId, int id, bool includeTerminated = false)
        {
            // Every query is turned into a list with ToList inside this block, because the context
            // is disposed when the block ends and a deferred query run after that point would
            // fail.
            using (var db = DbContextFactory.Create())
            {
                // Keeps users whose role has the Client or Staff flag and lacks the Deleted flag.
                // Unless includeTerminated is set, the termination date must also be today or
                // later, null, or DateTime.MinValue; for example, a user terminated yesterday is
                // dropped.
                var usersFulfillUserFilters = db
                    .Users
                    .Where(u =>
                        (u.Role.RoleType.HasFlag(RoleType.Client) ||
                         u.Role.RoleType.HasFlag(RoleType.Staff)) &&
                        !u.Role.RoleType.HasFlag(RoleType.Deleted) && (includeTerminated ||
                                                                       (u.TerminationDate >= DateTime.Today ||
                                                                        u.TerminationDate ==
                                                                        null ||
                                                                        u.TerminationDate ==
                                                                        DateTime.MinValue))).AsQueryable();

                //if user is not authorized to see all employees and clients, current client can only see their self only
                if (role.UserPermissions.ViewAllEmployees == false || role.UserPermissions.ViewAllClients == false)
                {
                    //filter only current client
                    if (role.IsClient)
                    {
                        // A restricted client caller is narrowed to the single row whose Id equals
                        // id, or to no rows if that user failed the base filter.
                        usersFulfillUserFilters = usersFulfillUserFilters.Where(u => u.Id == id);
                    }
                    else if (role.IsStaff)
                    {
                        // This branch is reached when either permission is false, so
                        // viewAllEmployees can still be true here when only ViewAllClients is
                        // false.
                        var viewAllEmployees = role.UserPermissions.ViewAllEmployees;
                        // The window starts seven days before today; with the Start check, an
                        // appointment that began six days ago counts and one that began eight days
                        // ago does not.
                        var date = DateTime.Today.AddDays(-7);
                        // Because && binds tighter than ||, an appointment qualifies when it
                        // starts in the window, or when it recurs daily and its
                        // OriginalOccerenceEnd falls in the window. Distinct and ToList turn this
                        // into an in-memory id list that the next filter can use with Contains.
                        var clientIds = db.Appointments.Where(p => p.StaffId == id &&
                                                                   (p.Start >= date || p.RecurrenceType == AppointmentRecurrenceType.Daily &&
                                                                       p.OriginalOccerenceEnd >=
                                                                       date))
                            .Select(p => p.ClientId).Distinct().ToList();
                        // A staff caller sees the clients from those appointments and themselves,
                        // plus every staff user when viewAllEmployees is true.
                        usersFulfillUserFilters = usersFulfillUserFilters.Where(u => clientIds.Contains(u.Id) || u.Id == id ||
                                                                                     (viewAllEmployees && u.Role.RoleType.HasFlag(RoleType.Staff)));
                    }
                    //filter only users with staff role
                    else if (!role.UserPermissions.ViewAllEmployees)
                    {
                        // Only roles that are neither client nor staff reach this branch, and it
                        // applies only when ViewAllEmployees is false. If just ViewAllClients is
                        // false, no further filter is added for such roles.
                        usersFulfillUserFilters = usersFulfillUserFilters.Where(u => u.Role.RoleType.HasFlag(RoleType.Staff));
                    }
                }

                // The anonymous projection is fetched with AsNoTracking and ToList so that the
                // User(u.Id) constructor below runs in memory, not inside the database query.
                // Missing Parent, LeadSupportWorker or Role values give null names,
                // RoleType.Unassigned and a Rank of int.MinValue.
                var usersFulfillUserFiltersContent = usersFulfillUserFilters.Select(u => new
                {
                    u.Id,
                    u.UserId,
                    u.FirstName,
                    u.LastName,
                    u.AlsoKnownAs,
                    u.Email,
                    u.WorkEmail,
                    u.MobilePhone,
                    u.WorkPhone,
                    CoordinatorId = u.ParentId,
                    CoordinatorFirstName = u.Parent != null ? u.Parent.FirstName : null,
                    CoordinatorLastName = u.Parent != null ? u.Parent.LastName : null,
                    u.LeadSupportWorkerId,
                    LeadSupportWorkerFirstName = u.LeadSupportWorker != null ? u.LeadSupportWorker.FirstName : null,
                    LeadSupportWorkerLastName = u.LeadSupportWorker != null ? u.LeadSupportWorker.LastName : null,
                    RoleValue = u.Role != null ? u.Role.Value : null,
                    RoleType = (u.Role != null ? u.Role.RoleType : RoleType.Unassigned),
                    Rank = u.Role != null ? u.Role.Rank : int.MinValue,
                    FileName = u.PhotoId.FileName,
                    FilePath = u.PhotoId.FilePath,
                    u.AlertNote,
                    u.TerminationDate,
                    u.EmploymentStartDate,
                    u.CompanyName,
                    Suburb = u.Address.Suburb,
                    Zone = u.Address.Zone,
                    Street = u.Address.Street,
                    Province = u.Address.Province,
                    Gender = u.Profile.Gender,
                    DateOfBirth = u.Profile.DateOfBirth,
                    IsClient = u.Role.RoleType.HasFlag(RoleType.Client)
                }).AsNoTracking().ToList();

                // Risk data is fetched only for client rows; staff rows later receive an empty
                // NewClientRiskItem without a lookup.
                var riskClientIds = usersFulfillUserFiltersContent.Where(u => u.IsClient).Select(u => u.Id).ToList();
                // Each MyLife row for those clients becomes eight flags, worked out in the
                // database. A flag is true when any item in that domain has at least one risk, so
                // a domain whose items all have empty risk lists gives false.
                var risksByUserId = db.MyLife.Where(p => riskClientIds.Contains(p.UserId)).Select(p =>
                    new
                    {
                        p.UserId,
                        ChoiceControlRisks = p.ChoiceControlDomain.Items.Any(i => i.Risks.Any()),
                        CommunitySocialRisks = p.CommunitySocialDomain.Items.Any(i => i.Risks.Any()),
                        CulturalRelationshipsRisks = p.CulturalRelationshipsDomain.Items.Any(i => i.Risks.Any()),
                        DailyLivingRisks = p.DailyLivingDomain.Items.Any(i => i.Risks.Any()),
                        EmotionalBehaviourRisks = p.EmotionalBehaviourWellbeingDomain.Items.Any(i => i.Risks.Any()),
                        EmploymentRisks = p.EmploymentDomain.Items.Any(i => i.Risks.Any()),
                        LivingSituationRisks = p.LivingSituationDomain.Items.Any(i => i.Risks.Any()),
                        PhysicalHealthRisks = p.PhysicalHealthDomain.Items.Any(i => i.Risks.Any())
                    }).AsNoTracking().ToList();

                // Each projected row is mapped in memory. A client with no MyLife row gets all
                // eight flags false, because the null check short-circuits before any property is
                // read. If several rows share a UserId, FirstOrDefault uses the first one, and
                // each flag makes its own linear search of risksByUserId.
                var users = usersFulfillUserFiltersContent.Select(u => new User(u.Id)
                {
                    UserId = u.UserId,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    LegalName = u.AlsoKnownAs,
                    Email = u.Email,
                    WorkEmail = u.WorkEmail,
                    MobilePhone = u.MobilePhone,
                    WorkPhone = u.WorkPhone,
                    CoordinatorInformation = new NewSimpleItem
                    {
                        Id = u.CoordinatorId,
                        FirstName = u.CoordinatorFirstName,
                        LastName = u.CoordinatorLastName
                    },
                    LeadSupportWorkerInformation = new NewSimpleItem
                    {
                        Id = u.LeadSupportWorkerId,
                        FirstName = u.LeadSupportWorkerFirstName,
                        LastName = u.LeadSupportWorkerLastName
                    },
                    RoleInformation = new NewRoleItem
                    {
                        Value = u.RoleValue,
                        RoleType = u.RoleType,
                        Rank = u.Rank
                    },
                    Photo = new NewPhotoItem
                    {
                        FileName = u.FileName,
                        FilePath = u.FilePath
                    },
                    AlertNote = u.AlertNote,
                    TerminationDate = u.TerminationDate,
                    EmploymentStartDate = u.EmploymentStartDate,
                    CompanyName = u.CompanyName,
                    Address = new NewAddressForm
                    {
                        Suburb = u.Suburb,
                        Zone = u.Zone,
                        Street = u.Street,
                        Province = u.Province
                    },
                    ProfileInformation = new NewProfileItem
                    {
                        Gender = u.Gender,
                        DateOfBirth = u.DateOfBirth
                    },
                    ClientRiskInformation = !u.IsClient
                        ? new NewClientRiskItem()
                        : new NewClientRiskItem(risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                                                risksByUserId.FirstOrDefault(p => p.UserId == u.Id)
                                                    .ChoiceControlRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).CommunitySocialRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).CulturalRelationshipsRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).DailyLivingRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).EmotionalBehaviourRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).EmploymentRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).LivingSituationRisks,
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id) != null &&
                            risksByUserId.FirstOrDefault(p => p.UserId == u.Id).PhysicalHealthRisks)
                }).ToList();

                // This check runs after mapping, so whatever it appends is not touched by the role
                // filters or the risk mapping above.
                if (role.IsClient)
                {
                    // The staff returned for the client's id are added after the client's own row,
                    // and nothing here compares them with the users already in the list.
                    users.AddRange(GetCurrentStaff(id));
                }

                // The order of the list follows the database order of the filtered query, followed
                // by any appended staff, since no OrderBy is applied.
                return users;
            }
        }
    }
}

/*
 * Returns the list of users a caller may see, for one partial part of the asynchronous user
 * service. The query starts from users whose role is not archived and who are still active. It
 * then narrows them by role type and by the caller's own role and permissions. Finally it projects
 * the needed columns and maps each row to an Item.User.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Entity;
using System.Threading.Tasks;
using Raldalio.Entity;
using Raldalio.Shared;
using Raldalio.Data;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System.IO;
using System.ServiceModel.Activation;
using Enums = Raldalio.Shared.Enums;
using Entity = Raldalio.Entity.Entity;
using Item = Raldalio.Entity.Items;
using System.ServiceModel;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : Contracts.IAsyncUserContract
    {
        /// <summary>
        /// Here id is the caller's own user id: it is matched against u.Id and
        /// Appointments.StaffId, while role supplies the caller's permissions.
        /// </summary>
        public async Task<List<Item.User>> GetAllUsers(int id, Raldalio.Entity.Entity.RoleEntity role, Enums.Administration.RoleType? roleType, bool hcbsOnly, bool includeProfile, bool includeAddress, bool includeEmail, bool includeInactive)
        {
            // Every query and await below runs inside this using block, so the context stays open
            // until the list is built and is disposed on return.
            using (var context = DbContextFactory.Create())
            {
                // A user counts as active when TerminationDate is null, DateTime.MinValue, or
                // today or later. For example, someone terminated yesterday is dropped unless
                // includeInactive is true.
                var users = context.Users.Where(u => !u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Archived) && (includeInactive || u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate >= DateTime.Today)).AsQueryable();
                // With no roleType given, only users whose role carries the Client or Staff flag
                // are kept. With a roleType, only that flag is required.
                users = roleType.HasValue ? users.Where(u => u.Role.RoleType.HasFlag(roleType.Value)) : users.Where(u => u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Client) || u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Staff));

                // Narrowing applies only when the role lacks ViewAllEmployees or ViewAllClients. A
                // role holding both sees every user that passed the filters above.
                if (!role.UserPermissions.ViewAllEmployees || !role.UserPermissions.ViewAllClients)
                {
                    // The client check comes first, so a client sees only itself whatever its
                    // permissions are.
                    if (role.IsClient)
                    {
                        // clients can only see themselves
                        users = users.Where(u => u.Id == id);
                    }
                    else if (role.IsStaff)
                    {
                        // limit the users only a to either the assignments they have, or their own profile.
                        var viewAllEmployees = role.UserPermissions.ViewAllEmployees;

                        //Run first Query to get the list of the client ids that have an availability in the last 7 days
                        var date = DateTime.Today.AddDays(-7);
                        // With date set to seven days before today, this collects the clients of
                        // this staff member's appointments that start on or after that date. It
                        // also collects those whose recurrence type is Pattern and whose
                        // OriginalOccerenceEnd is on or after that date. The result is distinct
                        // ids, with ClientId kept nullable. It is run as a separate query so the
                        // ids can be used in the Contains filter below.
                        List<int?> clientIds = await context.Appointments.Where(p => p.StaffId == id && (p.Start >= date || (p.RecurrenceType == Enums.Appointments.RecurrenceType.Pattern && p.OriginalOccerenceEnd >= date))).Select(p => p.ClientId).Distinct().ToListAsync();

                        // Obtain the possible list of users to check
                        users = users.Where(u => clientIds.Contains(u.Id) || u.Id == id || (viewAllEmployees && u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Staff)));
                    } 
                    else if (!role.UserPermissions.ViewAllEmployees)
                    {
                        // A role that is neither client nor staff, and lacks ViewAllEmployees,
                        // sees only users whose role has the Coordinator flag.
                        users = users.Where(u => u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Coordinator));
                    }
                }

                // Projecting to an anonymous type in the query fetches only these columns without
                // tracking. Users without a Role get RoleType Unassigned and a null RoleValue, and
                // users without an Address get Zone None.
                var usersList = await users.AsNoTracking().Select(u => new
                {
                    u.Id,
                    u.UserId,
                    u.FirstName,
                    u.LastName,
                    AlsoKnownAs = u.AlsoKnownAs,
                    Email = u.Email,
                    MobilePhone = u.MobilePhone,
                    RoleValue = u.Role != null ? u.Role.Value : null,
                    RoleType = u.Role != null ? u.Role.RoleType : Raldalio.Shared.Enums.Administration.RoleType.Unassigned,
                    PhotoIdFileLocation = u.PhotoId.FilePath != null ? u.PhotoId.FilePath : null,
                    PhotoIdFileName = u.PhotoId.FileName != null ? u.PhotoId.FileName : null,
                    HomePhone = u.HomePhone,
                    PhotoId = u.PhotoId,
                    CoordinatorId = u.ParentId,
                    CoordinatorFirstName = u.Parent != null ? u.Parent.FirstName : null,
                    CoordinatorLastName = u.Parent != null ? u.Parent.LastName : null,
                    Zone = u.Address != null ? u.Address.Zone : Enums.User.Zone.None,
                    IsClient = u.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Client),
                }).ToListAsync();

                var userIds = usersList.Select(u => u.Id).ToList();

                var primaryContacts = await context.NextOfKin.Where(k => k.ContactOrder == 0 && userIds.Contains(k.UserId)).ToListAsync();

                var riskClientIds = usersList.Where(u => u.IsClient).Select(u => u.Id).ToList();

                var risksByUserId = await context.MyLife.Where(p => riskClientIds.Contains(p.UserId)).Select(p => new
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
                }).AsNoTracking().ToListAsync();

                // The Item.User constructor is called on the materialised list, after ToListAsync,
                // so it never has to be translated into SQL.
                return usersList.Select(u => new Item.User(u.Id, u.UserId, u.FirstName, u.LastName, u.AlsoKnownAs, u.Email, u.MobilePhone, u.RoleValue,
                    u.RoleType, u.PhotoIdFileLocation, u.PhotoIdFileName, u.HomePhone, u.PhotoId, u.CoordinatorId, u.CoordinatorFirstName,
                    u.CoordinatorLastName, u.Zone, u.IsClient)).ToList();
            }
        }
    }
}

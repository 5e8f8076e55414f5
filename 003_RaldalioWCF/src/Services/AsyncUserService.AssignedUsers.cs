/*
 * Builds the list of users a caller may see, narrowing one Entity Framework query by the
 * permissions on role and, for staff, by their recent or upcoming appointments. The filtered query
 * is projected to plain columns in SQL and loaded without change tracking. The rows are then
 * copied into User items in memory. All queries share one context that lives for the whole call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// Starts from users whose role type has the User flag and not the Archived flag, then
        /// narrows further when role lacks either view-all permission; id is the caller's own user
        /// id.
        /// </summary>
        public async Task<List<User>> GetAssignedUsers(int id)
        {
            using (var ctx = DbContextFactory.Create())
            {
                var query = ctx.Users.Where(u => u.Role.RoleType.HasFlag(RoleType.User) && !u.Role.RoleType.HasFlag(RoleType.Archived)).AsQueryable();

                // When role can view both all employees and all clients, nothing below runs and
                // every active user is returned. Example: a staff role with ViewAllEmployees but
                // not ViewAllClients sees its appointment clients, itself and every staff user.
                if ( !role.UserPermissions.ViewAllEmployees || !role.UserPermissions.ViewAllClients )
                {
                    if(role.IsClient)
                    {
                        // A client sees only its own record.
                        query = query.Where(u => u.Id == id);
                    }
                    else if(role.IsStaff)
                    {
                        // Copied into a local so the query below sends it as a plain value rather
                        // than reading role inside the expression.
                        var viewAllEmployees = role.UserPermissions.ViewAllEmployees;
                        // create a date filter that gets anything either
                        // still happening, or that will be coming
                        var date = DateTime.Today.AddDays(-7);

                        // find all appointments belonging to the context user
                        var clientIds = await ctx.Appointments.Where(p => p.StaffId == id && (p.Start >= date || p.RecurrenceType == 1 && p.OriginalOccerenceEnd >= date)).Select(p => p.ClientId).Distinct().ToListAsync();

                        // get the clients related to those appts
                        query = query.Where(u => clientIds.Contains(u.Id) || u.Id == id || (viewAllEmployees && u.Role.RoleType.HasFlag(RoleType.Staff)));
                    }
                    else if(!role.UserPermissions.ViewAllEmployees)
                    {
                        // all staff except for admin browsing staff
                        query = query.Where(u => u.Role.RoleType.HasFlag(RoleType.User));
                    }
                }

                // Only the listed columns are selected in SQL. The null checks give defaults, so a
                // user with no role comes back as Staff with a null RoleValue, and a user with no
                // parent has null coordinator names.
                var users = await query.AsNoTracking()
                    .Select(u => new
                    {
                        u.Id,
                        u.UserId,
                        u.FirstName,
                        u.LastName,
                        u.AlsoKnownAs,
                        u.Email,
                        u.MobilePhone,
                        RoleValue = u.Role != null ? u.Role.Value : null,
                        RoleType  = u.Role != null ? u.Role.RoleType : RoleType.Staff,
                        PhotoIdFileLocation = u.PhotoId.FilePath != null ? u.PhotoId.FilePath : null,
                        PhotoIdFileName = u.PhotoId.FileName != null ? u.PhotoId.FileName : null,
                        HomePhone = u.HomePhone,
                        PhotoId = u.PhotoId,
                        CoordinatorId = u.ParentId,
                        CoordinatorFirstName = u.Parent != null ? u.Parent.FirstName : null,
                        CoordinatorLastName = u.Parent != null ? u.Parent.LastName : null,
                        Zone = u.Address.Zone,
                        IsClient = u.Role.RoleType.HasFlag(RoleType.Client)
                    }).ToListAsync();

                // Ids are gathered so the next query can filter with Contains, which becomes an IN
                // list over these values.
                var userIds = users.Select(u => u.Id).ToList();

                // Loads the next-of-kin rows with ContactOrder 0 for the returned users.
                var primaryContacts = await ctx.NextOfKin.Where(k => k.ContactOrder == 0 && userIds.Contains(k.UserId)).ToListAsync();

                // The rows are already in memory here, so they are copied field by field into User
                // items. The context is disposed only after this return completes.
                return users.Select(u => new User()
                    {
                        Id = u.Id,
                        UserId = u.UserId,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        AlsoKnownAs = u.AlsoKnownAs,
                        Email = u.Email,
                        MobilePhone = u.MobilePhone,
                        RoleValue = u.RoleValue,
                        RoleType = u.RoleType,
                        PhotoIdFileLocation = u.PhotoIdFileLocation,
                        PhotoIdFileName = u.PhotoIdFileName,
                        HomePhone = u.HomePhone,
                        PhotoId = u.PhotoId,
                        CoordinatorId = u.CoordinatorId,
                        CoordinatorFirstName = u.CoordinatorFirstName,
                        CoordinatorLastName = u.CoordinatorLastName,
                        Zone = u.Zone
                    }).ToList();
            }
        }
    }
}

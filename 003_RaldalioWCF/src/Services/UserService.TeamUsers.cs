/*
 * Builds the list of users related to a given user from two sources: the teams that list the user
 * as a member, and appointments that link the user to clients or staff. Team rows are loaded
 * eagerly through one context, with service lines only when inculdeServiceLine is set, and mapped
 * with Mapper.MapTeam. For each team, its members and whatever GetAllTeamUsersRecur returns for
 * that team are collected. Appointment-linked UserEntity rows are then gathered according to the
 * role's ViewAllClients permission and mapped with Mapper.MapUser before the combined list is
 * returned.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        
        /// <summary>
        /// Get all team users
        /// </summary>
        private List<User> GetAllTeamUsers(int userId, Role inRole, bool inculdeServiceLine)
        {
            var result = new List<User>();
            var teams = new List<Team>();
            // Every query and every mapping call runs before the context is disposed at the end of
            // this block.
            using (var context = DbContextFactory.Create())
            {
                // Both branches run the same team query; this one also loads ServiceLines for each
                // member, so the mapped users carry them.
                if (inculdeServiceLine)
                {
                    // Keeps only teams whose Users contain userId; ToList runs the query first, so
                    // MapTeam executes in memory rather than being translated to SQL.
                    teams = (from p in context.Teams
                             .Include(p => p.Users)
                             .Include(p => p.Users.Select(u => u.Role))
                             .Include(p => p.Users.Select(u => u.Address))
                             .Include(p => p.Users.Select(u => u.ServiceLines))
                             .Include(p => p.Users.Select(u => u.Profile))
                             .Include(p => p.Leader.Role)
                             .Include(p => p.Leader.Address)
                             .Include(p => p.Leader.Profile)
                             .Include(p => p.ChildTeams.Select(u => u.Users))
                             .Include(p => p.Leader)
                             where p.Users.FirstOrDefault(u => u.Id == userId) != null
                             select p).ToList().Select(p =>
                             Mapper.MapTeam(p)
                             ).ToList();
                }
                else
                {
                    teams = (from p in context.Teams
                             .Include(p => p.Users)
                             .Include(p => p.Users.Select(u => u.Role))
                             .Include(p => p.Users.Select(u => u.Address))
                             .Include(p => p.Users.Select(u => u.Profile))
                             .Include(p => p.Leader.Role)
                             .Include(p => p.Leader.Address)
                             .Include(p => p.Leader.Profile)
                             .Include(p => p.ChildTeams.Select(u => u.Users))
                             .Include(p => p.Leader)
                             where p.Users.FirstOrDefault(u => u.Id == userId) != null
                             select p).ToList().Select(p =>Mapper.MapTeam(p)
                             ).ToList();
                }

                // A user who belongs to several teams, or who is also returned by the recursive
                // call, is appended more than once here.
                foreach (var team in teams)
                {
                    result.AddRange(team.Users);
                    result.AddRange(GetAllTeamUsersRecur(team.Id, inculdeServiceLine));
                }

                // Groups by Id and keeps the first occurrence, so Ids 5, 8, 5 become 5, 8; users
                // added later from appointments are not part of this grouping.
                result = result.GroupBy(s => s.Id).Select(g => g.FirstOrDefault()).ToList();

                // Holds unmapped entities from the appointment queries so they can all be mapped
                // in one pass at the end.
                var childUsersWithAllTeams = new List<UserEntity>();
                //If the user is authorized to view all clients, add all clients. Else, clients have to be related to staff's appointments
                if (inRole.UserPermissions.ViewAllClients)
                {
                    // With ViewAllClients, all users are loaded with their navigation properties,
                    // then filtered in memory to those whose Id appears as a ClientId on any
                    // appointment.
                    if (inculdeServiceLine)
                    {
                        childUsersWithAllTeams.AddRange(context.Users
                            .Include(p => p.HumanResources)
                            .Include(p => p.ServiceLines)
                            .Include(p => p.Parent)
                            .Include(p => p.Profile)
                            .Include(p => p.Address)
                            .Include(p => p.NextOfKin)
                            .Include(p => p.PrimaryDisability)
                            .Include(p => p.Role)
                            .ToList().Where(p => context.Appointments.Select(a => a.ClientId).Contains(p.Id)));
                    }
                    else
                    {
                        childUsersWithAllTeams.AddRange(context.Users
                            .Include(p => p.HumanResources)
                            .Include(p => p.Parent)
                            .Include(p => p.Profile)
                            .Include(p => p.Address)
                            .Include(p => p.NextOfKin)
                            .Include(p => p.PrimaryDisability)
                            .Include(p => p.Role)
                            .ToList().Where(p => context.Appointments.Select(a => a.ClientId).Contains(p.Id)));
                    }
                    // The cutoff is midnight seven days before today; any appointment starting at
                    // or after it counts, including future ones.
                    DateTime date = DateTime.Today.AddDays(-7);
                    // Adds the staff, with the Staff role flag, who have recent appointments where
                    // the given user is the client.
                    childUsersWithAllTeams.AddRange(context.Appointments
                            .Include(p => p.Staff)
                            .Include(p => p.Staff.NextOfKin)
                            .Include(p => p.Client.NextOfKin)
                            .Include(p => p.Staff.Role)
                            .Where(p => p.ClientId == userId && p.Staff.Role.RoleType.HasFlag(RoleType.Staff) && p.Start >= date)
                            .Include(d => d.Staff.Profile)
                            .Select(p => p.Staff).Include(p => p.Role).Distinct());
                }
                else
                {
                    // Without ViewAllClients, only clients who have recent appointments with this
                    // user as staff are added.
                    DateTime date = DateTime.Today.AddDays(-7);
                    childUsersWithAllTeams.AddRange(context.Appointments
                        .Include(p => p.Client)
                        .Include(p => p.Client.NextOfKin)
                        .Include(p => p.Client.Role)
                        .Where(p => p.StaffId == userId && p.Client.Role.RoleType.HasFlag(RoleType.Client) && p.Start >= date)
                        .Include(d => d.Client.Profile)
                        .Include(d => d.Client.Ethnicities)
                        .Select(p => p.Client).Include(p => p.Role).Distinct());

                    // This is the same staff lookup as in the other branch, so both paths include
                    // staff who serve this user as a client.
                    childUsersWithAllTeams.AddRange(context.Appointments
                        .Include(p => p.Staff)
                        .Include(p => p.Staff.NextOfKin)
                        .Include(p => p.Staff.Role)
                        .Where(p => p.ClientId == userId && p.Staff.Role.RoleType.HasFlag(RoleType.Staff) && p.Start >= date)
                        .Include(d => d.Staff.Ethnicities)
                        .Include(d => d.Staff.Profile)
                        .Select(p => p.Staff).Include(p => p.Role).Distinct());

                }
                // Mapped with null as the second argument and appended after the grouping step, so
                // these users are not deduplicated against the team users.
                result.AddRange(childUsersWithAllTeams.ToList().Select(p => Mapper.MapUser(p, null)));
            }

            // The list is empty when the user belongs to no team and no appointment or client
            // query matches.
            return result;
        }
    }
}

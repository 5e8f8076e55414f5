/*
 * Gathers users across a team hierarchy and filters them by role and termination date.
 * GetAllTeamUsersRecur loads one team, with its users, their related data and its child teams,
 * through Entity Framework and Mapper.MapTeam, then recurses into each child team with its own
 * context. GetTeamUsersByRole takes the user list returned by GetAllTeamUsers and narrows it.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data.Entity;
using System.Data;
using Raldalio.Entity.Entity;
using Raldalio.Shared;
using System.Web;
using MySql.Data.MySqlClient;

namespace Raldalio.WCF.Services
{
    public partial class UserService
    {
        private List<User> GetAllTeamUsersRecur(int teamId, bool IncludeServiceLine)
        {
            List<User> result = new List<User>();
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                Team team = new Team();
                if (IncludeServiceLine)
                {
                    // This branch differs from the other only by also eager-loading each user's
                    // ServiceLines.
                    team = Mapper.MapTeam(context.Teams
                        .Include(p => p.Users)
                        .Include(p => p.Users.Select(u => u.Role))
                        .Include(p => p.Users.Select(u => u.ServiceLines))
                        .Include(p => p.Users.Select(u => u.Address))
                        .Include(p => p.Users.Select(u => u.Profile))
                        .Include(p => p.Users.Select(u => u.NextOfKin))
                        .Include(p => p.Leader.Role)
                        .Include(p => p.Leader.Address)
                        .Include(p => p.Leader.Profile)
                        .Include(p => p.Leader)
                        .Include(p => p.ChildTeams)
                        .FirstOrDefault(p => p.Id == teamId));
                }
                else
                {
                    team = Mapper.MapTeam(context.Teams
                        .Include(p => p.Users)
                        .Include(p => p.Users.Select(u => u.Role))
                        .Include(p => p.Users.Select(u => u.Address))
                        .Include(p => p.Users.Select(u => u.Profile))
                        .Include(p => p.Users.Select(u => u.NextOfKin))
                        .Include(p => p.Leader.Role)
                        .Include(p => p.Leader.Address)
                        .Include(p => p.Leader.Profile)
                        .Include(p => p.Leader)
                        .Include(p => p.ChildTeams)
                        .FirstOrDefault(p => p.Id == teamId));
                }
                
                // The parent team's users are added before the child teams' users, so results come
                // out in depth-first order; a user found in several teams is not de-duplicated.
                result.AddRange(team.Users);
                foreach (Team childTeam in team.ChildTeams)
                {
                    result.AddRange(GetAllTeamUsersRecur(childTeam.Id, IncludeServiceLine));
                }
            }
            return result;
        }

        public List<User> GetTeamUsersByRole(int userId, Role role, bool includeTerminated = false, bool includeServiceLine = false)
        {
            List<User> allUsers = GetAllTeamUsers(userId, role, includeServiceLine);

            // RoleType is matched by its bits: if role.RoleType is 5 (bits 1 and 4) and a user's
            // is 4, then 4 & 5 = 4, which is nonzero, so that user is kept.
            IEnumerable<User> allNotTermUsers = allUsers.Where(u => ((u.Role.RoleType & role.RoleType) != 0));
            if (!includeTerminated)
            {
                // A null or DateTime.MinValue termination date counts as not terminated, and a
                // termination date of today still counts as active; a date of yesterday excludes
                // the user.
                allNotTermUsers = allNotTermUsers.Where(u => (DateTime.Today <= u.TerminationDate || u.TerminationDate == null || u.TerminationDate == DateTime.MinValue));
            }
            return allNotTermUsers.ToList();
        }
    }
}

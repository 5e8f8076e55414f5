/*
 * Builds the list of active client users whose risk assessments a given user may see, keeping only
 * clients with at least one recorded risk. One context first loads the role, then narrows a query
 * of client users by that role and by termination date, maps the rows to contract users, and
 * finally drops anyone lacking a risk in their MyLife record.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using System.Web.Security;


namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {

        /// <summary>
        /// Returns null when roleId matches no role; otherwise the list may be empty.
        /// </summary>
        public async Task<List<User>> GetUsersWithRiskAssessmentRights(int roleId, int userId)
        {
            using (var db = DbContextFactory.Create())
            {
                var role = await db.Roles.AsNoTracking().Include(p => p.UserPermissions).SingleOrDefaultAsync(p => p.Id == roleId);

                if (role == null)
                    return null;

                IQueryable<UserEntity> query = db.Users.AsNoTracking().Include(p => p.Role).Where(u => u.Role.RoleType.HasFlag(RoleType.Client));
                // Administrators see every client only with ViewAllClients; other roles see at
                // most themselves.
                if (role.RoleType.HasFlag(RoleType.SystemAdministrator))
                {
                    if (!role.UserPermissions.ViewAllClients)
                    {
                        // Appointments starting on or after this date count, so future ones
                        // qualify too; if today is the 20th, the cutoff is the 5th.
                        DateTime date = DateTime.Today.AddDays(-15);
                        List<int> recentClientIds = await db.Appointments.AsNoTracking().Where(p => p.StaffId == userId && p.Client != null && p.Start >= date && p.Status != Raldalio.Shared.Enums.Appointments.AppointmentStatus.Cancelled).Select(p => p.Client.Id).Distinct().ToListAsync();
                        query = query.Where(u => recentClientIds.Contains(u.Id));
                    }
                }
                else
                {
                    // Matches only when the caller is itself a client user.
                    query = query.Where(u => u.Id == userId);
                }


                // Null and DateTime.MinValue both mean not terminated; a termination dated today
                // already excludes the user.
                query = query.Where(u => u.TerminationDate == null || u.TerminationDate == DateTime.MinValue || u.TerminationDate > DateTime.Today);
                List<UserEntity> entities = await query.ToListAsync();
                List<User> users = entities.Select(p => Mapper.MapUser(p)).ToList();


                var relevantUserIds = users.Select(u => u.Id).ToList();
                // A user qualifies when any item in any of the eight domains has a risk; users
                // without a MyLife row are dropped.
                var userIdsWithRisks = await db.MyLife.AsNoTracking().Where(p => relevantUserIds.Contains(p.UserId))
                    .Where(p =>
                        p.ChoiceControlDomain.Items.Any(i => i.Risks.Any()) ||
                        p.CommunitySocialDomain.Items.Any(i => i.Risks.Any()) ||
                        p.CulturalRelationshipsDomain.Items.Any(i => i.Risks.Any()) ||
                        p.DailyLivingDomain.Items.Any(i => i.Risks.Any()) ||
                        p.EmotionalBehaviourWellbeingDomain.Items.Any(i => i.Risks.Any()) ||
                        p.EmploymentDomain.Items.Any(i => i.Risks.Any()) ||
                        p.LivingSituationDomain.Items.Any(i => i.Risks.Any()) ||
                        p.PhysicalHealthDomain.Items.Any(i => i.Risks.Any())
                    )
                    .Select(p => p.UserId)
                    .ToListAsync();

                // Filter the original user list to only include those with risk assessments
                users = users.Where(u => userIdsWithRisks.Contains(u.Id)).ToList();

                return users;
            }
        }

    }
}

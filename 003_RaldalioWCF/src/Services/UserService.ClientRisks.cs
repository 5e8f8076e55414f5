/*
 * Returns the active clients of a role and user who have at least one risk in any MyLife domain,
 * mapped to User objects. The role decides the candidates: counselling staff see every client or
 * only those they saw recently, and anyone else sees only their own client record. Candidates are
 * filtered by termination date, their risk flags come from one MyLife query, and only clients with
 * a flagged domain are mapped and returned.
 */
using System;
using System.Collections.Generic;
using Raldalio.Utilities;
using System.ServiceModel;
using System.Security;
using System.Security.Cryptography;
using Raldalio.Entity;
using System.Data.Entity;
using System.ServiceModel.Activation;
using Raldalio.WCF.Extensions;
using System.Transactions;
using Raldalio.Entity.Items;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Data;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.WCF.Services
{
    public partial class UserService : Raldalio.WCF.Contracts.IUserContract
    {
        public List<User> GetClientsWithRisks(int roleId, int userId)
        {
            List<User> userList = null;
            using (var DbCtx = DbContextFactory.Create())
            {
                // The role's RoleType flags and its UserPermissions decide which candidate set is
                // built below.
                var role = DbCtx.Roles.Include(p => p.UserPermissions).SingleOrDefault(p => p.Id == roleId);
                
                IEnumerable<UserEntity> clients = null;
                IEnumerable<UserEntity> realClients = null;
                if (role.RoleType.HasFlag(RoleType.CounsellingPsychSocialStaff))
                {
                    if (role.UserPermissions.ViewAllClients)
                    {
                        // All users are loaded into memory before the client-role filter, so
                        // HasAny runs in .NET rather than in the database.
                        clients = DbCtx.Users.Include(p => p.Role).ToList().Where(u => u.Role.RoleType.HasAny(RoleType.TPSSocialClient));
                    }
                    else
                    {
                        // The cutoff is midnight fifteen days back, so if today is the 20th,
                        // appointments starting on or after the 5th count.
                        DateTime fiteenthDaysBefore = DateTime.Today.AddDays(-15);
                        realClients = DbCtx.Appointments.Include(p => p.Client)
                                            .Where(p => p.StaffId == userId && p.Client != null && p.Start >= fiteenthDaysBefore && p.Status != AppointmentStatus.Deleted)
                                            .Select(s => s.Client).Include(p => p.Role).Distinct();
                    }
                }
                else
                {
                    // A caller outside counselling staff gets at most one candidate, their own
                    // user, and only if their role is a client role.
                    clients = DbCtx.Users.Include(p => p.Role).ToList().Where(u => u.Role.RoleType.HasAny(RoleType.TPSSocialClient) && u.Id == userId);                    
                }

                if (realClients != null)
                {
                    // The appointment-based set replaces clients only in the staff branch that
                    // lacks ViewAllClients.
                    clients = realClients;
                }

                // A client is kept if the termination date is unset, is DateTime.MinValue, or is
                // today or later; a date of yesterday drops the client.
                clients = clients.Where(u => (DateTime.Today <= u.TerminationDate || !u.TerminationDate.HasValue || u.TerminationDate == DateTime.MinValue));

                if (clients != null)
                {
                    userList = clients.ToList().Select(p => Mapper.MapUser(p, null, false, false,
                                                                           false, false, false, false, false)).ToList();

                    // get client risks
                    var riskClientIds = clients.Select(u => u.Id).ToList();
                    // One query returns a row per MyLife record for the candidates, with eight
                    // flags that are true when any item in that domain has a risk.
                    var risksByUserId = DbCtx.MyLife
                                           .Where(p => riskClientIds.Contains(p.UserId))
                                             .Select(
                                              p => new
                                              {
                                                  UserId = p.UserId,
                                                  ChoiceControlRisks = p.ChoiceControlDomain.Items.Any(i => i.Risks.Any()),
                                                  CommunitySocialRisks = p.CommunitySocialDomain.Items.Any(i => i.Risks.Any()),
                                                  CulturalRelationshipsRisks = p.CulturalRelationshipsDomain.Items.Any(i => i.Risks.Any()),
                                                  DailyLivingRisks = p.DailyLivingDomain.Items.Any(i => i.Risks.Any()),
                                                  EmotionalBehaviourRisks = p.EmotionalBehaviourWellbeingDomain.Items.Any(i => i.Risks.Any()),
                                                  EmploymentRisks = p.EmploymentDomain.Items.Any(i => i.Risks.Any()),
                                                  LivingSituationRisks = p.LivingSituationDomain.Items.Any(i => i.Risks.Any()),
                                                  PhysicalHealthRisks = p.PhysicalHealthDomain.Items.Any(i => i.Risks.Any())
                                              })
                                           .AsNoTracking().ToList();

                    userList = clients.Select(u =>
                    {
                        // A client with no MyLife row gets null here and is dropped. If a client
                        // has several rows, only the first one found is checked.
                        var riskInfo = risksByUserId.FirstOrDefault(r => r.UserId == u.Id);
                        // For example, a client whose only risk is in the DailyLiving domain is
                        // kept, but a client whose eight flags are all false is dropped.
                        return riskInfo != null && (riskInfo.ChoiceControlRisks || riskInfo.CommunitySocialRisks ||
                                                    riskInfo.CulturalRelationshipsRisks || riskInfo.DailyLivingRisks ||
                                                    riskInfo.EmotionalBehaviourRisks || riskInfo.EmploymentRisks ||
                                                    riskInfo.LivingSituationRisks || riskInfo.PhysicalHealthRisks)
                                           ? u : null;
                    }).ToList().Where(p => p != null).Select(d => Mapper.MapUser(d, null, false, false, false, false, false, 
                                                                         false, false)).ToList();
                }

                // The list holds only mapped clients with risks, so it can be empty.
                return userList;
            }
        }
    }
}

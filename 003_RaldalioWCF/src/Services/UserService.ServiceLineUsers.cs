/*
 * Reads users from the database, each call through its own context created by DbContextFactory,
 * and returns them as User objects built by Mapper.MapUser. Each query eagerly loads the
 * navigation properties its caller needs, keeps users whose role shares at least one flag with the
 * requested RoleType, and, where offered, drops users whose termination date has passed. The
 * statistics query also loads every MyLife record and attaches each one to the user with the
 * matching id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        
        /// <summary>
        /// Returns users of the given role flags with address, next of kin, service lines and their
        /// types and documents loaded, ignoring termination dates.
        /// </summary>
        public List<User> GetRosterUsers(RoleType roleType)
        {
            var users = new List<User>();
            using (var dbContext = DbContextFactory.Create())
            {
                var userList = new List<UserEntity>();
                // The first ToList pulls every user with these includes from the database, so the
                // role test runs in memory. A user is kept when their role shares any bit with
                // roleType: with a mask combining two flags, a user holding either flag matches.
                userList = dbContext.Users.Include(p => p.Role).Include(p => p.Address)
                    .Include(p => p.ServiceLines).Include(p => p.NextOfKin).Include(p => p.ServiceLines.Select(s => s.ServiceType))
                    .Include(p => p.ServiceLines.Select(s => s.ServiceDocuments)).ToList().Where(p => (p.Role.RoleType & roleType) != 0)
                    .ToList();
                
                // Mapping happens inside the using block, while the context is still open.
                users = userList.Select(p => Mapper.MapUser(p,
                    null, false, true, false)).ToList();
            }

            return users;
        }

        
        /// <summary>
        /// Builds the wide user list used for statistics, loading goals, disabilities, training,
        /// clients, HR data and more, then attaching each user's MyLife record. Users of every role
        /// are returned.
        /// </summary>
        public List<User> GetUsersForStatistics(bool includeTerminated = false)
        {
            List<User> users = null;
            List<MyLife> MyLife = null;
            using (var dbContext = DbContextFactory.Create())
            {
                var users1 = dbContext.Users.Include(p => p.ServiceLines)
                    .Include(p => p.ServiceLines.Select(s => s.ServiceDocuments))
                    .Include(p => p.ServiceLines.Select(s => s.ServiceType))
                    .Include(p => p.ServiceLines.Select(s => s.Funding))
                    .Include(p => p.Role)
                    .Include(p => p.Goals)
                    .Include(p => p.Disabilities)
                    .Include(p => p.PrimaryDisability)
                    .Include(p => p.Profile)
                    .Include(p => p.Training)
                    .Include(p => p.StaffTraining)
                    .Include(p => p.StaffTraining.HealthTraining)
                    .Include(p => p.Clients)
                    .Include(p => p.ActionPlans)
                    .Include(p => p.HumanResources)
                    .Include(p => p.Languages)
                    .Include(p => p.Ethnicities)
                    .Include(p => p.Address);

                // MyLife records are loaded with three domains for all users, not only those kept
                // by the termination filter below.
                var myLife1 = dbContext.MyLife
                    .Include(d => d.CulturalRelationshipsDomain)
                    .Include(d => d.CommunitySocialDomain)
                    .Include(d => d.EmploymentDomain);

                if (myLife1 != null)
                {
                    MyLife = myLife1.ToList().Select(p => Mapper.MapMyLife(p)).ToList();
                }
                
                if (!includeTerminated)
                {
                    // Keeps users whose termination date is today or later, is unset, or holds
                    // DateTime.MinValue. Someone terminated yesterday is dropped; someone
                    // terminating tomorrow is kept.
                    users1 = users1.Where(u => DateTime.Today <= u.TerminationDate
                                               || u.TerminationDate == null
                                               || u.TerminationDate == DateTime.MinValue);
                }
                
                if (users1 != null)
                {
                    users = users1.ToList().Select(p => Mapper.MapUser(p,
                        null, false, true, true,
                        true)).ToList();

                    if (MyLife.Count > 0)
                    {
                        users.ForEach(p =>
                        {
                            // Users without a MyLife record get null; if several records share a
                            // UserId, the first one returned is used.
                            p.MyLife = MyLife.FirstOrDefault(d => d.UserId == p.Id);
                        });
                    }
                }

                return users;
            }
        }

        
        /// <summary>
        /// Returns users of the given role flags with service lines, service types and address
        /// loaded, optionally skipping terminated users.
        /// </summary>
        public List<User> GetUsersWithServiceLines(RoleType roleType, bool includeTerminated = false)
        {
            List<User> users = null;
            using (var dbContext = DbContextFactory.Create())
            {
                // Unlike GetRosterUsers, the role test here is part of the database query, so only
                // matching users are materialized.
                var users1 = dbContext.Users.Include(p => p.ServiceLines)
                    .Include(p => p.ServiceLines.Select(s => s.ServiceType))
                    .Include(p => p.Role)
                    .Include(p => p.Address).
                    Where(u => ((u.Role.RoleType & roleType) != 0));

                if (!includeTerminated)
                {
                    users1 = users1.Where(u => DateTime.Today <= u.TerminationDate
                                               || u.TerminationDate == null
                                               || u.TerminationDate == DateTime.MinValue);
                }
                
                if (users1 != null)
                {
                    users = users1.ToList().Select(p => Mapper.MapUser(p,
                        null, false, true, false)).ToList();
                }

                return users;
            }
        }

        
        /// <summary>
        /// Returns users of the given role flags with goals, each goal's steps, and the parent user
        /// loaded, for progress reporting.
        /// </summary>
        public List<User> GetClientProgress(RoleType roleType, bool includeTerminated = false)
        {
            List<User> users = null;
            using (var dbContext = DbContextFactory.Create())
            {
                var users1 = dbContext.Users
                    .Include(p => p.Goals)
                    .Include(p => p.Role)
                    .Include(p => p.Goals.Select(g => g.Steps))
                    .Include(p => p.Parent).
                    Where(u => ((u.Role.RoleType & roleType) != 0));

                if (!includeTerminated)
                {
                    users1 = users1.Where(u => DateTime.Today <= u.TerminationDate
                                               || u.TerminationDate == null
                                               || u.TerminationDate == DateTime.MinValue);
                }
                
                if (users1 != null)
                {
                    // Mapped with different flags from the other queries, matching the smaller set
                    // of loaded relations.
                    users = users1.ToList().Select(p => Mapper.MapUser(p,
                        null,
                        false,
                        false,
                        true)).ToList();
                }

                return users;
            }
        }
    }
}

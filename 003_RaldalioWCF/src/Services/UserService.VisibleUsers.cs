/*
 * Builds the list of users that one user may see, all within a single database context. It gathers
 * the members of every team the user belongs to and of every team ranked below the highest of
 * those. It then adds users linked through recent appointments and, if asked, the full user table.
 * All entities are mapped to User items, and the result is deduplicated by Id. The caller's own
 * profile is appended last, so a user in no team gets back only that profile.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services {
	public partial class UserService : IUserContract {
		/// <summary>
		/// The role argument decides only which appointment lookup runs, through its ViewAllClients
		/// permission. The includeServiceLine flag switches which related data is loaded and which
		/// HumanResources filters apply.
		/// </summary>
		public List<User> GetVisibleUsersById(int userId, Role role, bool includeTerminated = false, bool includeServiceLine = false, bool viewAllUsers = false) {
			List<User> usersOutput = new List<User>();
			List<Team> serviceLines = new List<Team>();
			List<Team> serviceLinesForTerminated = new List<Team>();
			User myProfile = new User();

			int? highestRank = null;
			using (RaldalioDevDB context = DbContextFactory.Create()) {
				myProfile = Mapper.MapUser(context.Users.Include(u => u.Role).Include(p => p.Ethnicities).Include(p => p.Languages).FirstOrDefault(p => p.Id == userId));
				// This unmapped entity is kept so that the viewAllUsers branch can put the caller
				// into its entity list.
				UserEntity me = context.Users.SingleOrDefault(p => p.Id == userId);


				// Both queries keep only teams whose members include userId. ToList runs before
				// Mapper.MapTeam so that mapping happens in memory, outside the LINQ to Entities
				// query.
				if (includeServiceLine) {
					serviceLines = context.Teams.Include(p => p.Leader).Include(p => p.Leader.PrimaryDisability).Include(p => p.Leader.Profile).Include(p => p.Leader.Role).Include(p => p.Leader.Address).Include(p => p.Leader.Ethnicities).Include(p => p.Leader.Languages).Include(p => p.Users).Include(p => p.Users.Select(u => u.Role)).Include(p => p.Users.Select(u => u.Address)).Include(p => p.Users.Select(u => u.ServiceLines)).Include(p => p.Users.Select(u => u.PrimaryDisability)).Include(p => p.Users.Select(u => u.Profile)).Include(p => p.ChildTeams.Select(u => u.Users)).Where(p => p.Users.Any(u => u.Id == userId)).ToList().Select(p => Mapper.MapTeam(p)).ToList();
				} else {
					serviceLines = context.Teams.Include(p => p.Leader).Include(p => p.Leader.Profile).Include(p => p.Leader.Role).Include(p => p.Leader.Address).Include(p => p.Leader.Ethnicities).Include(p => p.Leader.Languages).Include(p => p.Users).Include(p => p.Users.Select(u => u.Role)).Include(p => p.Users.Select(u => u.Address)).Include(p => p.Users.Select(u => u.Profile)).Include(p => p.Users.Select(u => u.NextOfKin)).Include(p => p.ChildTeams.Select(u => u.Users)).Where(p => p.Users.Any(u => u.Id == userId)).ToList().Select(p => Mapper.MapTeam(p)).ToList();
				}
				// With no team membership every lookup below is skipped, and the output holds only
				// the caller's profile.
				if (serviceLines.Count != 0) {
					// For example, teams ranked 2 and 5 give 5. The next query then loads every
					// team ranked below 5, whether or not the caller is a member, which includes
					// the rank-2 team again.
					highestRank = serviceLines.Select(p => p.Rank).Max();
					if (includeServiceLine) {
						serviceLinesForTerminated = context.Teams.Include(p => p.Leader).Include(p => p.Leader.Profile).Include(p => p.Leader.Role).Include(p => p.Leader.Address).Include(p => p.Leader.Ethnicities).Include(p => p.Leader.Languages).Include(p => p.Users).Include(p => p.Users.Select(u => u.Role)).Include(p => p.Users.Select(u => u.Address)).Include(p => p.Users.Select(u => u.Profile)).Include(p => p.Users.Select(u => u.ServiceLines)).Include(p => p.ChildTeams.Select(u => u.Users)).Where(p => p.Rank < highestRank).ToList().Select(p => Mapper.MapTeam(p)).ToList();
					} else {

						serviceLinesForTerminated = context.Teams.Include(p => p.Leader).Include(p => p.Leader.Profile).Include(p => p.Leader.Role).Include(p => p.Leader.Address).Include(p => p.Leader.Ethnicities).Include(p => p.Leader.Languages).Include(p => p.Users).Include(p => p.Users.Select(u => u.Role)).Include(p => p.Users.Select(u => u.Address)).Include(p => p.Users.Select(u => u.Profile)).Include(p => p.Users.Select(u => u.NextOfKin)).Include(p => p.ChildTeams.Select(u => u.Users)).Where(p => p.Rank < highestRank).ToList().Select(p => Mapper.MapTeam(p)).ToList();
					}


					// This strips the caller from each mapped team's member list, so the caller
					// enters the output only through the later additions.
					serviceLines.Select(p => p.Users).ToList().ForEach((s) => {
						s.RemoveAll(q => q.Id == userId);
						usersOutput.AddRange(s);
					});
					serviceLinesForTerminated.Select(p => p.Users).ToList().ForEach((s) => {
						s.RemoveAll(q => q.Id == userId);
						usersOutput.AddRange(s);
					});
					
					// Keeps the first user per Id, because a person can belong to several of the
					// loaded teams.
					usersOutput = usersOutput.GroupBy(s => s.Id).Select(g => g.FirstOrDefault()).ToList();

					List<UserEntity> me2 = new List<UserEntity>();

					// Both client queries load the whole Users table and filter in memory. The
					// filter keeps users with HumanResources set, and with a service line set or
					// absent according to includeServiceLine.
					if (role.UserPermissions.ViewAllClients) {
						if (includeServiceLine) {
							var clients = context.Users.Include(p => p.HumanResources).Include(p => p.Parent).Include(p => p.Profile).Include(p => p.Address).Include(p => p.NextOfKin).Include(p => p.Languages).Include(p => p.Role).ToList().Where(p => p.HumanResources != null && p.HumanResources.ServiceLine != null);
							me2.AddRange(clients);
						} else {
							var clients = context.Users.Include(p => p.HumanResources).Include(p => p.Parent).Include(p => p.Profile).Include(p => p.Address).Include(p => p.NextOfKin).Include(p => p.Languages).Include(p => p.Role).ToList().Where(p => p.HumanResources != null && p.HumanResources.ServiceLine == null);
							me2.AddRange(clients);
						}

						// Staff with the VE role flag who had an appointment with the caller as
						// client in the last 7 days are added.
						DateTime date = DateTime.Today.AddDays(-7);

						me2.AddRange(context.Appointments.Include(p => p.Staff).Include(p => p.Client.Role).Include(p => p.Client.NextOfKin).Include(p => p.Client.Ethnicities).Include(p => p.Staff.Ethnicities).Include(p => p.Client.Languages).Include(p => p.Staff.Role).Where(p => p.ClientId == userId && p.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.VE) && p.Start >= date).Include(d => d.Staff.Profile).Select(p=>p.Staff).Distinct()); //fetch previous staff members
					} else {
						// Without the permission the window widens to 100 days. It covers clients
						// with the NextOfKin flag seen by the caller as staff, and VE staff who
						// saw the caller as client.
						DateTime date = DateTime.Today.AddDays(-100);

						me2.AddRange(context.Appointments.Include(p => p.Client).Include(p => p.Client.Role).Where(p => p.StaffId == userId && p.Client.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.NextOfKin) && p.Start >= date).Select(p => p.Client).Include(p => p.Role).Include(p => p.NextOfKin).Include(p => p.Languages).Distinct()); //fetch previous clients
						me2.AddRange(context.Appointments.Include(p => p.Staff).Include(p => p.Staff.NextOfKin).Include(p => p.Staff.Role).Include(p => p.Staff.Ethnicities).Where(p => p.ClientId == userId && p.Staff.Role.RoleType.HasFlag(Shared.Enums.Administration.RoleType.VE) && p.Start >= date).Select(p => p.Staff).Include(d => d.Ethnicities).Include(d => d.Languages).Include(p => p.NextOfKin).Include(p => p.Role).Distinct()); //fetch previous staff members
					}

					// These entries may repeat users already present, and the final grouping
					// removes those repeats.
					usersOutput.AddRange(me2.ToList().Select(p => Mapper.MapUser(p)));

					// Adds the caller's entity and every user whose HumanResources is missing, or
					// whose service line is set or absent according to includeServiceLine.
					if (viewAllUsers) {
						List<UserEntity> list = new List<UserEntity>();
						list.Add(me);
						if (includeServiceLine) {
							list.AddRange(context.Users.Include(p => p.HumanResources).Include(p => p.ServiceLines).Include(p => p.Parent).Include(p => p.Profile).Include(p => p.Address).Include(p => p.NextOfKin).Include(p => p.Languages).Include(p => p.Role).ToList().Where(u => u.HumanResources == null || u.HumanResources.ServiceLine != null));
						} else {
							list.AddRange(context.Users.Include(p => p.HumanResources).Include(p => p.Parent).Include(p => p.Profile).Include(p => p.Address).Include(p => p.NextOfKin).Include(p => p.Ethnicities).Include(p => p.Languages).ToList().Where(u => u.HumanResources == null || u.HumanResources.ServiceLine == null));
						}

						List<User> usersFromServiceLines = new List<User>();
						if (list != null) {
							usersFromServiceLines = list.Select(p => Mapper.MapUser(p)).ToList();
							usersOutput.AddRange(usersFromServiceLines);
						}

					}
					// A user is dropped only if TerminationDate is set, is not MinValue, and falls
					// before today. A date of today is kept. The caller's profile is added after
					// this filter, so it is never removed here.
					if (!includeTerminated) {
						usersOutput = usersOutput.Where(u => !(u.TerminationDate < DateTime.Today && u.TerminationDate != null && u.TerminationDate != DateTime.MinValue)).ToList();
					}
				}
			}

			usersOutput.Add(myProfile);
			// The grouping keeps the first entry per Id. If the caller already came in through the
			// viewAllUsers list, that earlier mapping is kept instead of myProfile.
			usersOutput = usersOutput.GroupBy(s => s.Id).Select(g => g.FirstOrDefault()).ToList();
			return usersOutput;
		}
	}
}

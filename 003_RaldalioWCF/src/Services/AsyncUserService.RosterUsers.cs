/*
 * Loads the users whose role matches a set of role flags, optionally leaving out terminated users,
 * and returns them as detached item objects with their role, HR flags, parent coordinator, service
 * lines and service documents. The work runs in two stages: a database query that projects only
 * the needed columns into anonymous shapes, then an in-memory mapping of those shapes into the
 * Entity.Items types.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.WCF.Contracts;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Enums.Service;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// RoleType is tested as bit flags: a user matches when its role shares at least one bit
        /// with roleType, so a roleType of zero matches nobody. When includeTerminated is false, a
        /// user is kept only if its termination date is null, today or later, or DateTime.MinValue.
        /// For example, a date of yesterday is excluded, while today is kept. No skip or take is
        /// applied, so every matching user is returned.
        /// </summary>
        public async Task<List<User>> GetPageableCoordinatorsByFilter(RoleType roleType, bool includeTerminated)
        {
            // Both stages finish inside this block, with the query materialized by ToListAsync and
            // the mapping by ToList, so nothing reads from the context after it is disposed.
            using (var db = DbContextFactory.Create())
            {
                // AsNoTracking together with the anonymous projection fetches only the listed
                // columns, without change tracking. A missing HumanResources or Parent becomes
                // null. Service lines with no ServiceType are dropped inside the query, which is
                // what lets the mapping below read sl.ServiceType without a null check.
                var users = await db.Users.AsNoTracking()
                    .Where(u =>
                        (u.Role.RoleType & roleType) != 0 &&
                        (includeTerminated || (u.TerminationDate >= DateTime.Today || u.TerminationDate == null) || u.TerminationDate == DateTime.MinValue)
                    )
                    .Select(u => new
                    {
                        u.Id,
                        u.FirstName,
                        u.LastName,
                        u.UserType,
                        u.CompanyName,
                        u.TerminationDate,
                        u.UserId,
                        HumanResources = u.HumanResources != null ? new { u.HumanResources.IsSalary, u.HumanResources.OnPhonePlan } : null,
                        Role = new { u.Role.Id, u.Role.RoleType, u.Role.Rank, u.Role.Value },
                        Coordinator = u.Parent != null ? new { u.Parent.Id, u.Parent.FirstName, u.Parent.LastName, u.Parent.UserType } : null,
                        ServiceLines = u.ServiceLines.Select(sl => sl.ServiceType != null ? new
                        {
                            sl.Id,
                            sl.UserId,
                            sl.Status,
                            sl.Start,
                            sl.End,
                            ServiceType = new { sl.ServiceType.Id, sl.ServiceType.Name, sl.ServiceType.Code, sl.ServiceType.CanAddClaims, sl.ServiceType.CanRecurAppointments },
                            Documents = sl.ServiceDocuments.Select(d => new
                            {
                                d.Id,
                                d.WeeklyHours,
                                d.StartDate,
                                d.EndDate,
                                d.ReceiveDate
                            }).ToList()
                        } : null).Where(sl => sl != null).ToList()
                    }).ToListAsync();

                // Runs in memory over the fetched rows. The Parent navigation becomes Coordinator.
                // Every service line gets its own new ServiceType instance, so lines that share a
                // type in the database do not share an object here.
                var result = users.Select(u => new Entity.Items.User
                {
                    Id = u.Id,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    UserType = u.UserType,
                    CompanyName = u.CompanyName,
                    TerminationDate = u.TerminationDate,
                    UserId = u.UserId,
                    HumanResources = u.HumanResources != null ? new HumanResources { IsSalary = u.HumanResources.IsSalary, OnPhonePlan = u.HumanResources.OnPhonePlan } : null,
                    Role = new Role { Id = u.Role.Id, RoleType = u.Role.RoleType, Rank = u.Role.Rank, Value = u.Role.Value },
                    Coordinator = u.Coordinator != null ? new User { Id = u.Coordinator.Id, FirstName = u.Coordinator.FirstName, LastName = u.Coordinator.LastName, UserType = u.Coordinator.UserType } : null,
                    ServiceLines = u.ServiceLines.Select(sl => new ServiceLine
                    {
                        Id = sl.Id,
                        UserId = sl.UserId,
                        Status = sl.Status,
                        Start = sl.Start,
                        End = sl.End,
                        ServiceType = new ServiceType { Id = sl.ServiceType.Id, Name = sl.ServiceType.Name, Code = sl.ServiceType.Code, CanAddClaims = sl.ServiceType.CanAddClaims, CanRecurAppointments = sl.ServiceType.CanRecurAppointments },
                        Documents = sl.Documents.Select(d => new ServiceDocument
                        {
                            Id = d.Id,
                            WeeklyHours = d.WeeklyHours,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate,
                            ReceiveDate = d.ReceiveDate
                        }).ToList()
                    }).ToList()
                }).ToList();

                // The list is empty when no user matches the filter.
                return result;
            }
        }
    }
}

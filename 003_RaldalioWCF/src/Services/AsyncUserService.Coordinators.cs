/*
 * Loads all users whose role carries the Coordinator or SysAdministrator flag, together with their
 * role, address, service lines (each with service type and documents) and a trimmed view of their
 * parent user. One untracked query projects only the needed columns into anonymous rows, and those
 * rows are then copied into new User objects once the query has run. A fresh database context is
 * created for each call and disposed before the method returns.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;
using Raldalio.Data;
using System.Data.Entity;
using System.Linq;

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        public async Task<List<User>> GetCoordinatorsAsync()
        {
            // The context lives only for this call, so the returned objects are detached and any
            // lazy navigation on them cannot reach the database afterwards.
            using (RaldalioDevDB context = DbContextFactory.Create())
            {
                // The role test works on flag bits: a RoleType of Coordinator|X passes because
                // masking with Coordinator gives Coordinator back. Users with no Role are filtered
                // out before the bit test. AsNoTracking keeps the rows out of the change tracker,
                // and ConfigureAwait(false) lets the method resume without the captured context.
                var coordinators = await context.Users.AsNoTracking()
                    .Where(u => u.Role != null && ((u.Role.RoleType & RoleType.Coordinator) == RoleType.Coordinator || (u.Role.RoleType & RoleType.SysAdministrator) == RoleType.SysAdministrator))
                    .Select(u => new
                    {
                        u.Id,
                        u.FirstName,
                        u.LastName,
                        u.CompanyName,
                        u.MobilePhone,
                        u.WorkPhone,
                        u.TerminationDate,
                        u.EmploymentStartDate,
                        u.UserType,
                        Role = u.Role != null ? new Role()
                        {
                            Id = u.Role.Id,
                            Value = u.Role.Value,
                            RoleType = u.Role.RoleType
                        } : null,
                        Address = u.Address != null ? new Address()
                        {
                            Street = u.Address.Street,
                            City = u.Address.City,
                            Suburb = u.Address.Suburb,
                            PostalCode = u.Address.PostalCode
                        } : null,
                        ServiceLines = u.ServiceLines.Select(sl => new ServiceLine()
                        {
                            Id = sl.Id,
                            UserId = sl.UserId,
                            Status = sl.Status,
                            End = sl.End,
                            Start = sl.Start,
                            ServiceType = sl.ServiceType != null ? new ServiceType()
                            {
                                Id = sl.ServiceType.Id,
                                Name = sl.ServiceType.Name,
                                CanRecurAppointments = sl.ServiceType.CanRecurAppointments
                            } : null,
                            Documents = sl.ServiceDocuments.Select(d => new ServiceDocument()
                            {
                                Id = d.Id,
                                WeeklyHours = d.WeeklyHours,
                                StartDate = d.StartDate,
                                EndDate = d.EndDate,
                                ReceiveDate = d.ReceiveDate
                            }).ToList()
                        }).ToList(),
                        Coordinator = u.Parent != null ? new User
                        {
                            Id = u.Parent.Id,
                            FirstName = u.Parent.FirstName,
                            LastName = u.Parent.LastName
                        } : null
                    }).ToListAsync().ConfigureAwait(false);

                // The top-level User objects are built here in memory, not inside the query, from
                // the anonymous rows already loaded.
                var users = new List<User>();

                foreach (var user in coordinators)
                {
                    // Coordinator comes from the parent user and holds only Id, FirstName and
                    // LastName. It is null when the user has no parent.
                    users.Add(new User
                    {
                        Id = user.Id,
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        CompanyName = user.CompanyName,
                        MobilePhone = user.MobilePhone,
                        WorkPhone = user.WorkPhone,
                        TerminationDate = user.TerminationDate,
                        EmploymentStartDate = user.EmploymentStartDate,
                        Role = user.Role,
                        Address = user.Address,
                        UserType = user.UserType,
                        ServiceLines = user.ServiceLines,
                        Coordinator = user.Coordinator
                    });
                }

                // When no user matches, this is an empty list, not null.
                return users;
            }
        }


    }
}

/*
 * Lists the distinct clients who have a non-cancelled appointment with one staff member starting
 * on or after a point fifteen days back. The database query shapes each client into anonymous rows
 * with role, coordinator, service lines and their documents. A second pass in memory copies those
 * rows into the returned item objects, keeping only the fields the query selected.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;
namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// Returns an empty list when the staff member has no matching appointments.
        /// </summary>
        public async Task<List<Raldalio.Entity.Items.User>> GetAppointmentUsersAsync(int staffId)
        {
            // The context is disposed when the method returns, but ToListAsync has already
            // materialized every row, so the in-memory mapping below needs no open connection.
            using var db = DbContextFactory.Create();

            // Today's midnight minus fifteen days: if today is the 20th, appointments starting
            // from midnight on the 5th count, including any in the future.
            var dateThreshold = DateTime.Today.AddDays(-15);
            // Appointments without a client are dropped, and Distinct runs on the client before
            // shaping, so a client with several appointments appears once. Only service lines that
            // have a service type are loaded.
            var data = await db.Appointments.AsNoTracking()
                .Where(p => p.StaffId == staffId && p.Client != null
                    && p.Start >= dateThreshold && p.Status != AppointmentStatus.Cancelled)
                .Select(p => p.Client).Distinct()
                .Select(c => new
                {
                    c.Id,
                    c.FirstName,
                    c.LastName,
                    Role = c.Role,
                    Coordinator = c.Parent,
                    ServiceLines = c.ServiceLines.Where(sl => sl.ServiceType != null).Select(sl => new
                    {
                        sl.Id,
                        sl.UserId,
                        sl.Status,
                        sl.Start,
                        sl.End,
                        ServiceType = new { sl.ServiceType.Id, sl.ServiceType.Name, sl.ServiceType.CanAddClaims, sl.ServiceType.CanRecurAppointments },
                        Documents = sl.ServiceDocuments.Select(d => new
                        {
                            d.Id,
                            d.WeeklyHours,
                            d.StartDate,
                            d.EndDate,
                            d.ReceiveDate
                        }).ToList()
                    }).ToList()
                })
                .ToListAsync();

            // Role and Coordinator stay null when absent, and a coordinator carries only id, names
            // and user type. ServiceType is read without a null check because the query already
            // excluded lines without one.
            var users = data.Select(c =>  new Raldalio.Entity.Items.User
            {
                Id = c.Id,
                FirstName = c.FirstName,
                LastName = c.LastName,
                Role = c.Role == null ? null : new Role 
                { 
                    Id = c.Role.Id, 
                    RoleType = c.Role.RoleType,
                    Rank = c.Role.Rank,
                    Value = c.Role.Value
                },
                Coordinator = c.Coordinator == null ? null : new Raldalio.Entity.Items.User
                {
                    Id = c.Coordinator.Id,
                    FirstName = c.Coordinator.FirstName,
                    LastName = c.Coordinator.LastName,
                    UserType = c.Coordinator.UserType,
                },
                ServiceLines = c.ServiceLines.Select(sl => new ServiceLine
                {
                    Id = sl.Id,
                    UserId = sl.UserId,
                    Status = sl.Status,
                    Start = sl.Start,
                    End = sl.End,
                    ServiceType = new ServiceType 
                    { 
                        Id = sl.ServiceType.Id, 
                        Name = sl.ServiceType.Name, 
                        CanAddClaims = sl.ServiceType.CanAddClaims,
                        CanRecurAppointments = sl.ServiceType.CanRecurAppointments
                    },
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

            // The list is empty rather than null when nothing matched.
            return users;
        }
    }
}

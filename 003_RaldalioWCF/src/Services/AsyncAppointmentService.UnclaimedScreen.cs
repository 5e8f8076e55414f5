/*
 * Loads the unclaimed appointments that start within the last three months, each with its client
 * and staff member and each of those people's parent, exposed as Coordinator. The work runs in two
 * stages: a database query that projects into anonymous types, then an in-memory copy into
 * UnclaimedAppointment and User objects. The context is created per call and disposed when the
 * method returns, after the awaited query has fully loaded its rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Threading.Tasks;
using System.Data.Entity;
using Raldalio.WCF.Contracts;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.WCF.Services
{
    /// <inheritdoc />
    public partial class AsyncAppointmentService : IAsyncAppointmentContract
    {
        /// <inheritdoc />
        public async Task<List<UnclaimedAppointment>> GetUnclaimedAppointmentScreenData()
        {
            using RaldalioDevDB db = DbContextFactory.Create();

            // The cutoff uses local time and is inclusive through the >= filter below. AddMonths
            // clips the day when needed, so starting from the 31st and landing in a 30-day month
            // gives the 30th.
            var threeMonthsAgo = DateTime.Now.AddMonths(-3);

            // Only the listed columns reach the query. A missing client, staff member or parent
            // comes back as null through the conditional expressions. There is no OrderBy, so row
            // order is whatever the database returns.
            var results = await db.UnclaimedAppointments
            .Where(p => p.Start >= threeMonthsAgo)
            .Select(p => new
            {
                p.Id,
                p.ClientId,
                Client = p.Client != null ? new
                {
                    p.Client.Id,
                    p.Client.FirstName,
                    p.Client.LastName,
                    Coordinator = p.Client.Parent != null ? new
                    {
                        p.Client.Parent.Id,
                        p.Client.Parent.FirstName,
                        p.Client.Parent.LastName,
                    } : null
                } : null,
                p.StaffId,
                Staff = p.Staff != null ? new
                {
                    p.Staff.Id,
                    p.Staff.FirstName,
                    p.Staff.LastName,
                    Coordinator = p.Staff.Parent != null ? new
                    {
                        p.Staff.Parent.Id,
                        p.Staff.Parent.FirstName,
                        p.Staff.Parent.LastName,
                    } : null
                } : null,
                p.Start,
                p.End,
                p.Note,
                p.Type,
                p.Status
            })
            .ToListAsync();


            // This stage runs in memory over the loaded list. Each User gets only Id, FirstName
            // and LastName, and any other properties keep their defaults. A null client, staff
            // member or coordinator stays null.
            return results.Select(p => new UnclaimedAppointment
            {
                Id = p.Id,
                ClientId = p.ClientId,
                Client = p.Client == null ? null : new User
                {
                    Id = p.Client.Id,
                    FirstName = p.Client.FirstName,
                    LastName = p.Client.LastName,
                    Coordinator = p.Client.Coordinator == null ? null : new User
                    {
                        Id = p.Client.Coordinator.Id,
                        FirstName = p.Client.Coordinator.FirstName,
                        LastName = p.Client.Coordinator.LastName
                    }
                },
                StaffId = p.StaffId,
                Staff = p.Staff == null ? null : new User
                {
                    Id = p.Staff.Id,
                    FirstName = p.Staff.FirstName,
                    LastName = p.Staff.LastName,
                    Coordinator = p.Staff.Coordinator == null ? null : new User
                    {
                        Id = p.Staff.Coordinator.Id,
                        FirstName = p.Staff.Coordinator.FirstName,
                        LastName = p.Staff.Coordinator.LastName
                    }
                },
                Start = p.Start,
                End = p.End,
                Note = p.Note,
                Type = p.Type,
                Status = p.Status
            })
            .ToList();

        }
    }
}

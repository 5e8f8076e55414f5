/*
 * Gathers the staff linked to one client. Worker staff come from appointments that are recent or
 * recurring; the client's parent and lead support worker are then appended. All three are loaded
 * through one database context and mapped into a single returned list.
 */
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using Raldalio.Shared.Enums.Administration;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.SessionState;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        public System.Collections.Generic.List<Entity.Items.User> GetCurrentStaff(int id)
        {
            var result = new List<Entity.Items.User>();
            using (var context = DbContextFactory.Create())
            {
                // The cutoff is midnight fourteen days before today, so an appointment counts if
                // it starts on or after that day.
                var date = DateTime.Today.AddDays(-14);
                var appointments = context.Appointments
                    .Include(p => p.Staff)
                    .Include(p => p.Staff.Role)
                    .Where(p => p.ClientId == id && p.Staff.Role.RoleType.HasFlag(Raldalio.Shared.Enums.Administration.RoleType.Worker)
                    && (p.Start >= date || p.RecurrenceInfo != null))
                    .Select(p => p.Staff)
                    .Include(p => p.Role)
                    .Include(p => p.PhotoId)
                    .Distinct()
                    .ToList();

                if (appointments != null)
                {
                    // Mapping runs on the materialised list, so Mapper.MapUser executes in memory
                    // rather than inside the query.
                    result = appointments.ToList().Select(p => Mapper.MapUser(p)).ToList();
                }

                // SingleOrDefault yields null when no user has this id, leaving only appointment
                // staff.
                var client = context.Users
                    .Include(p => p.Parent)
                    .Include(p => p.Parent.Role)
                    .Include(p => p.Parent.PhotoId)
                    .Include(p => p.LeadSupportWorker)
                    .Include(p => p.LeadSupportWorker.Role)
                    .Include(p => p.LeadSupportWorker.PhotoId)
                    .Include(p => p.Role)
                    .SingleOrDefault(p => p.Id == id);

                // Parent and lead support worker are each appended only when that relation is set.
                if (client != null && client.Parent != null)
                {
                    result.Add(Mapper.MapUser(client.Parent));
                }
                if (client != null && client.LeadSupportWorker != null)
                {
                    result.Add(Mapper.MapUser(client.LeadSupportWorker));
                }
            }

            // The list is empty when the client has no qualifying appointments or relations.
            return result;
        }
    }
}

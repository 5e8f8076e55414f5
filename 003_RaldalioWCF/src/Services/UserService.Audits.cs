/*
 * Handles user lookups, audit queries and team-link updates for the user service. Each method
 * opens its own context from DbContextFactory, loads entities with their related rows, and maps
 * them to item types through Mapper before the context is disposed. Current locations come from
 * AppointmentService, using the appointment that covers the present moment. The two update methods
 * compare stored and incoming linked users by Id, then remove and attach links before a single
 * save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Extensions;
using Raldalio.Entity;
using Ent = Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System.Data.Entity.SqlServer;
using Raldalio.Shared.Enums.Administration;
using System.Data.Entity;
using Raldalio.Data;
using Raldalio.Utilities;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        private object locker = new object();
        /// <summary>
        /// Lists users whose role matches roleType, optionally leaving out terminated ones, and
        /// sets a location for contract agency users. Each returned item holds the user's Id and
        /// FullName.
        /// </summary>
        public List<Entity.Items.ClientLocationItem> GetUserAndLocations(RoleType roleType, bool includeTerminated = false)
        {
            List<ClientLocationItem> items = null;
            AppointmentService appointmentService = new AppointmentService();
            using (var db = DbContextFactory.Create())
            {
                // Every user is loaded first, and HasAny then filters the roles in memory against
                // the loaded rows.
                var users = db.Users.AsNoTracking().Include(p => p.HumanResources).Include(p => p.Role).ToList().Where(u => u.Role.RoleType.HasAny(roleType));
                if (!includeTerminated)
                {
                    // A user is kept if the termination date is null, is MinValue, or is today or
                    // later. For example, a date of tomorrow keeps the user, and a date of
                    // yesterday drops them.
                    users = users.Where(u => (DateTime.Today <= u.TerminationDate || u.TerminationDate == null || u.TerminationDate == DateTime.MinValue) == true);
                }
                if (users != null)
                {
                    items = users.Select(p => { return new ClientLocationItem(p.Id, p.FullName); }).ToList();

                    foreach (ClientLocationItem item in items)
                    {
                        // Passing the current time as both ends of the range asks for an
                        // appointment in progress now, and only the first result is used.
                        var appt = appointmentService.GetAppointmentsByRange(item.Id, DateTime.Now, DateTime.Now).FirstOrDefault();
                        // For any other role, or when there is no current appointment with staff,
                        // Location keeps its default value.
                        if (roleType == RoleType.ContractAgency && appt?.Staff != null)
                        {
                            var location = "Currently with " + appt.Staff.FullName;
                            item.Location = location;
                        }
                    }
                }
                return items;
            }
        }
        /// <summary>
        /// Returns an empty string unless roleType is ContractAgency and the user has a current
        /// appointment with staff.
        /// </summary>
        public string GetLocation(int userId, RoleType roleType)
        {
            var location = string.Empty;

            var appointmentService = new AppointmentService();
            using (var db = DbContextFactory.Create())
            {
                var appt = appointmentService.GetAppointmentsByRange(userId, DateTime.Now, DateTime.Now).FirstOrDefault();

                if (roleType == RoleType.ContractAgency && appt?.Staff != null)
                {
                    location = "Currently with " + appt.Staff.FullName;
                }
            }
            return location;
        }
        public List<Entity.Items.Disability> GetUserDisabilities(int userId)
        {
            List<Disability> items = new List<Disability>();
            using (var db = DbContextFactory.Create())
            {
                // Include loads the user's disabilities together with the user.
                var disabilities = db.Users.Include(p => p.Disabilities).SingleOrDefault(p => p.Id == userId).Disabilities;
                if (disabilities != null)
                {
                    items = disabilities.ToList().Select(p => { return Mapper.MapDisability(p); }).ToList();
                }
            }
            return items;
        }
        public List<Entity.Items.Audit> GetAuditsByUser(int id)
        {
            List<Audit> items = new List<Audit>();
            using (var db = DbContextFactory.Create())
            {
                // An audit matches if id appears as its client, staff or user. An audit whose
                // ClientId and UserId both equal id is still returned only once.
                var audits = db.Audits.Include(p => p.User).Include(p => p.Staff).Include(p => p.Client).Where(p => p.ClientId == id || p.StaffId == id || p.UserId == id);
                if (audits != null)
                {
                    // ToList runs the query inside the using block, so Mapper works on loaded
                    // entities before the context is disposed.
                    items = audits.ToList().Select(p => { return Mapper.MapAudit(p); }).ToList();
                }
            }
            return items;
        }
        public List<Entity.Items.Audit> GetAuditsById(int id)
        {
            List<Audit> items = new List<Audit>();
            using (var db = DbContextFactory.Create())
            {
                // Matches on the audited object's id, not on any person linked to the audit.
                var audits = db.Audits.Include(p => p.User).Include(p => p.Staff).Include(p => p.Client).Where(p => p.ObjectId == id);
                if (audits != null)
                {
                    items = audits.ToList().Select(p => { return Mapper.MapAudit(p); }).ToList();
                }
            }
            return items;
        }
        public List<Entity.Items.Audit> GetAuditsByString(string name)
        {
            List<Audit> items = new List<Audit>();
            name = name.Trim();
            using (var db = DbContextFactory.Create())
            {
                // Every audit is loaded, and the trimmed name is then tested with HasName in
                // memory.
                var audits = db.Audits.Include(p => p.User).Include(p => p.Staff).Include(p => p.Client).ToList().Where(p => p.HasName(name));
                if (audits != null)
                {
                    items = audits.ToList().Select(p => { return Mapper.MapAudit(p); }).ToList();
                }
            }
            return items;
        }
        public void UpdateUserContractors(User user)
        {
            // An empty incoming list returns at once, so it never clears a user's existing
            // contractors.
            if (user.Contractors.Count == 0)
            {
                return;
            }
            using (var db = DbContextFactory.Create())
            {
                var existingTeam = db.Users.Include(p => p.Contractors).Where(s => s.Id == user.Id).FirstOrDefault();
                var contractors = user.Contractors.ToList().Select(p => { return Mapper.MapUser(p); }).ToList();
                
                // Comparison is by Id only. For example, stored {1,2,3} and incoming {2,3,4} give
                // toRemove {1} and toAdd {4}.
                var toRemove = existingTeam.Contractors.Except(contractors, (dis => dis.Id)).ToList();
                var toAdd = contractors.Except(existingTeam.Contractors, (dis => dis.Id)).ToList();

                // toRemove was copied to a list first, so removing from Contractors does not
                // change a sequence that is still being enumerated.
                toRemove.ForEach(c => existingTeam.Contractors.Remove(c));

                foreach (Ent.UserEntity contractor in toAdd)
                {
                    // Mapped contractors are new, untracked objects. Attaching them links existing
                    // user rows instead of inserting new users. Role is cleared first so that its
                    // object is not attached along with the contractor.
                    if (db.Entry(contractor).State == EntityState.Detached)
                    {
                        contractor.Role = null;
                        db.Users.Attach(contractor);
                    }
                    existingTeam.Contractors.Add(contractor);
                }
                // Removals and additions are written together in one SaveChanges.
                db.SaveChanges();
            }
        }
        /// <summary>
        /// This method has no guard for an empty list, so an empty Clients list removes all of the
        /// user's stored client links.
        /// </summary>
        public void UpdateContractorClients(User user)
        {
            using (var db = DbContextFactory.Create())
            {
                var existingTeam = db.Users.Include(p => p.Clients).Where(s => s.Id == user.Id).FirstOrDefault();
                var clients = user.Clients.ToList().Select(p => { return Mapper.MapUser(p); }).ToList();

                var toRemove = existingTeam.Clients.Except(clients, (dis => dis.Id)).ToList();
                var toAdd = clients.Except(existingTeam.Clients, (dis => dis.Id)).ToList();

                toRemove.ForEach(c => existingTeam.Clients.Remove(c));

                foreach (Ent.UserEntity client in toAdd)
                {
                    if (db.Entry(client).State == EntityState.Detached)
                    {
                        client.Role = null;
                        db.Users.Attach(client);
                    }
                    existingTeam.Clients.Add(client);
                }
                db.SaveChanges();
            }
        }
    }
}

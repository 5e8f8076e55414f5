using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Raldalio.Data;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.User;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class UserService : IUserContract
    {
        /// <summary>
        /// Links the client to each of their current staff (GetCurrentStaff) not linked yet; links
        /// already there, Admin ones included, are kept.
        /// </summary>
        public void UpdateMyStaff(int clientId)
        {
            var staffIds = GetCurrentStaff(clientId).Select(p => p.Id).Distinct().ToList();
            using (var db = DbContextFactory.Create())
            {
                var linked = db.MyUsers.Where(m => m.ClientUserId == clientId).Select(m => m.StaffUserId).ToList();
                foreach (var staffId in staffIds.Where(s => !linked.Contains(s)))
                {
                    db.MyUsers.Add(Mapper.MapMyUser(new MyUser(clientId, staffId, MyUserStatus.None)));
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// The client's current staff (GetCurrentStaff), each with their coordinator and the start
        /// of their next booking with the client (DateTime.MinValue when none is booked).
        /// </summary>
        public List<MyStaffUser> GetCurrentMyStaff(int id)
        {
            var staffIds = GetCurrentStaff(id).Select(p => p.Id).Distinct().ToList();
            using (var db = DbContextFactory.Create())
            {
                var now = DateTime.Now;
                var upcoming = db.Appointments
                    .Where(p => p.ClientId == id && p.Start >= now && p.Status != AppointmentStatus.Cancelled)
                    .Select(p => new { p.StaffId, p.Start })
                    .ToList();
                var staff = db.Users.Include(p => p.Parent).Where(p => staffIds.Contains(p.Id)).ToList();

                return staffIds.Select(staffId => new MyStaffUser(Mapper.MapUser(staff.Single(p => p.Id == staffId)))
                {
                    NextAppointment = upcoming.Where(p => p.StaffId == staffId).Select(p => p.Start).DefaultIfEmpty().Min()
                }).ToList();
            }
        }
    }
}

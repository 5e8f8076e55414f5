/*
 * A light staff row built from a User: names, id, the coordinator's display name and a next
 * appointment time.
 */
using System;

namespace Raldalio.Entity.Items
{
    public class MyStaffUser
    {
        public MyStaffUser()
        {
        }

        /// <summary>
        /// A null user leaves every member at its default. Coordinator is copied only when
        /// user.Coordinator exists, and it takes that coordinator's FullName, which depends on the
        /// coordinator's UserType. NextAppointment is never set here.
        /// </summary>
        public MyStaffUser(User user)
        {
            if (user != null)
            {
                FirstName = user.FirstName;
                LastName = user.LastName;
                UserId = user.Id;
                if (user.Coordinator != null)
                    Coordinator = user.Coordinator.FullName;
            }
        }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int UserId { get; set; }
        public string Coordinator { get; set; }
        public DateTime NextAppointment { get; set; }
    }
}

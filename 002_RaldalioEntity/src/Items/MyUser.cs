/*
 * Links one staff user to one client user, with a MyUserStatus and a note. Each side is held as
 * both an int id and a User object.
 */
using Raldalio.Shared.Enums.User;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class MyUser
    {
        public MyUser()
        {
        }

        /// <summary>
        /// The arguments run client first, then staff. Only the ids, the status and an empty Note
        /// are set; Id, StaffUser and ClientUser keep their defaults.
        /// </summary>
        public MyUser(int clientId, int staffId, MyUserStatus status)
        {
            Status = status;
            ClientUserId = clientId;
            StaffUserId = staffId;
            Note = String.Empty;
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int StaffUserId { get; set; }
        [DataMember]
        public int ClientUserId { get; set; }
        [DataMember]
        public User StaffUser { get; set; }
        [DataMember]
        public User ClientUser { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public MyUserStatus Status { get; set; }
    }
}

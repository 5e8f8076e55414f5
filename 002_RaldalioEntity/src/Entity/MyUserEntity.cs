/*
 * Links one staff user to one client user, with a note and a MyUserStatus for the link.
 */
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    public class MyUserEntity
    {
        /// <summary>
        /// Passes this instance to EntityHelper.ShallowCopyEntity and returns the result as a
        /// MyUserEntity.
        /// </summary>
        public MyUserEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public MyUserEntity()
        {
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int StaffUserId { get; set; }
        
        [DataMember]
        public int ClientUserId { get; set; }
        
        [DataMember]
        public UserEntity StaffUser { get; set; }
        
        [DataMember]
        public UserEntity ClientUser { get; set; }

        [DataMember]
        public string Note { get; set; }
        
        /// <summary>
        /// Unlike every other member of this class, it carries no DataMember attribute.
        /// </summary>
        public MyUserStatus Status { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// The sign-in details of one user. LoginId is both key and the user's Id.
    /// </summary>
    public class LoginEntity
    {
        public LoginEntity()
        {
            Mobiles = new List<MobileEntity>();
        }

        public LoginEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int LoginId { get; set; }

        public virtual UserEntity User { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// The stored password hash, never the plain password.
        /// </summary>
        public string Password { get; set; }

        public bool UsingTempPassword { get; set; }

        public int? Pin { get; set; }

        public string Key { get; set; }

        public string ImpersonationToken { get; set; }

        public DateTime LastLoggedIn { get; set; }

        public bool PCActive { get; set; }

        public string PCVersion { get; set; }

        /// <summary>
        /// How many mobiles may be registered to this login.
        /// </summary>
        public int MobileDeviceLimit { get; set; }

        public virtual ICollection<MobileEntity> Mobiles { get; set; }
    }
}

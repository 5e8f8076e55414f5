using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Sign-in details of a user, keyed by LoginId (the user's Id), with the mobiles registered to it.
    /// </summary>
    [Serializable, DataContract]
    public class Login
    {
        [DataMember]
        public int LoginId { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public int? Pin { get; set; }

        [DataMember]
        public DateTime LastLoggedIn { get; set; }

        [DataMember]
        public bool UsingTempPassword { get; set; }

        [DataMember]
        public bool PCActive { get; set; }

        [DataMember]
        public string PCVersion { get; set; }

        [DataMember]
        public string ImpersonationToken { get; set; }

        [DataMember]
        public int MobileDeviceLimit { get; set; }

        [DataMember]
        public List<Mobile> Mobiles { get; set; }
    }
}

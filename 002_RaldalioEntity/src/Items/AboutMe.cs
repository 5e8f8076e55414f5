/*
 * Holds a user's personal profile: support and coordination hours plus free-text answers about who
 * they are, what keeps them safe and what should change. It is serialized as a data contract and
 * linked to its User.
 */
using System;
using System.Data.Entity;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class AboutMe
    {
        /// <summary>
        /// Copies user.Id into UserId and keeps the same User as the navigation property, so the
        /// two agree from the start. A null user throws when Id is read.
        /// </summary>
        public AboutMe(User user)
        {
            UserId = user.Id;
            User = user;
        }

        public AboutMe()
        {
        }

        #region Public Properties

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public float SupportHours { get; set; }

        [DataMember]
        public float CoordinationHours { get; set; }

        [DataMember]
        public string HopesAndAmbitions { get; set; }

        [DataMember]
        public string WhoAmI { get; set; }

        [DataMember]
        public string HowCanIKeepSafe { get; set; }

        [DataMember]
        public string WhatWorksWell { get; set; }

        [DataMember]
        public string WhatNeedsToChange { get; set; }

        #endregion Public Properties
    }
}

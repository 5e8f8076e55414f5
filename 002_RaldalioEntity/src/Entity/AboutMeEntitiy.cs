/*
 * Holds a user's about-me record: support and coordination hours as floats, plus five free-text
 * answers about the person. It is tied to a user through both UserId and the User object.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    public class AboutMeEntitiy
    {
        /// <summary>
        /// Clone hands the copying to EntityHelper.ShallowCopyEntity and returns the copy typed as
        /// this class.
        /// </summary>
        public AboutMeEntitiy Clone()
        {
            return EntityHelper.ShallowCopyEntity<AboutMeEntitiy>(this);
        }
        public int UserId { get; set; }
        [DataMember]
        public UserEntity User { get; set; }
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
    }
}

/*
 * Groups a user's training into three lists: health, further and other. IsReference = true lets
 * the entries point back to this object while it is serialized once. Both constructors start all
 * three lists empty, so entries can be added without null checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class StaffTraining
    {
        public StaffTraining()
        {
            HealthTraining = new List<HealthTraining>();
            FurtherTraining = new List<FurtherTraining>();
            OtherTraining = new List<OtherTraining>();
        }
        /// <summary>
        /// Reads user.Id, so a null user throws NullReferenceException. Use the parameterless
        /// constructor when there is no user.
        /// </summary>
        public StaffTraining(User user)
        {
            User = user;
            UserId = user.Id;
            HealthTraining = new List<HealthTraining>();
            FurtherTraining = new List<FurtherTraining>();
            OtherTraining = new List<OtherTraining>();
        }

        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public User User { get; set; }
        [DataMember]
        public List<HealthTraining> HealthTraining { get; set; }
        [DataMember]
        public List<FurtherTraining> FurtherTraining { get; set; }
        [DataMember]
        public List<OtherTraining> OtherTraining { get; set; }
    }
}

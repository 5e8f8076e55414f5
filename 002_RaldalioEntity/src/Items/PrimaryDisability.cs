/*
 * Pairs a user id with the id of that user's primary disability, as a serializable record.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class PrimaryDisability
    {
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public int PrimaryDisabilityId { get; set; }
    }
}

using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Further training record of a user: details and a completion date, no type or level.
    /// </summary>
    [Serializable, DataContract]
    public class FurtherTraining
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public DateTime DateCompleted { get; set; }
    }
}

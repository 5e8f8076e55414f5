/*
 * One other training entry for a user, with a TrainingType, details and a completion date.
 * IsReference = true keeps the link to the owning StaffTraining as a reference.
 */
using Raldalio.Shared.Enums.Training;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class OtherTraining
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public StaffTraining Training { get; set; }
        [DataMember]
        public TrainingType Type { get; set; }
        [DataMember]
        public string Details { get; set; }
        [DataMember]
        public DateTime DateCompleted { get; set; }
    }
}

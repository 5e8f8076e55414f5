/*
 * One health training entry for a user, with a TrainingLevel, details and start and completion
 * dates. IsReference = true makes DataContractSerializer keep object identity, so the back link to
 * the owning StaffTraining is not written out repeatedly.
 */
using Raldalio.Shared.Enums.Training;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class HealthTraining
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public StaffTraining Training { get; set; }
        [DataMember]
        public TrainingLevel Level { get; set; }
        [DataMember]
        public string Details { get; set; }
        [DataMember]
        public DateTime DateStarted { get; set; }
        [DataMember]
        public DateTime DateCompleted { get; set; }
    }
}

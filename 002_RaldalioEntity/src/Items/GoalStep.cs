using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.MyPlan;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class GoalStep
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int GoalId { get; set; }

        [DataMember]
        public int StepOrder { get; set; }

        [DataMember]
        public string Step { get; set; }

        [DataMember]
        public GoalStepStatus Status { get; set; }
    }
}

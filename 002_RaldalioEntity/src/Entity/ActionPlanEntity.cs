using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.MyPlan;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// KnownType lists each subtype so DataContract serialization can round-trip an
    /// ActionPlanEntity reference.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SILActionPlanEntity))]
    [KnownType(typeof(QUAVAVANActionPlanEntity))]
    public abstract class ActionPlanEntity
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public UserEntity User { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime DateModified { get; set; }

        public LevelOfRisk LevelOfRisk { get; set; }

        /// <summary>
        /// Virtual navigation to the plan's safety plan.
        /// </summary>
        public virtual SafetyPlanEntity SafetyPlan { get; set; }
    }
}

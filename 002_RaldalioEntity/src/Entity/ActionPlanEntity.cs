/*
 * Abstract base for action plans. It holds the owner, timestamps, risk level and safety plan.
 * KnownType lets a data contract serializer read the SIL and QUAVAVAN subclasses through a member
 * declared as ActionPlanEntity.
 */
using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.MyPlan;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    [KnownType(typeof(SILActionPlanEntity))]
    [KnownType(typeof(QUAVAVANActionPlanEntity))]
    public abstract class ActionPlanEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// The User object is not a DataMember, so serialization sends UserId but leaves out the
        /// User object.
        /// </summary>
        public UserEntity User { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }

        [DataMember]
        public LevelOfRisk LevelOfRisk { get; set; }

        [DataMember]
        public virtual SafetyPlanEntity SafetyPlan { get; set; }
    }
}

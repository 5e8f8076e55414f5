/*
 * Base action plan for a user, carrying timestamps, a risk level and an embedded SafetyPlan. The
 * KnownType attribute lets a serializer send or receive a SILActionPlan wherever an ActionPlan is
 * declared.
 */
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.MyPlan;
using System;
using System.Data.Entity;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    [KnownType(typeof(SILActionPlan))]
    public class ActionPlan
    {
        #region Public Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }

        [DataMember]
        public SafetyPlan SafetyPlan { get; set; }

        [DataMember]
        public LevelOfRisk LevelOfRisk { get; set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Creates an empty SafetyPlan so that a new plan never starts with a null one.
        /// </summary>
        public ActionPlan()
        {
            SafetyPlan = new SafetyPlan();
        }

        #endregion Constructor
    }
}

/*
 * ActionPlan subtype that adds the same hour and free-text fields AboutMe has, plus two fields on
 * safety risks and how they are managed. It inherits the base constructor, so its SafetyPlan
 * starts non-null.
 */
using Raldalio.Entity.Entity;
using System.Data.Entity;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class SILActionPlan : ActionPlan
    {
        #region Public Properties

        /// <summary>
        /// These are separate from SafetyPlan.SupportHours and CoordinationHours, and nothing here
        /// copies values between them.
        /// </summary>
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

        [DataMember]
        public string WhatCanPutMySafetyAtRisk { get; set; }

        [DataMember]
        public string HowCanItBeManaged { get; set; }

        #endregion Public Properties
    }
}

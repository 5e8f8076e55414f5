/*
 * Free-text safety planning answers and hour figures belonging to one ActionPlan. The ActionPlan
 * creates an empty instance in its constructor and refers to it through its SafetyPlan property.
 */
using Raldalio.Entity.Entity;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class SafetyPlan
    {
        #region Public Properties

        [DataMember]
        public string RelevantHistoricalInformation { get; set; }

        [DataMember]
        public string IdentifySituationsAndBehaviours { get; set; }

        [DataMember]
        public float SupportHours { get; set; }

        [DataMember]
        public float CoordinationHours { get; set; }

        #endregion Public Properties

        #region Data Members

        /// <summary>
        /// A SafetyPlan made by ActionPlan's constructor starts with 0 here rather than the plan's
        /// Id, since neither class copies the Id across.
        /// </summary>
        [DataMember]
        public int ActionPlanId { get; set; }

        [DataMember]
        public string WhatImpactsMySafety { get; set; }

        [DataMember]
        public string WhatStressesMeTheMost { get; set; }

        [DataMember]
        public string EarlyWarningSigns { get; set; }

        [DataMember]
        public string HowCanIHelpMyself { get; set; }

        [DataMember]
        public string HowCanMySupportHelpMe { get; set; }

        [DataMember]
        public string WhatShouldMySupportNotDo { get; set; }

        [DataMember]
        public string InCaseOfEmergency { get; set; }

        #endregion Data Members
    }
}

/*
 * A safety plan of free-text answers attached to an action plan. Its key is ActionPlanId, so each
 * action plan has at most one safety plan and the two share an id.
 */
using Raldalio.Shared.Enums.User;
using System.ComponentModel.DataAnnotations;

namespace Raldalio.Entity.Entity
{
    public class SafetyPlanEntity
    {
        public SafetyPlanEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int ActionPlanId { get; set; }
        /// <summary>
        /// Navigation to the plan named by ActionPlanId; the ORM pairs the two by naming
        /// convention.
        /// </summary>
        public ActionPlanEntity ActionPlan { get; set; }

        #region Safety Plan Fields

        public string RelevantHistoricalInformation { get; set; }

        public string IdentifySituationsAndBehaviours { get; set; }

        public string WhatImpactsMySafety { get; set; }

        public string WhatStressesMeTheMost { get; set; }

        public string EarlyWarningSigns { get; set; }

        public string HowCanIHelpMyself { get; set; }

        public string HowCanMySupportHelpMe { get; set; }

        public string WhatShouldMySupportNotDo { get; set; }

        public string InCaseOfEmergency { get; set; }

        #endregion
    }
}

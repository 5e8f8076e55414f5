/*
 * Extends the base action plan with support and coordination hours and a set of free-text plan
 * answers, so each row carries both the base fields and these.
 */
using Raldalio.Shared.Enums.MyPlan;
using Raldalio.Shared.Enums.User;
using System;
using System.ComponentModel.DataAnnotations;

namespace Raldalio.Entity.Entity
{
    public class SILActionPlanEntity : ActionPlanEntity
    {
        /// <summary>
        /// Returns the helper's result typed as SILActionPlanEntity, so callers keep the derived
        /// type.
        /// </summary>
        public SILActionPlanEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public float SupportHours { get; set; }

        public float CoordinationHours { get; set; }

        #region Action Plan Fields

        public string HopesAndAmbitions { get; set; }

        public string WhoAmI { get; set; }

        public string HowCanIKeepSafe { get; set; }

        public string WhatWorksWell { get; set; }

        public string WhatNeedsToChange { get; set; }

        public string WhatCanPutMySafetyAtRisk { get; set; }

        public string HowCanItBeManaged { get; set; }

        #endregion
    }
}

/*
 * A goal in a user's plan. It has draft and progress statuses, dates, a target choice, ordered
 * steps, linked action plans, and free-text fields describing the goal, its outcome and the
 * support needed.
 */
using Raldalio.Shared.Enums.MyPlan;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class GoalEntity
    {
        public GoalEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        public int UserId { get; set; }

        [ForeignKey("UserId")]
        public UserEntity User { get; set; }

        public GoalDraftStatus DraftStatus { get; set; }

        public GoalStatus Status { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Non-nullable, so it holds DateTime.MinValue until a completion date is written.
        /// </summary>
        public DateTime DateCompleted { get; set; }

        /// <summary>
        /// Steps and ActionPlans are not initialized, so they are null on a new goal until assigned
        /// or loaded.
        /// </summary>
        public List<GoalStepEntity> Steps { get; set; }

        public ICollection<ActionPlanEntity> ActionPlans { get; set; }

        public ByWhen ByWhen { get; set; }

        public DateTime CompleteByDate { get; set; }

        public DateTime DateStarted { get; set; }

        #region Goal Entities

        /// <summary>
        /// These text fields start as empty strings, so a new goal only reads them as null if null
        /// is set explicitly.
        /// </summary>
        public string Value { get; set; } = string.Empty;

        public string Outcome { get; set; } = string.Empty;

        public string WhatPreventedYou { get; set; } = string.Empty;

        public string Capabilities { get; set; } = string.Empty;

        public string SupportNeeded { get; set; } = string.Empty;

        public string ProgressComment { get; set; } = string.Empty;

        public string ReviewComment { get; set; } = string.Empty;

        /// <summary>
        /// Share of the steps completed, 0 to 100.
        /// </summary>
        public double Percentage { get; set; }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.MyPlan;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A client's goal with its ordered steps; text fields start empty, like the stored goal.
    /// </summary>
    [Serializable, DataContract]
    public class Goal
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public GoalDraftStatus DraftStatus { get; set; }

        [DataMember]
        public GoalStatus Status { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateCompleted { get; set; }

        [DataMember]
        public DateTime DateStarted { get; set; }

        [DataMember]
        public ByWhen ByWhen { get; set; }

        [DataMember]
        public DateTime CompleteByDate { get; set; }

        [DataMember]
        public List<GoalStep> Steps { get; set; }

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string Outcome { get; set; } = string.Empty;

        [DataMember]
        public string WhatPreventedYou { get; set; } = string.Empty;

        [DataMember]
        public string Capabilities { get; set; } = string.Empty;

        [DataMember]
        public string SupportNeeded { get; set; } = string.Empty;

        [DataMember]
        public string ProgressComment { get; set; } = string.Empty;

        [DataMember]
        public string ReviewComment { get; set; } = string.Empty;

        [DataMember]
        public double Percentage { get; set; }
    }
}

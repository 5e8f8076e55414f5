using System;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One change to a leave balance, with the accrued and earned balances it started from.
    /// </summary>
    public class LeaveAdjustmentEntity
    {
        public int Id { get; set; }

        public int LeaveBalanceId { get; set; }

        public virtual LeaveBalanceEntity LeaveBalance { get; set; }

        public LeaveBalanceType EntitlementId { get; set; }

        public DateTime DateAdjusted { get; set; }

        public string Description { get; set; }

        public double AccruedOpeningBalance { get; set; }

        public double AccruedAdjustment { get; set; }

        public double EarnedOpeningBalance { get; set; }

        public double EarnedAdjustment { get; set; }

        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// The date the balance was brought up to by this adjustment.
        /// </summary>
        public DateTime UpdatedTo { get; set; }

        /// <summary>
        /// Entered by hand rather than worked out by the payroll code.
        /// </summary>
        public bool ManualAdjustment { get; set; }
    }
}

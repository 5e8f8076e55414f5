using System;
using System.Collections.Generic;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// One leave entitlement of one staff member. The balance is split into the accrued part and
    /// the earned part; each adjustment records a change to both.
    /// </summary>
    public class LeaveBalanceEntity
    {
        public LeaveBalanceEntity()
        {
            Adjustments = new List<LeaveAdjustmentEntity>();
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        /// <summary>
        /// The staff member's number in the payroll system, not the user key.
        /// </summary>
        public int EmployeeId { get; set; }

        public LeaveBalanceType EntitlementId { get; set; }

        /// <summary>
        /// The unit the balances are kept in, as the payroll system names it.
        /// </summary>
        public string Units { get; set; }

        public double Accrual { get; set; }

        public double Earned { get; set; }

        public double ClosingBalance { get; set; }

        public DateTime LastUpdated { get; set; }

        public virtual ICollection<LeaveAdjustmentEntity> Adjustments { get; set; }
    }
}

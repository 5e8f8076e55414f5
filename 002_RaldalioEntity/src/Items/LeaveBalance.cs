using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// One leave entitlement of a user; ClosingBalance is Earned plus Accrual after the last adjustment.
    /// </summary>
    [Serializable, DataContract]
    public class LeaveBalance
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public int EmployeeId { get; set; }

        [DataMember]
        public LeaveBalanceType EntitlementId { get; set; }

        [DataMember]
        public double Earned { get; set; }

        [DataMember]
        public double Accrual { get; set; }

        [DataMember]
        public double ClosingBalance { get; set; }

        [DataMember]
        public string Units { get; set; }

        [DataMember]
        public DateTime LastUpdated { get; set; }

        [DataMember]
        public List<LeaveAdjustment> Adjustments { get; set; }
    }
}

using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A change to a leave balance. The closing balances, UserId, FullName and the flags other than
    /// ManualAdjustment are worked out by the payroll code and are not stored.
    /// </summary>
    [Serializable, DataContract]
    public class LeaveAdjustment
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LeaveBalanceId { get; set; }

        [DataMember]
        public LeaveBalanceType EntitlementId { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime DateAdjusted { get; set; }

        [DataMember]
        public DateTime LastUpdated { get; set; }

        [DataMember]
        public DateTime UpdatedTo { get; set; }

        [DataMember]
        public double EarnedOpeningBalance { get; set; }

        [DataMember]
        public double EarnedAdjustment { get; set; }

        [DataMember]
        public double EarnedClosingBalance { get; set; }

        [DataMember]
        public double AccruedOpeningBalance { get; set; }

        [DataMember]
        public double AccruedAdjustment { get; set; }

        [DataMember]
        public double AccruedClosingBalance { get; set; }

        [DataMember]
        public bool Entitlement { get; set; }

        [DataMember]
        public bool ManualAdjustment { get; set; }

        [DataMember]
        public bool UpdateLastUpdated { get; set; }

        [DataMember]
        public bool NotEnoughLeave { get; set; }
    }
}

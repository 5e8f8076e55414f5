using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A leave balance with the figures worked out for it at the rollover date.
    /// </summary>
    [DataContract]
    public class LeaveBalanceInformation
    {
        [DataMember]
        public LeaveBalance Balance { get; set; }

        [DataMember]
        public DateTime RolloverDate { get; set; }

        [DataMember]
        public double OpeningBalance { get; set; }

        [DataMember]
        public double EarnedBalance { get; set; }

        [DataMember]
        public double AccruedBalance { get; set; }

        [DataMember]
        public double LeaveTaken { get; set; }

        [DataMember]
        public double FutureLeave { get; set; }

        [DataMember]
        public double AverageHours { get; set; }

        [DataMember]
        public double LeaveAvailable { get; set; }

        [DataMember]
        public string Units { get; set; }
    }
}

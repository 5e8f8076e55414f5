using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Leave;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class LeaveDate
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public LeaveBalanceType LeaveType { get; set; }
    }
}

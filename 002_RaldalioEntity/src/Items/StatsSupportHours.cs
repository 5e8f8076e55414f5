using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Planned and worked support hours of a user's service type over one period.
    /// </summary>
    [DataContract]
    public class StatsSupportHours
    {
        [DataMember]
        public int PeriodId { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public User Users { get; set; }

        [DataMember]
        public ServiceType ServiceType { get; set; }
    }
}

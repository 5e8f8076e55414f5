using System;
using System.Collections.Generic;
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
        public List<User> Users { get; set; }

        [DataMember]
        public ServiceType ServiceType { get; set; }

        [DataMember]
        public float PlannedHours { get; set; }

        [DataMember]
        public float PlannedCoordinationHours { get; set; }

        [DataMember]
        public float PlannedSLFHours { get; set; }

        [DataMember]
        public float TotalHours { get; set; }

        [DataMember]
        public float AcceptedlHoursTotal { get; set; }

        [DataMember]
        public float ClientHours { get; set; }

        [DataMember]
        public float AcceptedHoursClient { get; set; }

        [DataMember]
        public float CoordinationHours { get; set; }

        [DataMember]
        public float OfficeCoordinationHours { get; set; }

        [DataMember]
        public float VisitCoordinationHours { get; set; }

        [DataMember]
        public float CoordinatorReviewHours { get; set; }

        [DataMember]
        public float SLFReviewHours { get; set; }

        [DataMember]
        public float SLFHours { get; set; }

        [DataMember]
        public string PlannedHoursDebug { get; set; }

        [DataMember]
        public string TotalHoursDebug { get; set; }
    }
}

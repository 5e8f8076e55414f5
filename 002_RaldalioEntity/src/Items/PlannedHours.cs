/*
 * Carries one service's planned hours for the span ServiceStart to ServiceEnd: a total, a weekly
 * figure, and separate coordinator and SLF hours, all as single-precision floats.
 */
using Raldalio.Shared.Enums.Service;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
   public class PlannedHours
    {
        [DataMember]
        public int ServiceId{ get; set; }
        [DataMember]
        public string ServiceCode { get; set; }

        [DataMember]
        public DateTime ServiceStart { get; set; }
        [DataMember]
        public DateTime ServiceEnd { get; set; }

        /// <summary>
        /// Nothing here derives these figures or checks them against each other or against the date
        /// span.
        /// </summary>
        [DataMember]
        public float TotalPlannedHours{ get; set; }
        [DataMember]
        public float WeeklyPlannedHours { get; set; }
        [DataMember]
        public float CoordinatorHours { get; set; }
        [DataMember]
        public float SLFHours { get; set; }




    }
}

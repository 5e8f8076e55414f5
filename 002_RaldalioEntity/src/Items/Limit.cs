/*
 * Rate and amount bounds for one ServiceType, chosen by LimitType: minimum, maximum and admin
 * rates, a maximum amount and an Ignore flag. All figures are float, so they carry binary rounding
 * rather than exact decimal values.
 */
using Raldalio.Shared.Enums.Administration;
using System;
using System.Data.Entity;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class Limit
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int ServiceTypeId { get; set; }

        [DataMember]
        public ServiceType ServiceType { get; set; }

        [DataMember]
        public LimitType Type { get; set; }

        [DataMember]
        public float MinRate { get; set; }

        [DataMember]
        public float MaxRate { get; set; }

        [DataMember]
        public float AdminRate { get; set; }

        [DataMember]
        public float MaxAmount { get; set; }

        [DataMember]
        public bool Ignore { get; set; }
    }
}

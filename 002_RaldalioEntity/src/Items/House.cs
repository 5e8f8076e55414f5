using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class House
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Landline { get; set; }

        [DataMember]
        public string RentalNumber { get; set; }

        [DataMember]
        public string RentalOwner { get; set; }
    }
}

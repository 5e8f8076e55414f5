using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class TaxiCompany
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }
    }
}

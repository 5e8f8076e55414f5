/*
 * Describes a service entry that PropertyHistory.Service points to, holding an id, a value text,
 * an address and a phone number.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class PropertyServices
    {
        public PropertyServices()
        {
        }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string PhoneNumber { get; set; }
    }
}

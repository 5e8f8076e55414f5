using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A phone registered to a login; Pin is kept as text.
    /// </summary>
    [Serializable, DataContract]
    public class Mobile
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LoginId { get; set; }

        [DataMember]
        public string PhoneId { get; set; }

        [DataMember]
        public string PhoneName { get; set; }

        [DataMember]
        public string Pin { get; set; }

        [DataMember]
        public bool MobileActive { get; set; }
    }
}

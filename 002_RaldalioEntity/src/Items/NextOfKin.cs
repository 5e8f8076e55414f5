using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A contact of a user; ContactOrder Primary marks the main contact.
    /// </summary>
    [Serializable, DataContract]
    public class NextOfKin
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public ContactOrder ContactOrder { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string HomePhone { get; set; }

        [DataMember]
        public string MobilePhone { get; set; }

        [DataMember]
        public string ContactFrequency { get; set; }

        [DataMember]
        public bool IncludeInMailMerge { get; set; }

        [DataMember]
        public bool IsUser { get; set; }

        [DataMember]
        public bool IsFamily { get; set; }
    }
}

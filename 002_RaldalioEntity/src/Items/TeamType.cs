using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class TeamType
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}

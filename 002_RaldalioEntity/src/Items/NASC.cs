/*
 * Defines a serializable entity with an id, a name, an email and an owning Funder, linked by
 * FunderId and the Funder reference; ToString shows Name, as Funder does.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable,DataContract]
    public class NASC
    {
        public NASC()
        {

        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Funder Funder { get; set; }
        [DataMember]
        public int FunderId { get; set; }
        [DataMember]
        public string Email { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Defines a serializable funder with an id and a name; ToString returns Name, which is null when
 * Name is unset.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable, DataContract]
    public class Funder
    {
        public Funder()
        {

        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

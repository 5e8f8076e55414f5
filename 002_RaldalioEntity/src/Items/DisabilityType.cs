/*
 * Lookup value made of an id and a text; ToString returns Value, which is null if never set.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract]
    public class DisabilityType
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}

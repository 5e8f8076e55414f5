/*
 * Named disability entry with a resource string. Its type is held both as a DisabilityType object
 * and as a separate DisabilityTypeId, and it displays as its Name.
 */
using Raldalio.Shared.Enums.Service;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract]
    public class Disability
    {
        [DataMember] public int Id { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public DisabilityType Type { get; set; }

        [DataMember] public string Resource { get; set; }

        /// <summary>
        /// Set independently of Type; nothing here keeps the two in step.
        /// </summary>
        [DataMember] public int DisabilityTypeId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

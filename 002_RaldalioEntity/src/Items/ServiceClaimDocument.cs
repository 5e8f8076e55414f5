/*
 * Document subtype that links a file to a service claim by id and navigation property, keeping
 * object identity when serialized, and displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    public class ServiceClaimDocument : Document
    {
        [DataMember] public int ServiceClaimId { get; set; }

        [DataMember] public ServiceClaim ServiceClaim { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

/*
 * Document subtype that links a file to a service document by id and navigation property, keeping
 * object identity when serialized, and displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    public class ServiceDocumentDocument : Document
    {
        [DataMember] public int ServiceDocumentId { get; set; }

        [DataMember] public ServiceDocument ServiceDocument { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

/*
 * One line of release notes, linked to its Version through VersionId.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class VersionChange
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int VersionId { get; set; }
        [DataMember]
        public string Change { get; set; }
    }
}

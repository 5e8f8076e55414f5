/*
 * Document subtype for policy files, with a flag for whether clients may see one; it displays as
 * its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract]
    public class PoliciesDocument : Document
    {
        [DataMember] public bool VisibleToClient { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

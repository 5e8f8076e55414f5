/*
 * Document subtype that links a file to a hazard report form by id and navigation property,
 * keeping object identity when serialized, and displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract(IsReference=true)]
    public class HazardDocument : Document
    {
        [DataMember] public int HazardReportId { get; set; }

        [DataMember] public HazardReportForm HazardReport { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

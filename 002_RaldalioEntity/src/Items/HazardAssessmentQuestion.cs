using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A hazard assessment question; with Expand set its answer also carries an ExpandedAnswer.
    /// </summary>
    [Serializable, DataContract]
    public class HazardAssessmentQuestion
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Question { get; set; }

        [DataMember]
        public bool Expand { get; set; }

        [DataMember]
        public bool Archive { get; set; }
    }
}

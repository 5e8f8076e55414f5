using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// One answer of an assessment, with who last changed it and when.
    /// </summary>
    [Serializable, DataContract]
    public class HazardAssessmentAnswer
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int HazardAssessmentId { get; set; }

        [DataMember]
        public int QuestionId { get; set; }

        [DataMember]
        public string Answer { get; set; }

        [DataMember]
        public string ExpandedAnswer { get; set; }

        [DataMember]
        public int UpdatedById { get; set; }

        [DataMember]
        public User UpdatedBy { get; set; }

        [DataMember]
        public DateTime LastUpdated { get; set; }
    }
}

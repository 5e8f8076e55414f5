using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A user's hazard assessment: the questions asked and the answers given.
    /// </summary>
    [Serializable, DataContract]
    public class HazardAssessment
    {
        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public List<HazardAssessmentQuestion> Questions { get; set; }

        [DataMember]
        public List<HazardAssessmentAnswer> Answers { get; set; }
    }
}

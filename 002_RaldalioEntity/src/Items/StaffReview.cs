using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A dated review of one staff member; FullName is the reviewed user's name.
    /// </summary>
    [Serializable, DataContract]
    public class StaffReview
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public StaffReviewType ReviewType { get; set; }

        [DataMember]
        public DateTime ReviewDate { get; set; }

        [DataMember]
        public DateTime CompletedDate { get; set; }

        [DataMember]
        public List<StaffReviewDocument> Documents { get; set; }
    }
}

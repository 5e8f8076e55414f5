/*
 * Document subtype that links a file to a staff review by id and navigation property, and displays
 * as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [System.Serializable]
    [DataContract]
    public class StaffReviewDocument : Document
    {
        [DataMember] public int StaffReviewId { get; set; }
        [DataMember] public StaffReview StaffReview { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

/*
 * Document subtype that links a file to a client review form by id and navigation property, and
 * displays as its file name.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ClientReviewDocument : Document
    {
        [DataMember] public int ClientReviewId { get; set; }
        [DataMember] public ClientReviewForm ClientReview { get; set; }

        public override string ToString()
        {
            return FileName;
        }
    }
}

/*
 * Ties a DocumentEntity to one client review form through both an id and an object.
 */
namespace Raldalio.Entity.Entity
{
    public class ClientReviewDocumentEntity : DocumentEntity
    {
        public int ClientReviewId { get; set; }
        
        public ClientReviewFormEntity ClientReview
        {
            get;
            set;
        }

    }
}

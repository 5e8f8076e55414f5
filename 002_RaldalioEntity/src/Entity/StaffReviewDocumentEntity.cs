/*
 * Ties a DocumentEntity to one staff review; the review property is virtual, so a subclass can
 * override it.
 */
namespace Raldalio.Entity.Entity
{
    public class StaffReviewDocumentEntity : DocumentEntity
    {
        public StaffReviewDocumentEntity()
        {
        }
        
        public int StaffReviewId { get; set; }

        public virtual StaffReviewEntity StaffReview { get; set; }
    }
}

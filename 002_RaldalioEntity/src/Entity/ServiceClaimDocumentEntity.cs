/*
 * Ties a DocumentEntity to one service claim through both an id and an object.
 */
namespace Raldalio.Entity.Entity
{
    public class ServiceClaimDocumentEntity : DocumentEntity
    {
        public ServiceClaimDocumentEntity()
        {
        }
        
        public int ServiceClaimId { get; set; }

        public ServiceClaimEntity ServiceClaim { get; set; }
    }
}

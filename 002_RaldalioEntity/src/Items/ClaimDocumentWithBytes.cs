/*
 * Pairs a service-claim document's metadata with its file contents as raw bytes, with no
 * data-contract attributes.
 */
namespace Raldalio.Entity.Items
{
    public class ClaimDocumentWithBytes
    {
        public ClaimDocumentWithBytes()
        {
        }

        /// <summary>
        /// Stores both references as given; neither argument is checked for null.
        /// </summary>
        public ClaimDocumentWithBytes(ServiceClaimDocument doc, byte[] vs)
        {
            ClaimDocument = doc;
            DocumntBytes = vs;
        }

        public ServiceClaimDocument ClaimDocument { get; set; }

        public byte[] DocumntBytes { get; set; }
    }
}

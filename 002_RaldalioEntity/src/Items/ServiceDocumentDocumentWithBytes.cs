/*
 * Pairs a service-document file record with its contents as raw bytes, with no data-contract
 * attributes.
 */
namespace Raldalio.Entity.Items
{
    public class ServiceDocumentDocumentWithBytes
    {
        public ServiceDocumentDocumentWithBytes()
        {
        }

        /// <summary>
        /// Stores both references as given, with no null checks.
        /// </summary>
        public ServiceDocumentDocumentWithBytes(ServiceDocumentDocument doc, byte[] vs)
        {
            ServiceDocumentDocument = doc;
            DocumntBytes = vs;
        }

        public ServiceDocumentDocument ServiceDocumentDocument { get; set; }

        public byte[] DocumntBytes { get; set; }
    }
}

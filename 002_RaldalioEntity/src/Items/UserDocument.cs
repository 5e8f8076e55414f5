/*
 * Document subtype that links a file to a user, and can produce a service-document copy of its
 * file metadata.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class UserDocument : Document
    {
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public User User { get; set; }

        /// <summary>
        /// Copies only name, path, type, category and date. Id, ServiceDocumentId and
        /// ServiceDocument are left at their defaults for the caller to set.
        /// </summary>
        public ServiceDocumentDocument ConvertToServiceDocument()
        {
            return new ServiceDocumentDocument
            {
                FileName = FileName,
                FilePath = FilePath,
                FileType = FileType,
                FileCategory = FileCategory,
                Date = Date,
            };
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}

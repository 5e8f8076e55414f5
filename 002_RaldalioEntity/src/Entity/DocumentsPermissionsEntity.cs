/*
 * Records, for one role, which document actions it may take across five groups: policy and
 * resource, staff user, client user, funding and service documents, each with its own view, upload
 * or update, and delete flags. Every member is a DataMember of a DataContract, so the Role object
 * is serialized along with the flags.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    public class DocumentsPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public virtual RoleEntity Role { get; set; }

        /// <summary>
        /// ViewDocuments is separate from the per-group view flags and this class makes neither
        /// depend on the other; policy and resource documents have no view flag of their own, and
        /// client documents use Update where other groups use Upload.
        /// </summary>
        [DataMember]
        public bool ViewDocuments { get; set; }

        [DataMember]
        public bool UploadPolicyAndResourceDocuments { get; set; }

        [DataMember]
        public bool DeletePolicyAndResourceDocuments { get; set; }

        [DataMember]
        public bool ViewStaffUserDocuments { get; set; }

        [DataMember]
        public bool UploadStaffUserDocuments { get; set; }

        [DataMember]
        public bool DeleteStaffUserDocuments { get; set; }

        [DataMember]
        public bool ViewClientUserDocuments { get; set; }

        [DataMember]
        public bool UpdateClientUserDocuments { get; set; }

        [DataMember]
        public bool DeleteClientUserDocuments { get; set; }

        [DataMember]
        public bool ViewFundingDocuments { get; set; }

        [DataMember]
        public bool UploadFundingDocuments { get; set; }

        [DataMember]
        public bool DeleteFundingDocuments { get; set; }

        [DataMember]
        public bool ViewServiceDocuments { get; set; }

        [DataMember]
        public bool UploadServiceDocuments { get; set; }

        [DataMember]
        public bool DeleteServiceDocuments { get; set; }
    }
}

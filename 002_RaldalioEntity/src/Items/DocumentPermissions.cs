using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Document flag set of one Role; stored as DocumentsPermissionsEntity.
    /// </summary>
    [Serializable, DataContract]
    public class DocumentPermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool DeleteClientUserDocuments { get; set; }

        [DataMember]
        public bool DeleteFundingDocuments { get; set; }

        [DataMember]
        public bool DeletePolicyAndResourceDocuments { get; set; }

        [DataMember]
        public bool DeleteServiceDocuments { get; set; }

        [DataMember]
        public bool DeleteStaffUserDocuments { get; set; }

        [DataMember]
        public bool UpdateClientUserDocuments { get; set; }

        [DataMember]
        public bool UploadFundingDocuments { get; set; }

        [DataMember]
        public bool UploadPolicyAndResourceDocuments { get; set; }

        [DataMember]
        public bool UploadServiceDocuments { get; set; }

        [DataMember]
        public bool UploadStaffUserDocuments { get; set; }

        [DataMember]
        public bool ViewClientUserDocuments { get; set; }

        [DataMember]
        public bool ViewDocuments { get; set; }

        [DataMember]
        public bool ViewFundingDocuments { get; set; }

        [DataMember]
        public bool ViewServiceDocuments { get; set; }

        [DataMember]
        public bool ViewStaffUserDocuments { get; set; }
    }
}

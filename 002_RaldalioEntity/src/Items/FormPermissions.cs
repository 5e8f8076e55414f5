using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Form flag set of one Role; stored as FormsPermissionsEntity.
    /// </summary>
    [Serializable, DataContract]
    public class FormPermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool ApproveAllForms { get; set; }

        [DataMember]
        public bool ApproveMyTeamForms { get; set; }

        [DataMember]
        public bool SubmitAccidentForm { get; set; }

        [DataMember]
        public bool SubmitHazardForm { get; set; }

        [DataMember]
        public bool SubmitIncidentForm { get; set; }

        [DataMember]
        public bool SubmitLeaveForm { get; set; }

        [DataMember]
        public bool ViewAllForms { get; set; }

        [DataMember]
        public bool ViewForms { get; set; }

        [DataMember]
        public bool ViewMyTeamForms { get; set; }
    }
}

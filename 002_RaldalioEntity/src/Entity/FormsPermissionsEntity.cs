/*
 * Records, for one role, which form actions it may take, as bool flags serialized with the Id and
 * the RoleEntity. Viewing and approving each come as an all-forms and a my-team flag that are set
 * independently, and each of the four form kinds has its own submit flag, so no flag here implies
 * another.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    public class FormsPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public virtual RoleEntity Role { get; set; }

        [DataMember]
        public bool ViewForms { get; set; }

        [DataMember]
        public bool ViewAllForms { get; set; }

        [DataMember]
        public bool ViewMyTeamForms { get; set; }

        [DataMember]
        public bool SubmitLeaveForm { get; set; }

        [DataMember]
        public bool SubmitHazardForm { get; set; }

        [DataMember]
        public bool SubmitIncidentForm { get; set; }

        [DataMember]
        public bool SubmitAccidentForm { get; set; }

        [DataMember]
        public bool ApproveAllForms { get; set; }

        [DataMember]
        public bool ApproveMyTeamForms { get; set; }
    }
}

/*
 * Records, for one role, which administration-area actions it may take, as independent bool flags
 * stored with an integer Id and a reference to the RoleEntity. The class is a DataContract and
 * every property carries DataMember, so DataContractSerializer writes the Id, the Role object and
 * all flags together. No flag depends on another in this code: UpdatePermissions does not imply
 * ViewPermissions, and DeleteTeam does not imply UpdateTeam, so any such rule must be applied by
 * whoever reads the flags.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    [DataContract]
    public class AdministrationPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Role is serialized as a whole RoleEntity object rather than as a key, so the serialized
        /// form carries the role's own data members too.
        /// </summary>
        [DataMember]
        public virtual RoleEntity Role { get; set; }

        /// <summary>
        /// Every flag is a plain bool and so starts false, which means a newly constructed instance
        /// grants nothing until each permission is set to true.
        /// </summary>
        [DataMember]
        public bool ViewProcessing { get; set; }

        [DataMember]
        public bool ViewPayroll { get; set; }

        [DataMember]
        public bool ViewAccess { get; set; }

        [DataMember]
        public bool ViewInvoicing { get; set; }

        [DataMember]
        public bool ViewAudits { get; set; }

        [DataMember]
        public bool ViewAdministration { get; set; }

        [DataMember]
        public bool ViewTeams { get; set; }

        [DataMember]
        public bool ViewProperty { get; set; }

        [DataMember]
        public bool ViewFundingOverview { get; set; }

        [DataMember]
        public bool ViewServiceList { get; set; }

        [DataMember]
        public bool ViewLeaveBalances { get; set; }

        [DataMember]
        public bool UpdatePendingClaims { get; set; }

        [DataMember]
        public bool UpdateDirectCreditScheduler { get; set; }

        [DataMember]
        public bool UpdateAdminClaims { get; set; }

        [DataMember]
        public bool UpdateSupportClaims { get; set; }

        [DataMember]
        public bool ViewHistory { get; set; }

        [DataMember]
        public bool UpdateIRDInformation { get; set; }

        [DataMember]
        public bool LockPayroll { get; set; }

        [DataMember]
        public bool ResetActivation { get; set; }

        [DataMember]
        public bool ResetPassword { get; set; }

        [DataMember]
        public bool UpdateMobileLimit { get; set; }

        [DataMember]
        public bool DeleteRegisteredMobiles { get; set; }

        [DataMember]
        public bool ViewPermissions { get; set; }

        [DataMember]
        public bool UpdatePermissions { get; set; }

        [DataMember]
        public bool CanImpersonate { get; set; }

        [DataMember]
        public bool AccessMaintenance { get; set; }

        [DataMember]
        public bool UpdateTeam { get; set; }

        [DataMember]
        public bool DeleteTeam { get; set; }

        [DataMember]
        public bool UpdateProperty { get; set; }

        [DataMember]
        public bool DeleteProperty { get; set; }

        [DataMember]
        public bool AssignProperty { get; set; }

        [DataMember]
        public bool ViewStatistics { get; set; }
    }
}

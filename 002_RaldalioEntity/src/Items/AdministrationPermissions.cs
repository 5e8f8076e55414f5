using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Administration flag set of one Role; a flag left false denies the action.
    /// </summary>
    [Serializable, DataContract]
    public class AdministrationPermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool ViewStatistics { get; set; }

        [DataMember]
        public bool AssignProperty { get; set; }

        [DataMember]
        public bool DeleteProperty { get; set; }

        [DataMember]
        public bool DeleteRegisteredMobiles { get; set; }

        [DataMember]
        public bool DeleteTeam { get; set; }

        [DataMember]
        public bool LockPayroll { get; set; }

        [DataMember]
        public bool ResetActivation { get; set; }

        [DataMember]
        public bool ResetPassword { get; set; }

        [DataMember]
        public bool UpdateAdminClaims { get; set; }

        [DataMember]
        public bool UpdateDirectCreditScheduler { get; set; }

        [DataMember]
        public bool UpdateIRDInformation { get; set; }

        [DataMember]
        public bool UpdateMobileLimit { get; set; }

        [DataMember]
        public bool UpdatePendingClaims { get; set; }

        [DataMember]
        public bool UpdatePermissions { get; set; }

        [DataMember]
        public bool UpdateProperty { get; set; }

        [DataMember]
        public bool UpdateSupportClaims { get; set; }

        [DataMember]
        public bool UpdateTeam { get; set; }

        [DataMember]
        public bool ViewAccess { get; set; }

        [DataMember]
        public bool ViewAdministration { get; set; }

        [DataMember]
        public bool ViewAudits { get; set; }

        [DataMember]
        public bool ViewHistory { get; set; }

        [DataMember]
        public bool ViewInvoicing { get; set; }

        [DataMember]
        public bool ViewPayroll { get; set; }

        [DataMember]
        public bool ViewPermissions { get; set; }

        [DataMember]
        public bool ViewProcessing { get; set; }

        [DataMember]
        public bool ViewProperty { get; set; }

        [DataMember]
        public bool ViewTeams { get; set; }

        [DataMember]
        public bool CanImpersonate { get; set; }

        [DataMember]
        public bool AccessMaintenance { get; set; }

        [DataMember]
        public bool ViewFundingOverview { get; set; }

        [DataMember]
        public bool ViewServiceList { get; set; }

        [DataMember]
        public bool ViewLeaveBalances { get; set; }
    }
}

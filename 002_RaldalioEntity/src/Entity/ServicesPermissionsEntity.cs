/*
 * Records, for one role, which service and funding actions it may take, as bool flags beside an Id
 * and the RoleEntity reference. The flags cover viewing funding and services, maintaining service
 * lines, changing a service's authorisation, exit, hold and transfer, contractors, rates, claims
 * and accrual statements. Each flag starts false and none is derived from another.
 */
using DelegateDecompiler;
using Raldalio.Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Entity
{
    public class ServicesPermissionsEntity
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public virtual RoleEntity Role { get; set; }

        [DataMember]
        public bool ViewUserFunding { get; set; }

        [DataMember]
        public bool ViewUserServices { get; set; }

        [DataMember]
        public bool ViewServiceLine { get; set; }

        [DataMember]
        public bool UpdateServiceLine { get; set; }

        [DataMember]
        public bool DeleteServiceLine { get; set; }

        [DataMember]
        public bool UpdateServiceAuthorisation { get; set; }

        [DataMember]
        public bool UpdateServiceExit { get; set; }

        [DataMember]
        public bool UpdateServiceHold { get; set; }

        [DataMember]
        public bool UpdateServiceTransfer { get; set; }

        [DataMember]
        public bool UpdateContractors { get; set; }

        [DataMember]
        public bool ArchiveContractors { get; set; }

        [DataMember]
        public bool UpdateRates { get; set; }

        /// <summary>
        /// UpdateAllClaims and UpdateOwnClaims are set independently, and this class does not make
        /// the wider flag imply the narrower one.
        /// </summary>
        [DataMember]
        public bool UpdateAllClaims { get; set; }

        [DataMember]
        public bool UpdateOwnClaims { get; set; }

        [DataMember]
        public bool DeleteClaims { get; set; }

        [DataMember]
        public bool UpdateAccrualStatement { get; set; }
    }
}

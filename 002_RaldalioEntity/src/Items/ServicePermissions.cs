using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Service flag set of one Role; stored as ServicesPermissionsEntity.
    /// </summary>
    [Serializable, DataContract]
    public class ServicePermissions
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool ArchiveContractors { get; set; }

        [DataMember]
        public bool DeleteClaims { get; set; }

        [DataMember]
        public bool DeleteServiceLine { get; set; }

        [DataMember]
        public bool UpdateAccrualStatement { get; set; }

        [DataMember]
        public bool UpdateAllClaims { get; set; }

        [DataMember]
        public bool UpdateOwnClaims { get; set; }

        [DataMember]
        public bool UpdateContractors { get; set; }

        [DataMember]
        public bool UpdateRates { get; set; }

        [DataMember]
        public bool UpdateServiceAuthorisation { get; set; }

        [DataMember]
        public bool UpdateServiceExit { get; set; }

        [DataMember]
        public bool UpdateServiceHold { get; set; }

        [DataMember]
        public bool UpdateServiceLine { get; set; }

        [DataMember]
        public bool UpdateServiceTransfer { get; set; }

        [DataMember]
        public bool ViewUserFunding { get; set; }

        [DataMember]
        public bool ViewServiceLine { get; set; }

        [DataMember]
        public bool ViewUserServices { get; set; }
    }
}

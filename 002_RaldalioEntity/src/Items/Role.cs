using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// A role with its RoleType flags and one permission set per area.
    /// </summary>
    [Serializable, DataContract]
    public class Role
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public RoleType RoleType { get; set; }

        [DataMember]
        public int Rank { get; set; }

        [DataMember]
        public AdministrationPermissions AdministrationPermissions { get; set; }

        [DataMember]
        public DocumentPermissions DocumentPermissions { get; set; }

        [DataMember]
        public FormPermissions FormPermissions { get; set; }

        [DataMember]
        public GeneralPermissions GeneralPermissions { get; set; }

        [DataMember]
        public PersonalPlanPermissions PersonalPlanPermissions { get; set; }

        [DataMember]
        public RosterPermissions RosterPermissions { get; set; }

        [DataMember]
        public ServicePermissions ServicePermissions { get; set; }

        [DataMember]
        public UserPermissions UserPermissions { get; set; }

        /// <summary>
        /// Read from the RoleType flags, so a role can be several of these at once.
        /// </summary>
        public bool IsClient => RoleType.HasFlag(RoleType.Client);

        public bool IsStaff => RoleType.HasFlag(RoleType.Staff);

        public bool IsManager => RoleType.HasFlag(RoleType.Manager);

        public bool IsAdmin => RoleType.HasFlag(RoleType.Administrator);
    }
}

using Raldalio.Shared.Enums.Administration;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// A role users are given. RoleType holds flags, so one role can be of several kinds at once.
    /// The role is the principal of its eight permission rows, which share its key.
    /// </summary>
    public class RoleEntity
    {
        public int Id { get; set; }

        public string Value { get; set; }

        public RoleType RoleType { get; set; }

        public int Rank { get; set; }

        public virtual AdministrationPermissionsEntity AdministrationPermissions { get; set; }

        public virtual DocumentsPermissionsEntity DocumentPermissions { get; set; }

        public virtual FormsPermissionsEntity FormPermissions { get; set; }

        public virtual GeneralPermissionsEntity GeneralPermissions { get; set; }

        public virtual PersonalPlanPermissionsEntity PersonalPlanPermissions { get; set; }

        public virtual RosterPermissionsEntity RosterPermissions { get; set; }

        public virtual ServicesPermissionsEntity ServicePermissions { get; set; }

        public virtual UserPermissionsEntity UserPermissions { get; set; }

        public bool IsClient => RoleType.HasFlag(RoleType.Client);

        public bool IsStaff => RoleType.HasFlag(RoleType.Staff);
    }
}

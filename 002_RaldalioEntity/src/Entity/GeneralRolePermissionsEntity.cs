/*
 * Per-role permission flags. Each bool switches one capability, such as viewing, adding, editing
 * or deleting users and clients, viewing the roster, or editing the last payroll period.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class GeneralRolePermissionsEntity
    {
        public GeneralRolePermissionsEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        [Key]
        public int Id { get; set; }

        /// <summary>
        /// No key property for Role is declared here. Every flag defaults to false, so a new row
        /// grants nothing until set.
        /// </summary>
        public virtual RoleEntity Role { get; set; }

        public bool ViewAllClients { get; set; }

        public bool ViewAllEmployees { get; set; }

        public bool ViewRoster { get; set; }

        public bool AddEmployee { get; set; }

        public bool AddClient { get; set; }

        public bool ViewUser { get; set; }

        public bool EditUser { get; set; }

        public bool DeleteUser { get; set; }

        public bool MultipleClients { get; set; }

        public bool EditLastPayrollPeriod { get; set; }
    }
}

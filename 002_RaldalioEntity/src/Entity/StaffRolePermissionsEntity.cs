/*
 * Holds one role's on/off permissions over staff areas: human resources, next of kin, expenses,
 * notes, documents and reviews, split into view, add, edit and delete flags where an area has
 * them. Every flag is a bool that starts false, so a new instance grants nothing until set.
 */
namespace Raldalio.Entity.Entity
{
    public class StaffRolePermissionsEntity
    {
        public StaffRolePermissionsEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public virtual RoleEntity Role { get; set; }

        public bool ViewHumanResources { get; set; }

        public bool EditHumanResources { get; set; }

        public bool ViewStaffNextOfKin { get; set; }

        public bool EditStaffNextOfKin { get; set; }

        public bool ViewStaffExpenses { get; set; }

        public bool EditStaffExpenses { get; set; }

        public bool ViewStaffNotes { get; set; }

        /// <summary>
        /// Notes alone have separate add, edit and delete flags; documents have add and delete but
        /// no edit, and the other areas have only view and edit.
        /// </summary>
        public bool AddStaffNotes { get; set; }

        public bool EditStaffNotes { get; set; }

        public bool DeleteStaffNotes { get; set; }

        public bool ViewStaffDocuments { get; set; }

        public bool AddStaffDocuments { get; set; }

        public bool DeleteStaffDocuments { get; set; }

        public bool ViewStaffReviews { get; set; }

        public bool EditStaffReviews { get; set; }
    }
}

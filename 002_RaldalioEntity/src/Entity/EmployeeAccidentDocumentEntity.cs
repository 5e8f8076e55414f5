/*
 * Ties a DocumentEntity to one employee accident form, held in the property named User.
 */
namespace Raldalio.Entity.Entity
{
    public class EmployeeAccidentDocumentEntity : DocumentEntity
    {
        public int EmployeeAccidentId { get; set; }

        public EmployeeAccidentFormEntity User
        {
            get;
            set;
        }
    }
}

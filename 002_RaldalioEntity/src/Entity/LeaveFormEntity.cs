using System;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity.Entity
{
    public class LeaveFormEntity : FormsEntity
    {
        /// <summary>
        /// The kind of leave is an appointment type, so the leave shows on the roster as that
        /// type.
        /// </summary>
        public int LeaveTypeId { get; set; }

        public virtual AppointmentTypeEntity LeaveType { get; set; }

        public LeaveFormState LeaveFormState { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string RelationshipToDeceased { get; set; }

        public string Note { get; set; }

        public string ManagerNote { get; set; }
    }
}

/*
 * A lookup type for appointments. It carries a display value, an optional colour and payroll code,
 * a sub-type, a flag for whether appointments of this type may recur, and an archived flag.
 */
using Raldalio.Shared.Enums.Appointments;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class AppointmentTypeEntity
    {
        public AppointmentTypeEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public string Value { get; set; }

        public int? AppointmentColorId { get; set; }
        [ForeignKey("AppointmentColorId")]
        public virtual AppointmentColorEntity AppointmentColor { get; set; }

        /// <summary>
        /// Nullable, so a type can exist with no payroll code.
        /// </summary>
        public int? PayrollCodeId { get; set; }
        [ForeignKey("PayrollCodeId")]
        public virtual PayrollCodeEntity PayrollCode { get; set; }

        public SubAppointmentType Type { get; set; }

        public bool CanRecurAppointments { get; set; }

        public bool Archived { get; set; }
    }
}

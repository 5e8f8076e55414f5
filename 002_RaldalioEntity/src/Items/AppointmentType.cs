/*
 * Kind of appointment that ties a display Value to a colour, a payroll code and a
 * SubAppointmentType. Flags record whether it can recur and whether it is archived.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class AppointmentType
    {
        #region Data Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public AppointmentColor AppointmentColor { get; set; }

        [DataMember]
        public PayrollCode PayrollCode { get; set; }

        [DataMember]
        public SubAppointmentType Type { get; set; }

        [DataMember]
        public bool CanRecurAppointments { get; set; }

        [DataMember]
        public bool Archived { get; set; }

        #endregion Data Properties

        /// <summary>
        /// String conversion yields Value, so an unset Value gives null.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}

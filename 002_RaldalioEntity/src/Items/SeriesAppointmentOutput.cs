/*
 * Returns, for one appointment in a recurring series, its id, the recurring appointment id, a week
 * number and a LinkedId Guid.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class SeriesAppointmentOutput
    {
        [DataMember]
        public int AppointmentId { get; set; }
        [DataMember]
        public int RecurringAppointmentId { get; set; }
        [DataMember]
        public int Week  { get; set; }
        [DataMember]
        public Guid LinkedId { get; set; }
    }
}

/*
 * Carries the kind of conflict found for an appointment as ConflictType, together with an int, a
 * double and a bool value.
 */
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    using Shared.Enums.Appointments;

    [DataContract]
    public class AppointmentConflict
    {
        [DataMember]
        public AppointmentConflictType ConflictType { get; set; }

        [DataMember]
        public int TestInt { get; set; }

        [DataMember]
        public double TestDouble { get; set; }

        [DataMember]
        public bool TestBool { get; set; }
    }
}

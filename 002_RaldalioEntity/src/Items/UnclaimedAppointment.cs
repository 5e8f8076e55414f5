/*
 * An appointment slot with an optional client and an optional staff member, each held as a
 * nullable id and a User object. It also carries start and end times, a note, an UnclaimedType and
 * an UnClaimedStatus.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class UnclaimedAppointment
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int? ClientId { get; set; }
        [DataMember]
        public User Client { get; set; }
        /// <summary>
        /// StaffId is nullable, so a slot can exist with no staff member attached.
        /// </summary>
        [DataMember]
        public int? StaffId { get; set; }
        [DataMember]
        public User Staff { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public UnclaimedType Type { get; set; }
        [DataMember]
        public UnClaimedStatus Status { get; set; }
    }
}

/*
 * Records an appointment that has not been claimed, with optional client and staff users, start
 * and end times, a note, a type and a status.
 */
using System;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.Entity.Entity
{
    public class UnclaimedAppointmentEntity
    {
        public UnclaimedAppointmentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        /// <summary>
        /// Nullable, as is StaffId, so an entry can exist without a client or without a staff
        /// member.
        /// </summary>
        public int? ClientId { get; set; }

        public UserEntity Client { get; set; }

        public int? StaffId { get; set; }

        public UserEntity Staff { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Note { get; set; }

        public UnclaimedType Type { get; set; }

        public UnClaimedStatus Status { get; set; }
    }
}

/*
 * A flat record of an archived appointment. It holds times, duration, flags, notes and the names
 * of who created and edited it, plus keys to its type, service type, client and staff. Unlike the
 * live appointment, Duration here is a stored value with a working setter, so this class does not
 * keep it in step with Start and End.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class ArchivedAppointmentEntity
    {
        public ArchivedAppointmentEntity() { }

        public ArchivedAppointmentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// Nullable, so a record with no known creation or edit time holds null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DateCreated { get; set; }
        public DateTime? DateEdited { get; set; }

        public TimeSpan Duration { get; set; }

        public DateTime SeriesEnd { get; set; }

        public bool UsedHopCard { get; set; }
        public bool IsAccepted { get; set; }
        public bool IsUrgent { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsLeave { get; set; }
        public bool BrokenSeries { get; set; }

        public string Note { get; set; }
        public string Location { get; set; }
        public string MileageNotes { get; set; }
        public string CreatedBy { get; set; }
        public string EditedBy { get; set; }

        #region FK Values

        public float Mileage { get; set; }

        /// <summary>
        /// SequenceId, LinkedId and RecurringAppointmentId are plain values with no navigation
        /// property, so nothing in this class joins them to other rows.
        /// </summary>
        public int SequenceId { get; set; }
        public Guid LinkedId { get; set; }

        public int? ServiceTypeId { get; set; }
        public ServiceTypeEntity ServiceType { get; set; }

        public int AppointmentTypeId { get; set; }
        [ForeignKey("AppointmentTypeId")]
        public virtual AppointmentTypeEntity AppointmentType { get; set; }

        public int? ClientId { get; set; }
        [ForeignKey("ClientId")]
        public virtual UserEntity Client { get; set; }

        public int? StaffId { get; set; }
        [ForeignKey("StaffId")]
        public virtual UserEntity Staff { get; set; }

        public int? RecurringAppointmentId { get; set; }

        #endregion
    }
}

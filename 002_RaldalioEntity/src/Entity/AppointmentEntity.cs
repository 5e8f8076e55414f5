/*
 * An appointment record that links a client, a staff member, an appointment type and, optionally,
 * a service line and invoice history, along with status, notes and mileage. Recurring series use
 * self-reference: an occurrence points at its pattern appointment through PatternId, and the
 * pattern holds its altered occurrences in Exceptions. Duration is always derived from Start and
 * End, not stored.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Raldalio.Entity.Entity
{
    public class AppointmentEntity
    {
        /// <summary>
        /// Collections start empty so callers can add exceptions and forms straight away without
        /// null checks.
        /// </summary>
        public AppointmentEntity()
        {
            Exceptions = new List<AppointmentEntity>();
            Forms = new List<FormsEntity>();
        }

        public AppointmentEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int Id { get; set; }

        public DateTime Start { get; set; }

        /// <summary>
        /// When the row last changed; the database keeps it (never written by EF).
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime? Updated { get; set; }
        public DateTime End { get; set; }

        public TimeSpan Duration
        {
            // Subtracts Start ticks from End ticks. For 09:00 to 10:30 this gives 1 h 30 min, and
            // an End before Start gives a negative span.
            get { return new TimeSpan(End.Ticks - Start.Ticks); }
            // Assignments are discarded, so any value written here, for example by a serializer or
            // mapper, is lost and the getter recomputes.
            set { }
        }

        public AppointmentStatus Status { get; set; }

        public AppointmentProcessingStatus ProcessingStatus { get; set; }

        public string RecurrenceInfo { get; set; }

        public RecurrenceType RecurrenceType { get; set; }

        public DateTime OriginalOccurenceStart { get; set; }
        public DateTime OriginalOccerenceEnd { get; set; }

        public bool UsedHopCard { get; set; }
        public bool CorrectMedicationTakenByClient { get; set; }
        public string MedicationTakenByClientComment { get; set; }

        public AppointmentExtras Extras { get; set; }

        public string Note { get; set; }
        public string Location { get; set; }
        public string MileageNotes { get; set; }
        public string InternalNotes { get; set; }

        #region FK Values

        public float Mileage { get; set; }

        public int? ServiceLineId { get; set; }
        public ServiceLineEntity ServiceLine { get; set; }

        public int AppointmentTypeId { get; set; }
        [ForeignKey("AppointmentTypeId")]
        public virtual AppointmentTypeEntity AppointmentType { get; set; }

        /// <summary>
        /// Client and staff keys are nullable, so an appointment can be saved before either is
        /// assigned.
        /// </summary>
        public int? ClientId { get; set; }
        [ForeignKey("ClientId")]
        public virtual UserEntity Client { get; set; }

        public int? StaffId { get; set; }
        [ForeignKey("StaffId")]
        public virtual UserEntity Staff { get; set; }

        public int? HistoryId { get; set; }
        public InvoiceHistoryEntity InvoiceHistory { get; set; }

        #endregion

        #region Recurring Appointment Needs

        public int RecurrenceIndex { get; set; }
        public string RecurrenceId { get; set; }
        public int? PatternId { get; set; }
        public AppointmentEntity PatternAppointment { get; set; }
        public ICollection<AppointmentEntity> Exceptions { get; set; }

        #endregion

        public ICollection<FormsEntity> Forms { get; set; }

        public virtual ICollection<FFSInvoiceReportLineAppointmentEntity> LineAppointments { get; set; } = new List<FFSInvoiceReportLineAppointmentEntity>();
    }
}

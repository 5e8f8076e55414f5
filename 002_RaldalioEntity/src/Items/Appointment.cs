/*
 * Scheduled appointment between an optional client and an optional staff member. It is typed by
 * AppointmentType and linked to a service line, forms and an invoice history entry. For series it
 * also links a pattern appointment and a list of exception appointments. Recurrence data sits in
 * RecurrenceInfo, RecurrenceType, RecurrenceIndex and RecurrenceId, while Duration is derived from
 * Start and End instead of stored.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class Appointment
    {
        #region Public Properties

        /// <summary>
        /// These default to MinValue start, MaxValue end and an empty RecurrenceInfo, so an
        /// appointment built without a series still carries defined occurrence values.
        /// </summary>
        [DataMember]
        public DateTime OriginalOccurenceStart { get; set; } = DateTime.MinValue;

        [DataMember]
        public DateTime OriginalOccurenceEnd { get; set; } = DateTime.MaxValue;

        [DataMember]
        public string RecurrenceInfo { get; set; } = String.Empty;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Starts both collections empty so code can add forms or exceptions without null checks.
        /// The navigation properties stay null until assigned.
        /// </summary>
        public Appointment()
        {
            Exceptions = new List<Appointment>();
            Forms = new List<Forms>();
        }

        #endregion Constructor

        #region Data Members

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        /// <summary>
        /// When the appointment last changed, in minutes since 1970-01-01.
        /// </summary>
        [DataMember]
        public int Updated { get; set; }

        [DataMember]
        public AppointmentStatus Status { get; set; }

        [DataMember]
        public AppointmentProcessingStatus ProcessingStatus { get; set; }

        [DataMember]
        public bool UsedHopCard { get; set; }

        [DataMember]
        public bool CorrectMedicationTakenByClient { get; set; }

        [DataMember]
        public string MedicationTakenByClientComment { get; set; }
        
        [DataMember]
        public AppointmentExtras Extras { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string MileageNotes { get; set; }

        [DataMember]
        public string InternalNotes { get; set; }

        [DataMember]
        public float Mileage { get; set; }

        #endregion Data Members

        #region Foreign Keys

        [DataMember]
        public int AppointmentTypeId { get; set; }

        /// <summary>
        /// ClientId and StaffId are nullable, so an appointment may have only one side assigned, or
        /// neither.
        /// </summary>
        [DataMember]
        public int? ClientId { get; set; }
        
        [DataMember]
        public int? StaffId { get; set; }

        [DataMember]
        public int? ServiceLineId { get; set; }

        #endregion Foreign Keys

        #region Navigation Properties

        [DataMember]
        public ServiceLine ServiceLine { get; set; }

        [DataMember]
        public virtual AppointmentType AppointmentType { get; set; }

        [DataMember]
        public virtual User Client { get; set; }
        
        [DataMember]
        public virtual User Staff { get; set; }

        #endregion Navigation Properties

        #region Forms Navigation Property

        [DataMember]
        public ICollection<Forms> Forms { get; set; }

        #endregion Forms Navigation Property

        #region Invoices

        /// <summary>
        /// Nullable, so an appointment need not be tied to any invoice history record.
        /// </summary>
        [DataMember]
        public int? HistoryId { get; set; }

        [DataMember]
        public InvoiceHistoryEntity InvoiceHistory { get; set; }

        #endregion Invoices

        #region Generating Props

        // for custom part of recurrence
        [DataMember]
        public RecurrenceType RecurrenceType { get; set; }

        [DataMember]
        public int RecurrenceIndex { get; set; }

        [DataMember]
        public string RecurrenceId { get; set; }

        /// <summary>
        /// Self-reference to another Appointment, nullable so that an appointment can exist without
        /// a pattern.
        /// </summary>
        [DataMember]
        public int? PatternId { get; set; }

        [DataMember]
        public Appointment PatternAppointment { get; set; }

        #endregion Generating Props

        #region For SIL Processing

        [DataMember]
        public int? SiteId { get; set; }

        [DataMember]
        public bool IsStaffAppointment { get; set; }

        [DataMember]
        public bool Edit { get; set; }

        [DataMember]
        public bool CheckConflicts { get; set; }

        [DataMember]
        public ICollection<Appointment> Exceptions { get; set; }

        /// <summary>
        /// Computed as End minus Start on each read. Start 09:00 and End 10:30 give 1:30, and an
        /// End before Start gives a negative span. A fresh instance has both at MinValue and gives
        /// zero. The empty private setter only lets the property be a data member; values written
        /// to it are dropped.
        /// </summary>
        [DataMember]
        public TimeSpan Duration
        {
            get { return End.Subtract(Start); }
            private set { }
        }

        #endregion for SIL Processing
    }
}

/*
 * Flat snapshot of an appointment with its own timestamps, creator and editor names, series fields
 * and linked staff ids. Unlike Appointment, Duration here is a stored property, and nothing in
 * this class keeps it in line with Start and End. The type carries no Serializable attribute.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class ArchivedAppointment
    {
        //Base Fields
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Nullable, so it is null when no edit date is recorded. DateCreated, being non-nullable,
        /// always holds a value.
        /// </summary>
        [DataMember]
        public DateTime? DateEdited { get; set; }

        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public DateTime SeriesEnd { get; set; }

        [DataMember]
        public ServiceType ServiceType { get; set; }

        [DataMember]
        public bool IsUrgent { get; set; }

        [DataMember]
        public bool UsedHopCard { get; set; }

        [DataMember]
        public bool IsAccepted { get; set; }

        [DataMember]
        public bool IsCancelled { get; set; }

        [DataMember]
        public bool IsLeave { get; set; }

        [DataMember]
        public bool BrokenSeries { get; set; }

        //UI Fields
        [DataMember]
        public AppointmentEditType AppointmentEditType { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string MileageNotes { get; set; }

        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public string EditedBy { get; set; }

        [DataMember]
        public float Mileage { get; set; }

        // Manage Series etc
        [DataMember]
        public int? SequenceId { get; set; }

        [DataMember]
        public Guid LinkedId { get; set; }

        //Foreign Keys
        [DataMember]
        public int AppointmentTypeId { get; set; }

        [DataMember]
        public int? ClientId { get; set; }
        
        [DataMember]
        public int? StaffId { get; set; }

        //Navigation Props
        [DataMember]
        public AppointmentType AppointmentType { get; set; }
        [DataMember]
        public User Client { get; set; }
        [DataMember]
        public User Staff { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned. That holds after construction and
        /// after deserializing a message that omits it.
        /// </summary>
        [DataMember]
        
        public List<int> LinkedStaff { get; set; }
    }
}

using System;
using System.Runtime.Serialization;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.Entity.ReportingItems
{
    /// <summary>
    /// Entity class holding report item for appointments report
    /// </summary>
    [DataContract]
    public class TimesheetReportItem
    {        
        /// <summary>
        /// Default constructor
        /// </summary>
        public TimesheetReportItem()
        {

        }

        /// <summary>
        /// Populate this entity from an appointment!
        /// </summary>
        /// <param name="appointment"></param>
        public TimesheetReportItem(Appointment appointment)
        {
            // Each field comes from the appointment as it is now, so later changes to the
            // appointment do not reach this row. Passing a null appointment throws a
            // NullReferenceException here.
            Id = appointment.Id;
            // Only the time of day is kept. An appointment that ends after midnight will show an
            // EndTime earlier than its StartTime, for example 22:00 to 02:00.
            StartTime = appointment.Start.TimeOfDay;
            EndTime = appointment.End.TimeOfDay;
            // Every navigation below uses ?. and gives null when the related entity was not
            // loaded, so the report still builds with blank names instead of throwing.
            AppointmentType = appointment.AppointmentType?.Value;
            ServiceType = appointment.ServiceLine?.ServiceType?.Name;
            ClientName = appointment.Client?.FullName;
            StaffName = appointment.Staff?.FullName;
            // Date is taken from Start, so an appointment that crosses midnight is listed under
            // the day it begins.
            Date = appointment.Start.Date;
            // Duration is stored as float hours. For example, 1 h 30 m gives 1.5, and values are
            // rounded to about seven significant digits.
            Duration = (float)appointment.Duration.TotalHours;
            Notes = appointment.Note;
            Mileage = appointment.Mileage;
            MileageNotes = appointment.MileageNotes;
            UsedHopCard = appointment.UsedHopCard;
            Coordinator = appointment.Client?.Coordinator?.FullName;
            Supervisor = appointment.Staff?.Coordinator?.FullName;
            // When there is no appointment type, this falls back to
            // SubAppointmentType.Appointment, so SubType always has a value even though
            // AppointmentType itself stays null.
            SubType = appointment.AppointmentType?.Type ?? SubAppointmentType.Appointment;
            RecurrenceType = appointment.RecurrenceType;
            // Extras is the appointment's own object, not a copy, so changing it through this row
            // also changes the appointment.
            Extras = appointment.Extras;
            RecurrenceInfo = appointment.RecurrenceInfo;
            Location = appointment.Location;
            CorrectMedicationTakenByClient = appointment.CorrectMedicationTakenByClient;
            MedicationTakenByClientComment = appointment.MedicationTakenByClientComment;
            ProcessingStatus = appointment.ProcessingStatus;
            AppointmentStatus = appointment.Status;
            // With no pattern appointment, DefaultMileage is 0, which cannot be told apart from a
            // pattern whose mileage really is 0.
            DefaultMileage = appointment.PatternAppointment?.Mileage  ?? 0;
        }

        /// <summary>
        /// Id of appt
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Staff name
        /// </summary>
        [DataMember]
        public string StaffName { get; set; }

        /// <summary>
        /// Client name
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// Appt Type (even if XO)
        /// </summary>
        [DataMember]
        public string AppointmentType { get; set; }

        /// <summary>
        /// Service Type
        /// </summary>
        [DataMember]
        public string ServiceType { get; set; }

        /// <summary>
        /// Date of appt
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Start time of appt
        /// </summary>
        [DataMember]
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// End time of appt
        /// </summary>
        [DataMember]
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Duration of appt
        /// </summary>
        [DataMember]
        public float Duration { get; set; }

        /// <summary>
        /// Notes
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Mileage
        /// </summary>
        [DataMember]
        public float Mileage { get; set; }

        /// <summary>
        /// Mileage notes
        /// </summary>
        [DataMember]
        public string MileageNotes { get; set; }

        /// <summary>
        /// Whether used Hopcard
        /// </summary>
        [DataMember]
        public bool UsedHopCard { get; set; }

        /// <summary>
        /// Name of client's coordinator
        /// </summary>
        [DataMember]
        public string Coordinator { get; set; }

        /// <summary>
        /// Name of staff's coordinator
        /// </summary>
        [DataMember]
        public string Supervisor { get; set; }

        /// <summary>
        /// Sub type appointment
        /// </summary>
        [DataMember]
        public SubAppointmentType SubType { get; set; }

        /// <summary>
        /// Recurrence type
        /// </summary>
        [DataMember]
        public RecurrenceType RecurrenceType { get; set; }

        /// <summary>
        /// Extras
        /// </summary>
        [DataMember]
        public AppointmentExtras Extras { get; set; }

        /// <summary>
        /// Recurrence info
        /// </summary>
        [DataMember]
        public string RecurrenceInfo { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// Correct medication taken by client
        /// </summary>
        [DataMember]
        public bool CorrectMedicationTakenByClient { get; set; }

        /// <summary>
        /// comment on medication taken
        /// </summary>
        [DataMember]
        public string MedicationTakenByClientComment { get; set; }

        /// <summary>
        /// Processing status
        /// </summary>
        [DataMember]
        public AppointmentProcessingStatus ProcessingStatus { get; set; }

        /// <summary>
        /// Status of the appt
        /// </summary>
        [DataMember]
        public AppointmentStatus AppointmentStatus { get; set; }

        /// <summary>
        /// Default Mileage
        /// </summary>
        [DataMember]
        public float DefaultMileage { get; set; }
    }
}

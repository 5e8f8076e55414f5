/*
 * Summarises hours for one service type over a TimePeriod with a ReviewDate. The figures cover
 * totals, accepted, leave, SLF, coordination, sleepover, public holiday, client and non-client,
 * payable, claimable, planned and contracted hours. It also holds mileage, cancellations and
 * non-attendance. Nothing here computes or cross-checks the figures. RosterConflictItem, below,
 * pairs a user id with rostered and planned hour totals.
 */
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class RosterInformation
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int ServiceTypeId { get; set; }
        [DataMember]
        public string ServiceType { get; set; }
        [DataMember]
        public TimePeriod Period { get; set; }
        [DataMember]
        public DateTime ReviewDate { get; set; }
        /// <summary>
        /// Hour figures are single-precision floats. Quarter and half hours such as 0.25 and 0.5
        /// are held exactly, but 0.1 is not, so ten 0.1-hour items summed need not compare equal to
        /// 1.
        /// </summary>
        [DataMember]
        public float TotalHours { get; set; }
        [DataMember]
        public float TotalAcceptedHours { get; set; }
        [DataMember]
        public float AcceptedClientHours { get; set; }
        [DataMember]
        public float AcceptedNonClientHours { get; set; }
        [DataMember]
        public float LeaveHours { get; set; }
        [DataMember]
        public float AcceptedLeaveHours { get; set; }
        [DataMember]
        public float SLFHours { get; set; }
        [DataMember]
        public float CoordinationHours { get; set; }
        [DataMember]
        public float SupportHours { get; set; }
        [DataMember]
        public float SleepoverHours { get; set; }
        /// <summary>
        /// SleepoverAppointmentCount counts appointments, not hours, unlike SleepoverHours just
        /// above it.
        /// </summary>
        [DataMember]
        public int SleepoverAppointmentCount { get; set; }
        [DataMember]
        public float PublicHolidayHours { get; set; }
        [DataMember]
        public float PublicHolidaySleepoverHours { get; set; }
        [DataMember]
        public float PublicHolidayAppointmentCount { get; set; }
        [DataMember]
        public float PublicHolidayWorkedHours { get; set; }
        [DataMember]
        public float OfficeCoordinationHours { get; set; }
        [DataMember]
        public float VisitCoordinationHours { get; set; }
        [DataMember]
        public float ClientHours { get; set; }
        [DataMember]
        public float NonClientHours { get; set; }
        [DataMember]
        public float PayableHours { get; set; }
        [DataMember]
        public float ClaimableHours { get; set; }
        [DataMember]
        public float TotalReviewHours { get; set; }
        [DataMember]
        public float CoordinatorReviewHours { get; set; }
        [DataMember]
        public float SLFReviewHours { get; set; }
        [DataMember]
        public float PlannedHours { get; set; }
        [DataMember]
        public float PlannedSLFHours { get; set; }
        [DataMember]
        public float PlannedCoordinationHours { get; set; }
        [DataMember]
        public float StaffContractedHours { get; set; }
        [DataMember]
        public float Mileage { get; set; }
        [DataMember]
        public float CancelledHours { get; set; }
        [DataMember]
        public float StaffDidNotAttend { get; set; }
        /// <summary>
        /// ServiceEndsMidPeriod is set by whoever fills the record; nothing here compares
        /// ReviewDate or Period with a service end.
        /// </summary>
        [DataMember]
        public bool ServiceEndsMidPeriod { get; set; }
        [DataMember]
        public RosterInformationType Type { get; set; }
    }

    /// <summary>
    /// Carries no data contract attributes, and its hour totals are ints, so it holds whole hours
    /// only.
    /// </summary>
    public class RosterConflictItem
    {
        public int UserId { get; set; }
        public int RosteredHours { get; set; }
        public int PlannedHours { get; set; }
    }
}

/*
 * Describes a time slot from Start to End that needs another staff member to cover it. It has
 * optional links to the original appointment, client, house, appointment type and service line,
 * each id nullable and some with a display name stored beside it. Priority, Visibility and Status
 * take values from the Coverage enums. Interests lists the CoverageInterest responses to the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class CoverageRequest
    {
        public CoverageRequest()
        {
            // Interests starts empty rather than null, so callers can add to it directly.
            // DataContractSerializer does not run constructors, so a payload without Interests
            // deserializes with the list null.
            Interests = new List<CoverageInterest>();
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int? OriginalAppointmentId { get; set; }
        [DataMember]
        public int? ClientId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public int? HouseId { get; set; }
        [DataMember]
        public string HouseName { get; set; }
        [DataMember]
        public DateTime Start { get; set; }
        [DataMember]
        public DateTime End { get; set; }
        [DataMember]
        public int? AppointmentTypeId { get; set; }
        [DataMember]
        public string AppointmentTypeName { get; set; }
        [DataMember]
        public int? ServiceLineId { get; set; }
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public Shared.Enums.Coverage.CoveragePriority Priority { get; set; }
        [DataMember]
        public Shared.Enums.Coverage.CoverageVisibility Visibility { get; set; }
        [DataMember]
        public Shared.Enums.Coverage.CoverageStatus Status { get; set; }
        /// <summary>
        /// CreatedByUserId is one of the few ids here that is not nullable, so every request
        /// records its creator as an int.
        /// </summary>
        [DataMember]
        public int CreatedByUserId { get; set; }
        [DataMember]
        public string CreatedByName { get; set; }
        [DataMember]
        public int? AssignedStaffId { get; set; }
        [DataMember]
        public string AssignedStaffName { get; set; }
        [DataMember]
        public int? CoveringAppointmentId { get; set; }
        [DataMember]
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedDate, so this date can be absent.
        /// </summary>
        [DataMember]
        public DateTime? CoveredDate { get; set; }
        [DataMember]
        public int? OriginalStaffId { get; set; }
        [DataMember]
        public string OriginalStaffName { get; set; }
        [DataMember]
        public List<CoverageInterest> Interests { get; set; }
    }
}

/*
 * One staff member's response to a coverage request, linked through CoverageRequestId. StaffName
 * and StaffPhone are plain strings kept beside StaffId, and Type is a CoverageInterestType.
 */
using System;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [DataContract]
    public class CoverageInterest
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int CoverageRequestId { get; set; }
        [DataMember]
        public int StaffId { get; set; }
        [DataMember]
        public string StaffName { get; set; }
        [DataMember]
        public string StaffPhone { get; set; }
        [DataMember]
        public Shared.Enums.Coverage.CoverageInterestType Type { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public DateTime CreatedDate { get; set; }
    }
}

using System;
using System.Runtime.Serialization;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Items
{
    /// <summary>
    /// Employment details of one staff member, keyed by UserId.
    /// </summary>
    [Serializable, DataContract]
    public class HumanResources
    {
        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string DriversLicenceNumber { get; set; }

        [DataMember]
        public string DriversLicenceType { get; set; }

        [DataMember]
        public DateTime? DriversLicenceExpiryDate { get; set; }

        [DataMember]
        public string PassportNumber { get; set; }

        [DataMember]
        public ImmigrationStatus ImmigrationStatus { get; set; }

        [DataMember]
        public DateTime? VisaExpiryDate { get; set; }

        [DataMember]
        public string PoliceCheckReferenceNumber { get; set; }

        [DataMember]
        public PoliceCheckStatus PoliceCheckStatus { get; set; }

        [DataMember]
        public string HopCardNumber { get; set; }

        [DataMember]
        public DateTime? HopCardIssueDate { get; set; }

        [DataMember]
        public DateTime? HopCardReturnDate { get; set; }

        [DataMember]
        public bool OnPhonePlan { get; set; }

        [DataMember]
        public DateTime? JoinedPhonePlanDate { get; set; }

        [DataMember]
        public DateTime? ExitedPhonePlanDate { get; set; }

        [DataMember]
        public bool CasualHire { get; set; }

        [DataMember]
        public bool IsSalary { get; set; }

        [DataMember]
        public double AvailableHours { get; set; }

        [DataMember]
        public double FourWeekAverage { get; set; }

        [DataMember]
        public string HiredFrom { get; set; }

        [DataMember]
        public string HealthIssues { get; set; }

        [DataMember]
        public string HumanResourceNotes { get; set; }
    }
}

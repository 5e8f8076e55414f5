using System;
using Raldalio.Shared.Enums.General;
using Raldalio.Shared.Enums.User;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// Employment details of one staff member, keyed by the user's Id.
    /// </summary>
    public class HumanResourceEntity
    {
        public HumanResourceEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        public int UserId { get; set; }

        public virtual UserEntity User { get; set; }

        /// <summary>
        /// The service line the person is attached to; null when none.
        /// </summary>
        public virtual ServiceLineEntity ServiceLine { get; set; }

        public bool CasualHire { get; set; }

        /// <summary>
        /// Weekly hours the staff member is available for; 0 means not set.
        /// </summary>
        public double AvailableHours { get; set; }

        public bool IsSalary { get; set; }

        public double FourWeekAverage { get; set; }

        public string HiredFrom { get; set; }

        public string HealthIssues { get; set; }

        public string HumanResourceNotes { get; set; }

        public string DriversLicenceNumber { get; set; }

        public string DriversLicenceType { get; set; }

        /// <summary>
        /// The dates below are null until they are known.
        /// </summary>
        public DateTime? DriversLicenceExpiryDate { get; set; }

        public string PassportNumber { get; set; }

        public ImmigrationStatus ImmigrationStatus { get; set; }

        public DateTime? VisaExpiryDate { get; set; }

        public string PoliceCheckReferenceNumber { get; set; }

        public PoliceCheckStatus PoliceCheckStatus { get; set; }

        public string HopCardNumber { get; set; }

        public DateTime? HopCardIssueDate { get; set; }

        public DateTime? HopCardReturnDate { get; set; }

        public bool OnPhonePlan { get; set; }

        public DateTime? JoinedPhonePlanDate { get; set; }

        public DateTime? ExitedPhonePlanDate { get; set; }
    }
}

/*
 * Models a person with names, contact and identity numbers, and employment dates. It has optional
 * links to a parent, a house and a lead support worker, a role, one-to-one records such as
 * profile, address and training, and many collections. The constructor fills most collections with
 * empty HashSet or List instances so callers can add to them straight away. Two members are
 * derived rather than stored: FullName joins the first and last names, and Terminated compares
 * TerminationDate with today. ForeignKey attributes tie each id to its navigation property.
 */
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.User;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using DelegateDecompiler;
using System.ComponentModel.DataAnnotations;
using Raldalio.Shared.Enums.Appointments;

namespace Raldalio.Entity.Entity
{
    /// <summary>
    /// With DataContract applied, DataContractSerializer writes only members marked DataMember,
    /// which in this class are StaffTraining and Terminated; Serializable matters to serializers
    /// that work on fields instead.
    /// </summary>
    [DataContract, Serializable]
    public class UserEntity
    {
        public UserEntity Clone()
        {
            return EntityHelper.ShallowCopyEntity(this);
        }

        /// <summary>
        /// Four collections are left out here and stay null on a new instance:
        /// UnclaimedAppointments, Expenses, Notes and Routines.
        /// </summary>
        public UserEntity()
        {
            Audits = new HashSet<AuditEntity>();
            Forms = new HashSet<FormsEntity>();
            SILPlans = new HashSet<SILPlanEntity>();
            Goals = new HashSet<GoalEntity>();
            Children = new HashSet<UserEntity>();
            LSWChildren = new HashSet<UserEntity>();
            NextOfKin = new HashSet<NextOfKinEntity>();
            Disabilities = new HashSet<DisabilityEntity>();
            Documents = new HashSet<UserDocumentEntity>();
            TaxiInformation = new List<TaxiInformationEntity>();
            ServiceLines = new HashSet<ServiceLineEntity>();
            Exits = new HashSet<ExitEntity>();
            StaffReviews = new HashSet<StaffReviewEntity>();
            ActionPlans = new HashSet<ActionPlanEntity>();
            Appointments = new HashSet<AppointmentEntity>();
            Teams = new HashSet<TeamEntity>();
            Contractors = new HashSet<UserEntity>();
            Clients = new HashSet<UserEntity>();
            MyUsers = new HashSet<MyUserEntity>();
            ServiceAgreements = new HashSet<ServiceAgreementEntity>();
            Ethnicities = new List<EthnicityEntity>();
            Languages = new List<LanguageEntity>();
            NoConsents = new List<NoConsentEntity>();
            RaldalioConsents = new List<RaldalioConsentEntity>();
            MediaConsents = new List<MediaConsentEntity>();
            LeaveBalances = new List<LeaveBalanceEntity>();
            Alerts = new List<AlertEntity>();
            LeaveDates = new List<LeaveDateEntity>();
        }

        public int Id { get; set; }
        public string UserId { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string AlertNote { get; set; }
        /// <summary>
        /// Built on each read from FirstName and LastName with one space, leaving out MiddleName:
        /// "Ann" and "Roe" give "Ann Roe", and a null FirstName gives " Roe" because interpolation
        /// turns null into an empty string.
        /// </summary>
        public string FullName
        {
            get => $"{FirstName} {LastName}";
            // Any value assigned through this private setter is discarded, so the getter always
            // recomputes the name from its parts.
            private set
            {
                //cannot be set
            }
        }
        public bool IsTestUser { get; set; }
        public bool IsRenaissanceContractor { get; set; }
        public string AlsoKnownAs { get; set; }
        public string HomePhone { get; set; }
        public string MobilePhone { get; set; }
        public string WorkPhone { get; set; }
        public string DDINumber { get; set; }
        public string IRDNumber { get; set; }
        public string SWNNumber { get; set; }
        public string Email { get; set; }
        public string WorkEmail { get; set; }
        public DateTime? EmploymentStartDate { get; set; }
        public DateTime? TerminationDate { get; set; }
        public UserType UserType { get; set; }
        /// <summary>
        /// RoleId is a plain int, unlike the nullable ids below, so it always holds a value (0 when
        /// unset) and backs the Role navigation through its ForeignKey attribute.
        /// </summary>
        public int RoleId { get; set; }
        /// <summary>
        /// ParentId, HouseId and LeadSupportWorkerId are nullable, so a user may have no parent,
        /// house or lead support worker; each is named by a ForeignKey attribute on its navigation
        /// property below.
        /// </summary>
        public int? ParentId { get; set; }
        public int? HouseId { get; set; }
        public int? LeadSupportWorkerId { get; set; }

        public LoginEntity Login { get; set; }

        [ForeignKey("HouseId")]
        public HouseEntity House { get; set; }

        public PreferredCommunicationType PreferredCommunicationType { get; set; }

        public PhotoIdEntity PhotoId { get; set; }

        /// <summary>
        /// Parent and LeadSupportWorker both point back to UserEntity, so one user can reference
        /// other users in two separate relationships.
        /// </summary>
        [ForeignKey("ParentId")]
        public UserEntity Parent { get; set; }

        [ForeignKey("LeadSupportWorkerId")]
        public UserEntity LeadSupportWorker { get; set; }

        [ForeignKey("RoleId")]
        public RoleEntity Role { get; set; }

        public ProfileEntity Profile { get; set; }

        public AddressEntity Address { get; set; }

        public PrimaryDisabilityEntity PrimaryDisability { get; set; }

        public HumanResourceEntity HumanResources { get; set; }

        public NeedsAndRiskAssessmentEntity NeedsAndRiskAssessment { get; set; }

        public ContractorEntity Contractor { get; set; }

        public TrainingEntity Training { get; set; }

        public MyLifeEntity MyLife { get; set; }

        public AboutMeEntitiy AboutMe { get; set; }

        public ICollection<UnclaimedAppointmentEntity> UnclaimedAppointments { get; set; }

        public ICollection<NoConsentEntity> NoConsents { get; set; }

        public ICollection<MediaConsentEntity> MediaConsents { get; set; }

        public ICollection<RaldalioConsentEntity> RaldalioConsents { get; set; }

        public ICollection<FormsEntity> Forms { get; set; }

        public ICollection<SILPlanEntity> SILPlans { get; set; }

        public ICollection<GoalEntity> Goals { get; set; }

        public ICollection<UserDocumentEntity> Documents { get; set; }

        public ICollection<ExpenseEntity> Expenses { get; set; }

        public ICollection<ExitEntity> Exits { get; set; }

        public ICollection<UserEntity> Children { get; set; }

        public ICollection<UserEntity> LSWChildren { get; set; }

        public ICollection<TaxiInformationEntity> TaxiInformation { get; set; }

        public ICollection<ServiceLineEntity> ServiceLines { get; set; }

        public ICollection<AuditEntity> Audits { get; set; }

        public ICollection<ProgressNoteEntity> Notes { get; set; }

        public ICollection<NextOfKinEntity> NextOfKin { get; set; }

        [DataMember]
        public StaffTrainingEntity StaffTraining { get; set; }

        public ICollection<StaffReviewEntity> StaffReviews { get; set; }

        public ICollection<DisabilityEntity> Disabilities { get; set; }

        public ICollection<AppointmentEntity> Appointments { get; set; }

        public ICollection<RoutineEntity> Routines { get; set; }

        public ICollection<ActionPlanEntity> ActionPlans { get; set; }

        public ICollection<TeamEntity> Teams { get; set; }

        public ICollection<UserEntity> Contractors { get; set; }

        public ICollection<UserEntity> Clients { get; set; }

        public ICollection<MyUserEntity> MyUsers { get; set; }

        public ICollection<ServiceAgreementEntity> ServiceAgreements { get; set; }

        public HazardAssessmentEntity HazardAssessment { get; set; }

        public ICollection<EthnicityEntity> Ethnicities { get; set; }
        public ICollection<LanguageEntity> Languages { get; set; }

        public ICollection<LeaveBalanceEntity> LeaveBalances { get; set; }

        public ICollection<AlertEntity> Alerts { get; set; }

        public ICollection<LeaveDateEntity> LeaveDates { get; set; }

        /// <summary>
        /// TerminationDate is nullable, so a null date makes the lifted comparison false and the
        /// user counts as not terminated. A date of yesterday gives true. Any time today, even late
        /// in the day, is not before today's midnight and gives false. DateTime.MinValue passes the
        /// first test but is excluded by the second, giving false.
        /// </summary>
        [DataMember, Computed]
        public bool Terminated => TerminationDate < DateTime.Today && TerminationDate != DateTime.MinValue;
    }
}

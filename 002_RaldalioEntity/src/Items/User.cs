/*
 * Represents a user as one serializable object: identity and contact fields, links to other User
 * objects such as Coordinator, Contractors and Clients, and many child lists. The parameterless
 * constructor builds a full object ready to be filled in, while the other constructors build light
 * objects for lists and leave most members null. Display names come from FullName, ToString and
 * GetLegalName, each of which falls back on another. ServiceLineHasType, Terminated and
 * ClientDuringPeriod answer questions from the loaded ServiceLines and TerminationDate.
 */
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.NewItems.ListItems;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Raldalio.Entity.Items
{
    [Serializable]
    [DataContract]
    public class User
    {
        /// <summary>
        /// Creates Address, HumanResources, Profile and HazardAssessment, and starts every list
        /// empty except Appointments and ClientReviewForms, which stay null. Coordinator, Role,
        /// MyLife, StaffTraining, PhotoId and the other single references are not created here.
        /// </summary>
        public User()
        {
            Address = new Address();
            HumanResources = new HumanResources();
            Profile = new Profile();
            HazardAssessment = new HazardAssessment();
            LeaveAdjustments = new List<LeaveAdjustment>();
            NextOfKin = new List<NextOfKin>();
            Disabilities = new List<Disability>();
            Documents = new List<Document>();
            StaffReviews = new List<StaffReview>();
            Exits = new List<Exit>();
            Routines = new List<Routine>();
            Notes = new List<ProgressNote>();
            Goals = new List<Goal>();
            ServiceLines = new List<ServiceLine>();
            Contractors = new List<User>();
            Clients = new List<User>();
            MyUsers = new List<MyUser>();
            TaxiInfo = new List<TaxiInformation>();
            Ethnicities = new List<Ethnicity>();
            Languages = new List<Languages>();
            NoConsents = new List<NoConsent>();
            MediaConsents = new List<MediaConsent>();
            RaldalioConsents = new List<RaldalioConsent>();
            LeaveBalances = new List<LeaveBalance>();
            Alerts = new List<Alert>();
            LeaveDates = new List<LeaveDate>();
        }

        /// <summary>
        /// A light user for list rows: only the id is set, no child objects or lists.
        /// </summary>
        public User(int id)
        {
            // Every list stays null here, so code that walks them must check for null first, as
            // ServiceLineHasType does.
            Id = id;
        }

        /// <summary>
        /// True creates only MyLife. False creates nothing, leaving all lists and child objects
        /// null; the list-row constructor uses User(false) for its coordinator stub.
        /// </summary>
        public User(bool newUser)
        {
            if (newUser == true)
            {
                MyLife = new MyLife();
            }
        }

        /// <summary>
        /// A light row of a people list: names, contacts, role, photo, coordinator and zone, and no
        /// lists. isClient adds nothing to roleType, whose Client flag already tells it.
        /// </summary>
        public User(int id, string userId, string firstName, string lastName, string alsoKnownAs, string email, string mobilePhone,
            string roleValue, Raldalio.Shared.Enums.Administration.RoleType roleType, string photoIdFileLocation, string photoIdFileName,
            string homePhone, Entity.PhotoIdEntity photoId, int? coordinatorId, string coordinatorFirstName, string coordinatorLastName,
            Zone zone, bool isClient)
        {
            // UserType is not set by this constructor, so FullName on the result depends on the
            // UserType enum's default value.
            Id = id;
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            // LegalName takes the alsoKnownAs argument, so GetLegalName returns it whenever it is
            // not blank.
            LegalName = alsoKnownAs;
            Email = email;
            MobilePhone = mobilePhone;
            HomePhone = homePhone;
            Role = new Role { Value = roleValue, RoleType = roleType };
            // A PhotoId is built only when a photoId entity is passed. Its UserId comes from that
            // entity, while the path and file name come from the separate file arguments.
            PhotoId = photoId != null ? new PhotoId { UserId = photoId.UserId, FilePath = photoIdFileLocation, FileName = photoIdFileName } : null;
            // The coordinator stub carries only an id and names; its UserType is also left at the
            // default, and that default decides its FullName.
            Coordinator = coordinatorId.HasValue ? new User(false) { Id = coordinatorId.Value, FirstName = coordinatorFirstName, LastName = coordinatorLastName } : null;
            // Address keeps only the zone; all other address fields stay at their defaults.
            Address = new Address { Zone = zone };
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string CompanyName { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string MiddleName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        /// <summary>
        /// Computed from UserType. Staff and Coordination give "FirstName LastName": "A" and "B"
        /// give "A B", and a null FirstName gives " B". Any other type returns CompanyName, which
        /// may be null. The setter discards any assigned value, so a deserialized FullName is
        /// replaced by the getter's result.
        /// </summary>
        [DataMember]
        public string FullName
        {
            get
            {
                if (UserType == Shared.Enums.User.UserType.Staff || UserType == Shared.Enums.User.UserType.Coordination)
                {
                    return $"{FirstName} {LastName}";
                }
                else
                {
                    return CompanyName;
                }

            }
            private set { }
        }
        [DataMember]
        public string AlertNote { get; set; }
        [DataMember]
        public List<Alert> Alerts { get; set; }

        /// <summary>
        /// Prefers a non-blank CompanyName, otherwise uses FullName. So for a Staff user with a
        /// CompanyName, ToString gives the company while FullName gives the person's names.
        /// </summary>
        public override string ToString()
        {
            if(!string.IsNullOrWhiteSpace(CompanyName))
            {
                return CompanyName;
            } else
            {
                return FullName;
            }
        }

        /// <summary>
        /// Returns LegalName unless it is null, empty or whitespace, and otherwise falls back to
        /// FullName. The result can still be null for a user who is neither Staff nor Coordination
        /// and has no CompanyName.
        /// </summary>
        public string GetLegalName()
        {
            if (!string.IsNullOrWhiteSpace(LegalName))
            {
                return LegalName;
            }
            return FullName;
        }
        [DataMember]
        public bool IsRenaissanceContractor { get; set; }
        [DataMember]
        public bool IsTestUser { get; set; }
        [DataMember]
        public User Coordinator { get; set; }
        /// <summary>
        /// The id of the staff member's coordinator (their Parent).
        /// </summary>
        [DataMember]
        public int? SupervisingCoordinatorId { get; set; }
        [DataMember]
        public User LeadSupportWorker { get; set; }
        [DataMember]
        [Required]
        public Role Role { get; set; }
        [DataMember]
        public House House { get; set; }
        [DataMember]
        public PreferredCommunicationType PreferredCommunicationType { get; set; }
        [DataMember]
        public Login Login { get; set; }
        [DataMember]
        public string HomePhone { get; set; }
        [DataMember]
        public string MobilePhone { get; set; }
        [DataMember]
        public string WorkPhone { get; set; }
        [DataMember]
        public string SWNNumber { get; set; }
        [DataMember]
        public string DDINumber { get; set; }
        [DataMember]
        public string WorkEmail { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string IRDNumber { get; set; }
        /// <summary>
        /// Drives FullName: only Staff and Coordination produce person names.
        /// </summary>
        [DataMember] 
        public UserType UserType { get; set; }
        [DataMember]
        public DateTime? EmploymentStartDate { get; set; }
        [DataMember]
        public DateTime? TerminationDate { get; set; }
        [DataMember]
        public string LegalName { get; set; }
        [DataMember]
        public Address Address { get; set; }
        [DataMember]
        public HumanResources HumanResources { get; set; }
        [DataMember]
        public Profile Profile { get; set; }
        [DataMember]
        public NextOfKin PrimaryContact { get; set; }
        [DataMember]
        public PrimaryDisability PrimaryDisability { get; set; }
        [DataMember]
        public List<TaxiInformation> TaxiInfo { get; set; }
        [DataMember]
        public List<NoConsent> NoConsents { get; set; }
        [DataMember]
        public List<MediaConsent> MediaConsents { get; set; }
        [DataMember]
        public List<RaldalioConsent> RaldalioConsents { get; set; }
        [DataMember]
        public List<NextOfKin> NextOfKin { get; set; }
        [DataMember]
        public List<Disability> Disabilities { get; set; }
        [DataMember]
        public List<Document> Documents { get; set; }
        [DataMember]
        public List<LeaveAdjustment> LeaveAdjustments { get; set; }
        [DataMember]
        public List<ProgressNote> Notes { get; set; }
        [DataMember]
        public List<Appointment> Appointments { get; set; }
        [DataMember]
        public List<StaffReview> StaffReviews { get; set; }
        [DataMember]
        public List<Exit> Exits { get; set; }
        [DataMember]
        public List<Routine> Routines { get; set; }
        [DataMember]
        public List<ClientReviewForm> ClientReviewForms { get; set; }
        [DataMember]
        public List<Goal> Goals { get; set; }
        [DataMember]
        public List<ServiceLine> ServiceLines { get; set; }
        /// <summary>
        /// The class has no IsReference, unlike StaffTraining, so a User reached through
        /// Contractors or Clients is written out in full each time it appears.
        /// </summary>
        [DataMember]
        public List<User> Contractors { get; set; }
        [DataMember]
        public List<User> Clients{ get; set; }
        [DataMember]
        public List<MyUser> MyUsers { get; set; }
        [DataMember]
        public List<Ethnicity> Ethnicities { get; set; }
        [DataMember]
        public List<Languages> Languages { get; set; }
        [DataMember]
        public List<LeaveDate> LeaveDates { get; set; }
        [DataMember]
        public List<LeaveBalance> LeaveBalances { get; set; }
        [DataMember]
        public Contractor Contractor { get; set; }
        [DataMember]
        public MyLife MyLife { get; set; }
        [DataMember]
        public PhotoId PhotoId { get; set; }
        [DataMember]
        public AboutMe AboutMe { get; set; }
        [DataMember]
        public StaffTraining StaffTraining { get; set; }
        [DataMember]
        public HazardAssessment HazardAssessment { get; set; }
        [DataMember]
        public bool HasRisks { get; set; }
        /// <summary>
        /// The newest of the user's visible, not archived risks; null when there is none.
        /// </summary>
        [DataMember]
        public UserRisk LatestUserRisk { get; set; }

        // Light list rows (GetUsersPhoneUserListRole) carry these instead of the full objects.
        [DataMember]
        public NewSimpleItem CoordinatorInformation { get; set; }
        [DataMember]
        public NewSimpleItem LeadSupportWorkerInformation { get; set; }
        [DataMember]
        public NewRoleItem RoleInformation { get; set; }
        [DataMember]
        public NewPhotoItem Photo { get; set; }
        [DataMember]
        public NewProfileItem ProfileInformation { get; set; }
        [DataMember]
        public NewClientRiskItem ClientRiskInformation { get; set; }

        // Service Lines
        public bool ServiceLineHasType(int serviceTypeId)
        {
            // A null ServiceLines gives false. The loop returns at the first line that has the
            // given ServiceType id, reports Active() and is not Ended. Each line needs a non-null
            // ServiceType, because its Id is read before the other checks.
            if (ServiceLines != null)
            {
                foreach (var serviceLine in ServiceLines)
                {
                    if (serviceLine.ServiceType.Id == serviceTypeId && serviceLine.Active() && serviceLine.Status != Shared.Enums.Service.ServiceLineStatus.Ended)
                        return true;
                }
            }
            return false;
        }

        // Dates
        public bool Terminated(DateTime? date = null)
        {
            // With no date given, the current local time is used.
            if (!date.HasValue)
                date = DateTime.Now;

            // True only when TerminationDate is set, is not DateTime.MinValue, and lies strictly
            // before date. A termination exactly at date gives false, and a termination one day
            // before it gives true.
            if (TerminationDate < date && TerminationDate != null && TerminationDate != DateTime.MinValue)
                return true;

            return false;
        }

        public bool ClientDuringPeriod(TimePeriod t)
        {
            bool retVal = true;
            // With no TerminationDate the result is true, and t is not read. Otherwise true when
            // t.End falls on or before TerminationDate, comparing time as well as date.
            if (TerminationDate.HasValue)
            {
                // Only t.End is compared, and t.Start is never read. If TerminationDate is noon
                // and the period ends at one o'clock, the result is false even though the user was
                // a client for part of the period. A null t throws once TerminationDate is set.
                if(t.End < TerminationDate)
                {
                    retVal = true;
                } else if(t.End == TerminationDate)
                {
                    retVal = true;
                } else
                {
                    retVal = false;
                }
            }
            return retVal;
        }
    }
}

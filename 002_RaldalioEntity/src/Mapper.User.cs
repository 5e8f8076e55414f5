/*
 * Converts user-related data between the Items types and their *Entity counterparts, in both
 * directions, as static overloads on the partial Mapper class, most of them extension methods.
 * Each converter builds a new target object by copying properties one at a time, and returns null
 * when given null, so callers can pass optional members straight through. The user converters call
 * the smaller converters for address, profile, contractor, house, human resources, photo id, role
 * and next of kin, and the role converters call the Map overloads for each permission group. Only
 * the entity-to-item user mapping keeps shared state: a HashSet of visited users is passed down
 * through recursive calls to coordinators, lead support workers, clients and goals so that a user
 * graph with loops still ends, and option flags decide which heavier collections are loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Forms;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        /// <summary>
        /// Copies the five holiday fields onto a new PublicHolidayEntity, or returns null for null
        /// input. Unlike most converters in this class it is a plain static method rather than an
        /// extension, so it is called as Mapper.MapPublicHoliday(x).
        /// </summary>
        public static PublicHolidayEntity MapPublicHoliday(PublicHoliday publicHoliday)
        {
            if (publicHoliday != null)
            {
                return new PublicHolidayEntity()
                {
                    Date = publicHoliday.Date,
                    Id = publicHoliday.Id,
                    Name = publicHoliday.Name,
                    IsMondayized = publicHoliday.IsMondayized,
                    Type = publicHoliday.Type
                };
            }
            return null;
        }

        /// <summary>
        /// Reverse of the converter above, copying the same five fields back. A holiday keeps all
        /// of them through a round trip only while both field lists stay in step.
        /// </summary>
        public static PublicHoliday MapPublicHoliday(PublicHolidayEntity publicHoliday)
        {
            if (publicHoliday != null)
            {
                return new PublicHoliday()
                {
                    Date = publicHoliday.Date,
                    Id = publicHoliday.Id,
                    Name = publicHoliday.Name,
                    IsMondayized = publicHoliday.IsMondayized,
                    Type = publicHoliday.Type
                };
            }
            return null;
        }

        /// <summary>
        /// Flattens navigation objects to foreign-key ids and converts owned parts through the
        /// sibling converters. House, LeadSupportWorker and Coordinator may be null and then give a
        /// null id. Role must be set, because its Id is read directly. Ethnicities and Languages
        /// must be non-null, since they are enumerated without a null check. LeaveBalances may be
        /// null and then stays null. The item's Coordinator becomes ParentId, and LegalName is
        /// stored as AlsoKnownAs. Clients, goals, next of kin, alerts and taxi information are not
        /// set by this method.
        /// </summary>
        public static UserEntity MapUser(this User user)
        {
            if (user != null)
            {
                return new UserEntity()
                {
                    SWNNumber = user.SWNNumber,
                    AlertNote = user.AlertNote,
                    AlsoKnownAs = user.LegalName,
                    Email = user.Email,
                    EmploymentStartDate = user.EmploymentStartDate,
                    TerminationDate = user.TerminationDate,
                    FirstName = user.FirstName,
                    HomePhone = user.HomePhone,
                    HouseId = user.House?.Id,
                    LastName = user.LastName,
                    Id = user.Id,
                    LeadSupportWorkerId = user.LeadSupportWorker?.Id,
                    MiddleName = user.MiddleName,
                    MobilePhone = user.MobilePhone,
                    ParentId = user.Coordinator?.Id,
                    UserId = user.UserId,
                    RoleId = user.Role.Id,
                    HazardAssessment = MapHazardAssessment(user.HazardAssessment),
                    Address = MapAddress(user.Address),
                    Profile = MapProfile(user.Profile),
                    Contractor = MapContractor(user.Contractor),
                    House = MapHouse(user.House),
                    HumanResources = MapHumanResources(user.HumanResources),
                    PrimaryDisability = MapPrimaryDisability(user.PrimaryDisability),
                    IsTestUser = user.IsTestUser,
                    UserType = user.UserType,
                    LeaveBalances = user.LeaveBalances?.Select(p => MapLeaveBalance(p)).ToList(),
                    PhotoId = MapPhotoId(user.PhotoId),
                    Login = MapLogin(user.Login),
                    PreferredCommunicationType = user.PreferredCommunicationType,
                    Ethnicities = user.Ethnicities.Select(p => MapEthnicities(p)).ToList(),
                    Languages = user.Languages.Select(p => MapLanguages(p)).ToList(),
                    WorkEmail = user.WorkEmail,
                    WorkPhone = user.WorkPhone,
                    DDINumber = user.DDINumber,
                    CompanyName = user.CompanyName,
                    IRDNumber = user.IRDNumber,
                    IsRenaissanceContractor = user.IsRenaissanceContractor
                };
            }
            return null;
        }

        /// <summary>
        /// Builds a User from a UserEntity and recurses into related users. hashSet records the
        /// users already visited during one top-level call and is passed to every nested call,
        /// including MapGoal; ignore skips the visit check for this call only. The other flags turn
        /// on the costlier parts: MyLife, goals, service lines, leave balances, alerts, and which
        /// way the client list is built. Nested calls for the coordinator, lead support worker and
        /// clients pass none of these flags, so those users come back without goals, service lines,
        /// leave balances, alerts or MyLife.
        /// </summary>
        public static User MapUser(this UserEntity user, HashSet<object> hashSet = null, bool ignore = false, bool mapServiceLines = false, bool mapGoals = false,
            bool LoadFromStats = false, bool loadLeaveBalances = false, bool LoadAlerts = false, bool MapMyLifebool = false)
        {
            // When ignore is true the whole visit check is skipped and this user is not recorded
            // in hashSet, so the same user can be reached and mapped again later in the same walk.
            if (!ignore)
            {
                // A top-level call normally passes no set, so one is created here. From this point
                // the same instance is handed to every recursive call, so all branches of one
                // mapping share a single record of visited users.
                if (hashSet == null)
                {
                    hashSet = new HashSet<object>();
                }

                // Only users without a Contractor take part in loop detection. A user with a
                // contractor is never added to the set and is mapped in full every time it is
                // reached. A null user also passes this test, but the method returns null for it
                // in either branch.
                if (user?.Contractor == null)
                {
                    // The first visit records the user, and any later visit through any path in
                    // the same call returns null. For example, say user A has Parent B and
                    // LeadSupportWorker B, and B has no contractor. Then Coordinator gets the
                    // mapped B, and LeadSupportWorker is null, because B was recorded while the
                    // coordinator was being mapped.
                    if (!hashSet.Contains(user))
                    {
                        hashSet.Add(user);
                    }
                    else
                    {
                        // Prevent cyclic graphs
                        return null;
                    }
                }
            }
            if (user != null)
            {
                User userMapped = new User();
                // MyLife is converted only on request. Otherwise it keeps the new User's default.
                if (MapMyLifebool)
                {
                    userMapped.MyLife = MapMyLife(user.MyLife);
                }

                userMapped.IsTestUser = user.IsTestUser;
                userMapped.SWNNumber = user.SWNNumber;
                userMapped.AlertNote = user.AlertNote;
                // The entity's AlsoKnownAs holds the item's LegalName. MapUser(User) writes it the
                // other way round, so the value survives a round trip.
                userMapped.LegalName = user.AlsoKnownAs;
                userMapped.Email = user.Email;
                userMapped.EmploymentStartDate = user.EmploymentStartDate;
                userMapped.TerminationDate = user.TerminationDate;
                userMapped.FirstName = user.FirstName;
                userMapped.HomePhone = user.HomePhone;
                userMapped.LastName = user.LastName;
                userMapped.Id = user.Id;
                userMapped.MiddleName = user.MiddleName;
                userMapped.MobilePhone = user.MobilePhone;
                // The order of these steps matters because the visit set is shared. The
                // coordinator is mapped first, then the lead support worker, then goals. When the
                // same user can be reached through more than one of these checked branches, the
                // earliest branch gets the full object and later ones get null. The entity's
                // Parent becomes the item's Coordinator.
                userMapped.Coordinator = MapUser(user.Parent, hashSet, ignore: false);
                userMapped.LeadSupportWorker = MapUser(user.LeadSupportWorker, hashSet, ignore: false);
                userMapped.UserId = user.UserId;
                userMapped.Address = MapAddress(user.Address);
                userMapped.Profile = MapProfile(user.Profile);
                userMapped.Contractor = MapContractor(user.Contractor);
                userMapped.House = MapHouse(user.House);
                userMapped.HumanResources = MapHumanResources(user.HumanResources);
                userMapped.HazardAssessment = MapHazardAssessment(user.HazardAssessment);
                // With mapGoals set, Goals must be a non-null collection. Each goal is handed the
                // same visit set, so users already recorded above stay recorded there.
                if (mapGoals)
                {
                    userMapped.Goals = user.Goals.Select(p => MapGoal(p, hashSet)).ToList();
                }
                userMapped.PhotoId = MapPhotoId(user.PhotoId);
                userMapped.Login = MapLogin(user.Login);
                userMapped.Role = MapRole(user.Role);
                userMapped.WorkEmail = user.WorkEmail;
                userMapped.WorkPhone = user.WorkPhone;
                userMapped.CompanyName = user.CompanyName;
                userMapped.DDINumber = user.DDINumber;
                userMapped.IRDNumber = user.IRDNumber;
                    // Without LoadFromStats, clients are mapped with ignore: true. None of them is
                    // checked against or recorded in the visit set, so each comes back as a full
                    // object even if it was visited before. Their own coordinator and lead support
                    // worker are still checked. A client whose Parent is this user gets a null
                    // Coordinator, because this user is already in the set. A null Clients
                    // collection gives a null list.
                    if (!LoadFromStats)
                    {
                        userMapped.Clients = user.Clients?.Select(p => MapUser(p, hashSet, ignore: true)).ToList();
                    }
                userMapped.UserType = user.UserType;
                userMapped.IsRenaissanceContractor = user.IsRenaissanceContractor;
                userMapped.PreferredCommunicationType = user.PreferredCommunicationType;
                // Ethnicities, Languages and TaxiInformation are enumerated without a null check,
                // so the entity must have all three loaded; an empty collection gives an empty
                // list. The entity's TaxiInformation is stored in the item's TaxiInfo.
                userMapped.Ethnicities = user.Ethnicities.Select(p => MapEthnicities(p)).ToList();
                userMapped.Languages = user.Languages.Select(p => MapLanguages(p)).ToList();
                userMapped.TaxiInfo = user.TaxiInformation.Select(p => MapTaxiInformation(p)).ToList();

                // LeaveBalances is read only when loadLeaveBalances is set, and the same applies
                // to Alerts with LoadAlerts below. When its flag is on, each collection must be
                // non-null. When its flag is off, the item keeps its default for that member.
                if (loadLeaveBalances)
                {
                    userMapped.LeaveBalances = user.LeaveBalances.Select(p => MapLeaveBalance(p)).ToList();
                }

                if (LoadAlerts)
                {
                    userMapped.Alerts = user.Alerts.Select(p => MapAlert(p)).ToList();
                }

                // StaffTraining is converted whatever the flags say, through its own converter.
                userMapped.StaffTraining = MapStaffTraining(user.StaffTraining);

                // When LoadFromStats is set, the client list is built here instead of above. Here each
                // client goes through the loop check. A client already visited in this call, such
                // as the user itself or its coordinator, appears as a null entry in the list
                // rather than being dropped.
                if (LoadFromStats)
                {
                    userMapped.Clients = user.Clients?.Select(p => MapUser(p, hashSet)).ToList();
                }

                // ServiceLines is read only when mapServiceLines is set, and must then be
                // non-null. Callers that leave the flag false get the item's default for
                // ServiceLines.
                if (mapServiceLines)
                {
                    userMapped.ServiceLines = user.ServiceLines.Select(p => MapServiceLine(p)).ToList();
                }

                userMapped.PrimaryDisability = MapPrimaryDisability(user.PrimaryDisability);
                // NextOfKin must be non-null. It is enumerated twice: once here to build the list,
                // and again below to find the primary contact.
                userMapped.NextOfKin = user.NextOfKin.Select(p => MapNextOfKin(p)).ToList();

                // The next of kin are converted a second time for this scan, so PrimaryContact is
                // a separate NextOfKin instance from the matching entry in userMapped.NextOfKin.
                // The loop does not stop at the first match. With several Primary contacts the
                // last one in source order wins, and with none PrimaryContact keeps the new User's
                // default. Every element must be non-null, since ContactOrder is read from each
                // converted entry.
                foreach (var item in user.NextOfKin.Select(p => MapNextOfKin(p)).ToList())
                {
                    if (item.ContactOrder == Shared.Enums.User.ContactOrder.Primary)
                    {
                        userMapped.PrimaryContact = item;
                    }
                }

                return userMapped;
            }
            return null;
        }

        /// <summary>
        /// Copies the file name, file path and owning user id. No Id is copied, so the photo record
        /// is tied to its user only through UserId.
        /// </summary>
        public static PhotoIdEntity MapPhotoId(this PhotoId photoId)
        {
            if (photoId != null)
            {
                return new PhotoIdEntity()
                {
                    FileName = photoId.FileName,
                    UserId = photoId.UserId,
                    FilePath = photoId.FilePath
                };
            }
            return null;
        }
        
        /// <summary>
        /// Mirror of the converter above with the same three fields, so a photo id round-trips
        /// intact.
        /// </summary>
        public static PhotoId MapPhotoId(this PhotoIdEntity photoId)
        {
            if (photoId != null)
            {
                return new PhotoId()
                {
                    FileName = photoId.FileName,
                    UserId = photoId.UserId,
                    FilePath = photoId.FilePath
                };
            }
            return null;
        }

        /// <summary>
        /// Copies the ten address fields, including SecurityCode, without normalising or checking
        /// them. The field list must match MapAddress(AddressEntity), or a field is lost on a round
        /// trip.
        /// </summary>
        public static AddressEntity MapAddress(this Address address)
        {
            if (address != null)
            {
                return new AddressEntity()
                {
                    City = address.City,
                    PostalCode = address.PostalCode,
                    Province = address.Province,
                    Street = address.Street,
                    Suburb = address.Suburb,
                    UserId = address.UserId,
                    Zone = address.Zone,
                    AccommodationType = address.AccommodationType,
                    LivingSituation = address.LivingSituation,
                    SecurityCode = address.SecurityCode
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the converter above. A field added to one side must be added to both.
        /// </summary>
        public static Address MapAddress(this AddressEntity address)
        {
            if (address != null)
            {
                return new Address()
                {
                    City = address.City,
                    PostalCode = address.PostalCode,
                    Province = address.Province,
                    Street = address.Street,
                    Suburb = address.Suburb,
                    UserId = address.UserId,
                    Zone = address.Zone,
                    AccommodationType = address.AccommodationType,
                    LivingSituation = address.LivingSituation,
                    SecurityCode = address.SecurityCode
                };
            }
            return null;
        }
        /// <summary>
        /// Copies the profile fields, including OtherGender alongside Gender, unchanged. Null input
        /// gives null, which MapUser passes straight into the entity's Profile.
        /// </summary>
        public static ProfileEntity MapProfile(this Profile profile)
        {
            if (profile != null)
            {
                return new ProfileEntity()
                {
                    DateOfBirth = profile.DateOfBirth,
                    FaceToFaceHours = profile.FaceToFaceHours,
                    FaceToFaceNotes = profile.FaceToFaceNotes,
                    Gender = profile.Gender,
                    Notes = profile.Notes,
                    Title = profile.Title,
                    UserId = profile.UserId,
                    OtherGender = profile.OtherGender,
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the profile converter above, with the same eight fields.
        /// </summary>
        public static Profile MapProfile(this ProfileEntity profile)
        {
            if (profile != null)
            {
                return new Profile()
                {
                    DateOfBirth = profile.DateOfBirth,
                    FaceToFaceHours = profile.FaceToFaceHours,
                    FaceToFaceNotes = profile.FaceToFaceNotes,
                    Gender = profile.Gender,
                    Notes = profile.Notes,
                    Title = profile.Title,
                    UserId = profile.UserId,
                    OtherGender = profile.OtherGender,
                };
            }
            return null;
        }
        /// <summary>
        /// Copies the bank, tax and payment fields unchanged. Whether a user has a contractor also
        /// matters to MapUser(UserEntity), because a user with one is left out of loop detection.
        /// </summary>
        public static ContractorEntity MapContractor(this Contractor contractor)
        {
            if (contractor != null)
            {
                return new ContractorEntity()
                {
                    BankAccount = contractor.BankAccount,
                    BankAccountName = contractor.BankAccountName,
                    Code = contractor.Code,
                    Frequency = contractor.Frequency,
                    FundingPurpose = contractor.FundingPurpose,
                    GSTRegistered = contractor.GSTRegistered,
                    IRDNumber = contractor.IRDNumber,
                    MultipleClients = contractor.MultipleClients,
                    Particulars = contractor.Particulars,
                    PayDirect = contractor.PayDirect,
                    Rate = contractor.Rate,
                    Reference = contractor.Reference,
                    UserId = contractor.UserId
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the contractor converter above, with the same thirteen fields, so a contractor
        /// keeps them all through a round trip.
        /// </summary>
        public static Contractor MapContractor(this ContractorEntity contractor)
        {
            if (contractor != null)
            {
                return new Contractor()
                {
                    BankAccount = contractor.BankAccount,
                    BankAccountName = contractor.BankAccountName,
                    Code = contractor.Code,
                    Frequency = contractor.Frequency,
                    FundingPurpose = contractor.FundingPurpose,
                    GSTRegistered = contractor.GSTRegistered,
                    IRDNumber = contractor.IRDNumber,
                    MultipleClients = contractor.MultipleClients,
                    Particulars = contractor.Particulars,
                    PayDirect = contractor.PayDirect,
                    Rate = contractor.Rate,
                    Reference = contractor.Reference,
                    UserId = contractor.UserId
                };

            }
            return null;
        }
        /// <summary>
        /// Address is assigned directly rather than passed through MapAddress, so both house types
        /// hold the same kind of address value. The other five fields are copied as they are.
        /// </summary>
        public static HouseEntity MapHouse(this House house)
        {
            if (house != null)
            {
                return new HouseEntity()
                {
                    Address = house.Address,
                    Id = house.Id,
                    Landline = house.Landline,
                    Name = house.Name,
                    RentalNumber = house.RentalNumber,
                    RentalOwner = house.RentalOwner
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the house converter above. MapUser(User) uses it for the nested House and also
        /// reads House.Id separately into HouseId.
        /// </summary>
        public static House MapHouse(this HouseEntity house)
        {
            if (house != null)
            {
                return new House()
                {
                    Address = house.Address,
                    Id = house.Id,
                    Landline = house.Landline,
                    Name = house.Name,
                    RentalNumber = house.RentalNumber,
                    RentalOwner = house.RentalOwner
                };
            }
            return null;
        }
        /// <summary>
        /// Copies all twenty-two human-resources fields, including the licence, visa, police-check
        /// and phone-plan dates, without changing them. The target type is named
        /// HumanResourceEntity in the singular.
        /// </summary>
        public static HumanResourceEntity MapHumanResources(this HumanResources humanResources)
        {
            if (humanResources != null)
            {
                return new HumanResourceEntity()
                {
                    CasualHire = humanResources.CasualHire,
                    AvailableHours = humanResources.AvailableHours,
                    DriversLicenceExpiryDate = humanResources.DriversLicenceExpiryDate,
                    DriversLicenceNumber = humanResources.DriversLicenceNumber,
                    DriversLicenceType = humanResources.DriversLicenceType,
                    ExitedPhonePlanDate = humanResources.ExitedPhonePlanDate,
                    HopCardIssueDate = humanResources.HopCardIssueDate,
                    HopCardNumber = humanResources.HopCardNumber,
                    HopCardReturnDate = humanResources.HopCardReturnDate,
                    HumanResourceNotes = humanResources.HumanResourceNotes,
                    ImmigrationStatus = humanResources.ImmigrationStatus,
                    JoinedPhonePlanDate = humanResources.JoinedPhonePlanDate,
                    OnPhonePlan = humanResources.OnPhonePlan,
                    PassportNumber = humanResources.PassportNumber,
                    PoliceCheckReferenceNumber = humanResources.PoliceCheckReferenceNumber,
                    PoliceCheckStatus = humanResources.PoliceCheckStatus,
                    UserId = humanResources.UserId,
                    VisaExpiryDate = humanResources.VisaExpiryDate,
                    HealthIssues = humanResources.HealthIssues, 
                    HiredFrom = humanResources.HiredFrom,
                    IsSalary = humanResources.IsSalary, 
                    FourWeekAverage = humanResources.FourWeekAverage
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the converter above with the same twenty-two fields. A field added to either
        /// side must be added to both.
        /// </summary>
        public static HumanResources MapHumanResources(this HumanResourceEntity humanResources)
        {
            if (humanResources != null)
            {
                return new HumanResources()
                {
                    CasualHire = humanResources.CasualHire,
                    AvailableHours = humanResources.AvailableHours,
                    DriversLicenceExpiryDate = humanResources.DriversLicenceExpiryDate,
                    DriversLicenceNumber = humanResources.DriversLicenceNumber,
                    DriversLicenceType = humanResources.DriversLicenceType,
                    ExitedPhonePlanDate = humanResources.ExitedPhonePlanDate,
                    HopCardIssueDate = humanResources.HopCardIssueDate,
                    HopCardNumber = humanResources.HopCardNumber,
                    HopCardReturnDate = humanResources.HopCardReturnDate,
                    HumanResourceNotes = humanResources.HumanResourceNotes,
                    ImmigrationStatus = humanResources.ImmigrationStatus,
                    JoinedPhonePlanDate = humanResources.JoinedPhonePlanDate,
                    OnPhonePlan = humanResources.OnPhonePlan,
                    PassportNumber = humanResources.PassportNumber,
                    PoliceCheckReferenceNumber = humanResources.PoliceCheckReferenceNumber,
                    PoliceCheckStatus = humanResources.PoliceCheckStatus,
                    UserId = humanResources.UserId,
                    VisaExpiryDate = humanResources.VisaExpiryDate,
                    HealthIssues = humanResources.HealthIssues,
                    HiredFrom = humanResources.HiredFrom,
                    IsSalary = humanResources.IsSalary,
                    FourWeekAverage = humanResources.FourWeekAverage
                };
            }
            return null;
        }
        /// <summary>
        /// Copies the contact fields together with Id, UserId and the ContactOrder, IsUser and
        /// IsFamily markers. Address is assigned directly, not run through MapAddress.
        /// </summary>
        public static NextOfKinEntity MapNextOfKin(this NextOfKin kin)
        {
            if (kin != null)
            {
                return new NextOfKinEntity()
                {
                    Address = kin.Address,
                    MobilePhone = kin.MobilePhone,
                    ContactFrequency = kin.ContactFrequency,
                    ContactOrder = kin.ContactOrder,
                    Email = kin.Email,
                    FirstName = kin.FirstName,
                    HomePhone = kin.HomePhone,
                    Id = kin.Id,
                    LastName = kin.LastName,
                    Relationship = kin.Relationship,
                    UserId = kin.UserId,
                    IncludeInMailMerge = kin.IncludeInMailMerge,
                    IsUser = kin.IsUser,
                    IsFamily = kin.IsFamily
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the converter above. The ContactOrder it copies is what MapUser(UserEntity)
        /// checks when choosing PrimaryContact.
        /// </summary>
        public static NextOfKin MapNextOfKin(this NextOfKinEntity kin)
        {
            if (kin != null)
            {
                return new NextOfKin()
                {
                    Address = kin.Address,
                    MobilePhone = kin.MobilePhone,
                    ContactFrequency = kin.ContactFrequency,
                    ContactOrder = kin.ContactOrder,
                    Email = kin.Email,
                    FirstName = kin.FirstName,
                    HomePhone = kin.HomePhone,
                    Id = kin.Id,
                    LastName = kin.LastName,
                    Relationship = kin.Relationship,
                    UserId = kin.UserId,
                    IncludeInMailMerge = kin.IncludeInMailMerge,
                    IsUser = kin.IsUser,
                    IsFamily = kin.IsFamily
                };
            }
            return null;
        }

        /// <summary>
        /// Plain static method, not an extension. Funder goes through MapFunder while FunderId is
        /// copied as it is, so the key is carried over even when no Funder object is attached.
        /// </summary>
        public static NASCEntity MapNASC(NASC nasc)
        {
            if (nasc != null)
            {
                return new NASCEntity()
                {
                    Id = nasc.Id,
                    Name = nasc.Name,
                    Funder = MapFunder(nasc.Funder),
                    FunderId = nasc.FunderId,
                    Email = nasc.Email
                };
            }
            return null;
        }

        /// <summary>
        /// Extension counterpart of the converter above, copying the same five members. The funder
        /// again goes through MapFunder.
        /// </summary>
        public static NASC MapNASC(this NASCEntity nasc)
        {
            if(nasc != null)
            {
                return new NASC()
                {
                    Id = nasc.Id,
                    Name = nasc.Name,
                    Funder = MapFunder(nasc.Funder),
                    FunderId = nasc.FunderId,
                    Email = nasc.Email
                };
            }
            return null;
        }

        /// <summary>
        /// Copies the four scalar role fields. Each of the eight permission groups goes to the Map
        /// overload that matches the property's compile-time type, so adding a group needs its own
        /// pair of Map overloads.
        /// </summary>
        public static RoleEntity MapRole(this Role role)
        {
            if (role != null)
            {
                return new RoleEntity()
                {
                    Id = role.Id,
                    RoleType = role.RoleType,
                    Value = role.Value,
                    Rank = role.Rank,
                    AdministrationPermissions = Map(role.AdministrationPermissions),
                    DocumentPermissions = Map(role.DocumentPermissions),
                    FormPermissions = Map(role.FormPermissions),
                    GeneralPermissions = Map(role.GeneralPermissions),
                    PersonalPlanPermissions = Map(role.PersonalPlanPermissions),
                    RosterPermissions = Map(role.RosterPermissions),
                    ServicePermissions = Map(role.ServicePermissions),
                    UserPermissions = Map(role.UserPermissions)
                };
            }
            return null;
        }
        /// <summary>
        /// Mirror of the role converter above. MapUser(UserEntity) calls it for every user it maps,
        /// whatever flags are set.
        /// </summary>
        public static Role MapRole(this RoleEntity role)
        {
            if (role != null)
            {
                return new Role()
                {
                    Id = role.Id,
                    RoleType = role.RoleType,
                    Value = role.Value,
                    Rank = role.Rank,
                    AdministrationPermissions = Map(role.AdministrationPermissions),
                    DocumentPermissions = Map(role.DocumentPermissions),
                    FormPermissions = Map(role.FormPermissions),
                    GeneralPermissions = Map(role.GeneralPermissions),
                    PersonalPlanPermissions = Map(role.PersonalPlanPermissions),
                    RosterPermissions = Map(role.RosterPermissions),
                    ServicePermissions = Map(role.ServicePermissions),
                    UserPermissions = Map(role.UserPermissions),
                };
            }
            return null;
        }

        /// <summary>
        /// Copies thirty-two permission flags plus Id. The order of assignments in the initializer
        /// has no effect on the result.
        /// </summary>
        public static AdministrationPermissionsEntity Map(this AdministrationPermissions permissions)
        {
            if (permissions != null)
            {
                return new AdministrationPermissionsEntity()
                {
                    Id = permissions.Id,
                    ViewStatistics = permissions.ViewStatistics,
                    AssignProperty = permissions.AssignProperty,
                    DeleteProperty = permissions.DeleteProperty,
                    DeleteRegisteredMobiles = permissions.DeleteRegisteredMobiles,
                    DeleteTeam = permissions.DeleteTeam,
                    LockPayroll = permissions.LockPayroll,
                    ResetActivation = permissions.ResetActivation,
                    ResetPassword = permissions.ResetPassword,
                    UpdateAdminClaims = permissions.UpdateAdminClaims,
                    UpdateDirectCreditScheduler = permissions.UpdateDirectCreditScheduler,
                    UpdateIRDInformation = permissions.UpdateIRDInformation,
                    UpdateMobileLimit = permissions.UpdateMobileLimit,
                    UpdatePendingClaims = permissions.UpdatePendingClaims,
                    UpdatePermissions = permissions.UpdatePermissions,
                    UpdateProperty = permissions.UpdateProperty,
                    UpdateSupportClaims = permissions.UpdateSupportClaims,
                    UpdateTeam = permissions.UpdateTeam,
                    ViewAccess = permissions.ViewAccess,
                    ViewAdministration = permissions.ViewAdministration,
                    ViewAudits = permissions.ViewAudits,
                    ViewHistory = permissions.ViewHistory,
                    ViewInvoicing = permissions.ViewInvoicing,
                    ViewPayroll = permissions.ViewPayroll,
                    ViewPermissions = permissions.ViewPermissions,
                    ViewProcessing = permissions.ViewProcessing,
                    ViewProperty = permissions.ViewProperty,
                    ViewTeams = permissions.ViewTeams,
                    CanImpersonate = permissions.CanImpersonate,
                    AccessMaintenance = permissions.AccessMaintenance,
                    ViewFundingOverview = permissions.ViewFundingOverview,
                    ViewServiceList = permissions.ViewServiceList,
                    ViewLeaveBalances = permissions.ViewLeaveBalances
                };
            }
            return null;
        }

        /// <summary>
        /// Carries the same thirty-two flags as the converter above, listed in a different order.
        /// ViewStatistics appears near the end here and first there. When a flag is added, it must
        /// go into both overloads or it will reset to its default on a round trip.
        /// </summary>
        public static AdministrationPermissions Map(this AdministrationPermissionsEntity permissions)
        {
            if (permissions != null)
            {
                return new AdministrationPermissions()
                {
                    Id = permissions.Id,
                    AssignProperty = permissions.AssignProperty,
                    DeleteProperty = permissions.DeleteProperty,
                    DeleteRegisteredMobiles = permissions.DeleteRegisteredMobiles,
                    DeleteTeam = permissions.DeleteTeam,
                    LockPayroll = permissions.LockPayroll,
                    ResetActivation = permissions.ResetActivation,
                    ResetPassword = permissions.ResetPassword,
                    UpdateAdminClaims = permissions.UpdateAdminClaims,
                    UpdateDirectCreditScheduler = permissions.UpdateDirectCreditScheduler,
                    UpdateIRDInformation = permissions.UpdateIRDInformation,
                    UpdateMobileLimit = permissions.UpdateMobileLimit,
                    UpdatePendingClaims = permissions.UpdatePendingClaims,
                    UpdatePermissions = permissions.UpdatePermissions,
                    UpdateProperty = permissions.UpdateProperty,
                    UpdateSupportClaims = permissions.UpdateSupportClaims,
                    UpdateTeam = permissions.UpdateTeam,
                    ViewAccess = permissions.ViewAccess,
                    ViewAdministration = permissions.ViewAdministration,
                    ViewAudits = permissions.ViewAudits,
                    ViewHistory = permissions.ViewHistory,
                    ViewInvoicing = permissions.ViewInvoicing,
                    ViewPayroll = permissions.ViewPayroll,
                    ViewPermissions = permissions.ViewPermissions,
                    ViewProcessing = permissions.ViewProcessing,
                    ViewProperty = permissions.ViewProperty,
                    ViewTeams = permissions.ViewTeams,
                    CanImpersonate = permissions.CanImpersonate,
                    AccessMaintenance = permissions.AccessMaintenance,
                    ViewFundingOverview = permissions.ViewFundingOverview,
                    ViewServiceList = permissions.ViewServiceList,
                    ViewStatistics = permissions.ViewStatistics,
                    ViewLeaveBalances = permissions.ViewLeaveBalances
                };
            }
            return null;
        }

        /// <summary>
        /// Copies Id and nine form flags covering approving, submitting and viewing forms. The
        /// target type is spelled FormsPermissionsEntity, with a plural Forms.
        /// </summary>
        public static FormsPermissionsEntity Map(this FormPermissions permissions)
        {
            if (permissions != null)
            {
                return new FormsPermissionsEntity()
                {
                    Id = permissions.Id,
                    ApproveAllForms = permissions.ApproveAllForms,
                    ApproveMyTeamForms = permissions.ApproveMyTeamForms,
                    SubmitAccidentForm = permissions.SubmitAccidentForm,
                    SubmitHazardForm = permissions.SubmitHazardForm,
                    SubmitIncidentForm = permissions.SubmitIncidentForm,
                    SubmitLeaveForm = permissions.SubmitLeaveForm,
                    ViewAllForms = permissions.ViewAllForms,
                    ViewForms = permissions.ViewForms,
                    ViewMyTeamForms = permissions.ViewMyTeamForms
                };
            }
            return null;
        }

        /// <summary>
        /// Mirror of the converter above with the same nine flags, so form permissions keep all of
        /// them through a round trip.
        /// </summary>
        public static FormPermissions Map(this FormsPermissionsEntity permissions)
        {
            if (permissions != null)
            {
                return new FormPermissions()
                {
                    Id = permissions.Id,
                    ApproveAllForms = permissions.ApproveAllForms,
                    ApproveMyTeamForms = permissions.ApproveMyTeamForms,
                    SubmitAccidentForm = permissions.SubmitAccidentForm,
                    SubmitHazardForm = permissions.SubmitHazardForm,
                    SubmitIncidentForm = permissions.SubmitIncidentForm,
                    SubmitLeaveForm = permissions.SubmitLeaveForm,
                    ViewAllForms = permissions.ViewAllForms,
                    ViewForms = permissions.ViewForms,
                    ViewMyTeamForms = permissions.ViewMyTeamForms,
                };
            }
            return null;
        }
    }
}

/*
 * Converts between the domain permission, service-line, funding, primary-disability and
 * service-type objects and their persistence entity counterparts, with one method per direction.
 * Each method copies properties by name into a new object initializer. A null input always yields
 * null, so callers can chain mappings on optional references. Most methods are extension methods
 * resolved by the receiver's static type, so a call like x.Map() picks the right overload without
 * naming it. The one piece of shared state is the HashSet<Object> that MapServiceLine threads into
 * the document, user and limit mappers to break cycles in the entity graph.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        #region General Permissions

        /// <summary>
        /// Builds a GeneralPermissionsEntity from the domain GeneralPermissions by copying Id and
        /// nothing else. Because this is an extension method, calling Map on a null reference still
        /// enters this body instead of throwing at the call site. The null check then turns that
        /// into a null result.
        /// </summary>
        public static GeneralPermissionsEntity Map(this GeneralPermissions permissions)
        {
            // A null source yields null rather than an empty entity, so a caller mapping an
            // optional permissions reference can test the result directly.
            if (permissions != null)
                return new GeneralPermissionsEntity
                {
                    Id = permissions.Id,
                };

            // Reached only when the input is null; no default entity is created.
            return null;
        }

        /// <summary>
        /// Reverse of the overload above, also carrying Id alone, so a round trip through both
        /// keeps Id and sets nothing else.
        /// </summary>
        public static GeneralPermissions Map(this GeneralPermissionsEntity permissions)
        {
            if (permissions != null)
                return new GeneralPermissions()
                {
                    Id = permissions.Id,
                };

            return null;
        }

        #endregion

        #region Services Permissions

        /// <summary>
        /// Copies the service permission flags from a ServicePermissions onto a new
        /// ServicesPermissionsEntity, property by property with matching names. The domain type
        /// name is singular and the entity name plural. The compiler chooses among the Map
        /// overloads solely from the receiver's static type, so a variable typed as
        /// ServicePermissions lands here.
        /// </summary>
        public static ServicesPermissionsEntity Map(this ServicePermissions permissions)
        {
            // Same null-in, null-out rule as every mapper in this class; nothing is allocated for
            // a null source.
            if (permissions != null)
                return new ServicesPermissionsEntity
                {
                    Id = permissions.Id,
                    ArchiveContractors = permissions.ArchiveContractors,
                    DeleteClaims = permissions.DeleteClaims,
                    DeleteServiceLine = permissions.DeleteServiceLine,
                    UpdateAccrualStatement = permissions.UpdateAccrualStatement,
                    UpdateAllClaims = permissions.UpdateAllClaims,
                    UpdateOwnClaims = permissions.UpdateOwnClaims,
                    UpdateContractors = permissions.UpdateContractors,
                    UpdateRates = permissions.UpdateRates,
                    UpdateServiceAuthorisation = permissions.UpdateServiceAuthorisation,
                    UpdateServiceExit = permissions.UpdateServiceExit,
                    UpdateServiceHold = permissions.UpdateServiceHold,
                    UpdateServiceLine = permissions.UpdateServiceLine,
                    UpdateServiceTransfer = permissions.UpdateServiceTransfer,
                    ViewUserFunding = permissions.ViewUserFunding,
                    ViewServiceLine = permissions.ViewServiceLine,
                    ViewUserServices = permissions.ViewUserServices,
                };

            // Only for a null input.
            return null;
        }

        /// <summary>
        /// Mirror of the method above, assigning the same property names in the same order. A
        /// property added to one of these two initializers but not the other keeps its type's
        /// default after a round trip, with no error to show it.
        /// </summary>
        public static ServicePermissions Map(this ServicesPermissionsEntity permissions)
        {
            // A null entity gives a null ServicePermissions.
            if (permissions != null)
                return new ServicePermissions()
                {
                    Id = permissions.Id,
                    ArchiveContractors = permissions.ArchiveContractors,
                    DeleteClaims = permissions.DeleteClaims,
                    DeleteServiceLine = permissions.DeleteServiceLine,
                    UpdateAccrualStatement = permissions.UpdateAccrualStatement,
                    UpdateAllClaims = permissions.UpdateAllClaims,
                    UpdateOwnClaims = permissions.UpdateOwnClaims,
                    UpdateContractors = permissions.UpdateContractors,
                    UpdateRates = permissions.UpdateRates,
                    UpdateServiceAuthorisation = permissions.UpdateServiceAuthorisation,
                    UpdateServiceExit = permissions.UpdateServiceExit,
                    UpdateServiceHold = permissions.UpdateServiceHold,
                    UpdateServiceLine = permissions.UpdateServiceLine,
                    UpdateServiceTransfer = permissions.UpdateServiceTransfer,
                    ViewUserFunding = permissions.ViewUserFunding,
                    ViewServiceLine = permissions.ViewServiceLine,
                    ViewUserServices = permissions.ViewUserServices,
                };

            return null;
        }

        #endregion

        #region PersonalPlan Permissions

        /// <summary>
        /// Copies each personal-plan permission property onto a new PersonalPlanPermissionsEntity.
        /// These cover goals, reviews, service agreements, hazard assessments, routines and the
        /// personal plan view. The reverse method below sets exactly the same names, so the two
        /// lists must be kept in step.
        /// </summary>
        public static PersonalPlanPermissionsEntity Map(this PersonalPlanPermissions permissions)
        {
            // The null check guards every member access in the initializer. Without it, the first
            // read of permissions.Id would throw on a null source.
            if (permissions != null)
                return new PersonalPlanPermissionsEntity
                {
                    Id = permissions.Id,
                    AcceptGoals = permissions.AcceptGoals,
                    CompleteAReview = permissions.CompleteAReview,
                    GenerateServiceAgreements = permissions.GenerateServiceAgreements,
                    ProcessSignedServiceAgreements = permissions.ProcessSignedServiceAgreements,
                    PublishGoals = permissions.PublishGoals,
                    PublishServiceAgreements = permissions.PublishServiceAgreements,
                    SignServiceAgreements = permissions.SignServiceAgreements,
                    UpdateAboutMe = permissions.UpdateAboutMe,
                    UpdateActionPlan = permissions.UpdateActionPlan,
                    UpdateClientReviews = permissions.UpdateClientReviews,
                    UpdateHazardAssessment = permissions.UpdateHazardAssessment,
                    UpdateHazardAssessmentTemplates = permissions.UpdateHazardAssessmentTemplates,
                    UpdateMyLife = permissions.UpdateMyLife,
                    UpdateServiceAgreementTemplates = permissions.UpdateServiceAgreementTemplates,
                    ViewAllClientReviews = permissions.ViewAllClientReviews,
                    ViewClientProgress = permissions.ViewClientProgress,
                    ViewClientReviews = permissions.ViewClientReviews,
                    ViewGoals = permissions.ViewGoals,
                    ViewHazardAssessment = permissions.ViewHazardAssessment,
                    ViewHazardAssessmentTemplates = permissions.ViewHazardAssessmentTemplates,
                    ViewMyLife = permissions.ViewMyLife,
                    ViewPersonalPlan = permissions.ViewPersonalPlan,
                    ViewServiceAgreementTemplates = permissions.ViewServiceAgreementTemplates,
                    DeleteRoutines = permissions.DeleteRoutines,
                    UpdateRoutines = permissions.UpdateRoutines,
                    ViewRoutines = permissions.ViewRoutines,
                    ViewServicesAgreements = permissions.ViewServicesAgreements
                };

            // Null source, null result.
            return null;
        }

        /// <summary>
        /// Builds the domain PersonalPlanPermissions from its entity using the same property list.
        /// Any property of the domain type that this initializer does not name keeps whatever
        /// default its declaration gives it.
        /// </summary>
        public static PersonalPlanPermissions Map(this PersonalPlanPermissionsEntity permissions)
        {
            // Null entity, null result.
            if (permissions != null)
                return new PersonalPlanPermissions
                {
                    Id = permissions.Id,
                    AcceptGoals = permissions.AcceptGoals,
                    CompleteAReview = permissions.CompleteAReview,
                    GenerateServiceAgreements = permissions.GenerateServiceAgreements,
                    ProcessSignedServiceAgreements = permissions.ProcessSignedServiceAgreements,
                    PublishGoals = permissions.PublishGoals,
                    PublishServiceAgreements = permissions.PublishServiceAgreements,
                    SignServiceAgreements = permissions.SignServiceAgreements,
                    UpdateAboutMe = permissions.UpdateAboutMe,
                    UpdateActionPlan = permissions.UpdateActionPlan,
                    UpdateClientReviews = permissions.UpdateClientReviews,
                    UpdateHazardAssessment = permissions.UpdateHazardAssessment,
                    UpdateHazardAssessmentTemplates = permissions.UpdateHazardAssessmentTemplates,
                    UpdateMyLife = permissions.UpdateMyLife,
                    UpdateServiceAgreementTemplates = permissions.UpdateServiceAgreementTemplates,
                    ViewAllClientReviews = permissions.ViewAllClientReviews,
                    ViewClientProgress = permissions.ViewClientProgress,
                    ViewClientReviews = permissions.ViewClientReviews,
                    ViewGoals = permissions.ViewGoals,
                    ViewHazardAssessment = permissions.ViewHazardAssessment,
                    ViewHazardAssessmentTemplates = permissions.ViewHazardAssessmentTemplates,
                    ViewMyLife = permissions.ViewMyLife,
                    ViewPersonalPlan = permissions.ViewPersonalPlan,
                    ViewServiceAgreementTemplates = permissions.ViewServiceAgreementTemplates,
                    DeleteRoutines = permissions.DeleteRoutines,
                    UpdateRoutines = permissions.UpdateRoutines,
                    ViewRoutines = permissions.ViewRoutines,
                    ViewServicesAgreements = permissions.ViewServicesAgreements,
                };

            return null;
        }

        #endregion

        #region Documents Permissions

        /// <summary>
        /// Converts DocumentPermissions (domain) to DocumentsPermissionsEntity. It covers the view,
        /// upload, update and delete flags for client, staff, funding, service and policy
        /// documents, plus the general ViewDocuments flag. Every property is a direct same-name
        /// assignment.
        /// </summary>
        public static DocumentsPermissionsEntity Map(this DocumentPermissions permissions)
        {
            // Returns null rather than an entity with all flags at their defaults when there is
            // nothing to map.
            if (permissions != null)
                return new DocumentsPermissionsEntity
                {
                    Id = permissions.Id,
                    DeleteClientUserDocuments = permissions.DeleteClientUserDocuments,
                    DeleteFundingDocuments = permissions.DeleteFundingDocuments,
                    DeletePolicyAndResourceDocuments = permissions.DeletePolicyAndResourceDocuments,
                    DeleteServiceDocuments = permissions.DeleteServiceDocuments,
                    DeleteStaffUserDocuments = permissions.DeleteStaffUserDocuments,
                    UpdateClientUserDocuments = permissions.UpdateClientUserDocuments,
                    UploadFundingDocuments = permissions.UploadFundingDocuments,
                    UploadPolicyAndResourceDocuments = permissions.UploadPolicyAndResourceDocuments,
                    UploadServiceDocuments = permissions.UploadServiceDocuments,
                    UploadStaffUserDocuments = permissions.UploadStaffUserDocuments,
                    ViewClientUserDocuments = permissions.ViewClientUserDocuments,
                    ViewDocuments = permissions.ViewDocuments,
                    ViewFundingDocuments = permissions.ViewFundingDocuments,
                    ViewServiceDocuments = permissions.ViewServiceDocuments,
                    ViewStaffUserDocuments = permissions.ViewStaffUserDocuments,
                };

            // Only a null input gets here.
            return null;
        }

        /// <summary>
        /// Reverse of the document mapping with the identical property list. A round trip
        /// DocumentPermissions to entity and back reproduces every flag named in these
        /// initializers.
        /// </summary>
        public static DocumentPermissions Map(this DocumentsPermissionsEntity permissions)
        {
            // Null entity maps to null.
            if (permissions != null)
                return new DocumentPermissions
                {
                    Id = permissions.Id,
                    DeleteClientUserDocuments = permissions.DeleteClientUserDocuments,
                    DeleteFundingDocuments = permissions.DeleteFundingDocuments,
                    DeletePolicyAndResourceDocuments = permissions.DeletePolicyAndResourceDocuments,
                    DeleteServiceDocuments = permissions.DeleteServiceDocuments,
                    DeleteStaffUserDocuments = permissions.DeleteStaffUserDocuments,
                    UpdateClientUserDocuments = permissions.UpdateClientUserDocuments,
                    UploadFundingDocuments = permissions.UploadFundingDocuments,
                    UploadPolicyAndResourceDocuments = permissions.UploadPolicyAndResourceDocuments,
                    UploadServiceDocuments = permissions.UploadServiceDocuments,
                    UploadStaffUserDocuments = permissions.UploadStaffUserDocuments,
                    ViewClientUserDocuments = permissions.ViewClientUserDocuments,
                    ViewDocuments = permissions.ViewDocuments,
                    ViewFundingDocuments = permissions.ViewFundingDocuments,
                    ViewServiceDocuments = permissions.ViewServiceDocuments,
                    ViewStaffUserDocuments = permissions.ViewStaffUserDocuments,
                };

            return null;
        }

        #endregion

        #region Roster Permissions

        /// <summary>
        /// Converts RosterPermissions to RosterPermissionsEntity. It copies the appointment accept,
        /// update, delete and lock flags, the payroll and report generation flags, and the roster
        /// view flags, each to the same-named property.
        /// </summary>
        public static RosterPermissionsEntity Map(this RosterPermissions permissions)
        {
            // Returns null for a null source; the blank line inside the initializer below has no
            // effect on what is set.
            if (permissions != null)
                return new RosterPermissionsEntity
                {
                    Id = permissions.Id,
                    AcceptAllAppointments = permissions.AcceptAllAppointments,
                    AcceptOtherAppointments = permissions.AcceptOtherAppointments,
                    AcceptOwnAppointments = permissions.AcceptOwnAppointments,
                    DeleteAppointments = permissions.DeleteAppointments,
                    EditLastPayrollPeriod = permissions.EditLastPayrollPeriod,
                    GenerateMasterTimesheetReport = permissions.GenerateMasterTimesheetReport,
                    GenerateTimesheetReport = permissions.GenerateTimesheetReport,
                    UpdateAppointments = permissions.UpdateAppointments,
                    UpdateUnclaimedAppointments = permissions.UpdateUnclaimedAppointments,
                    ViewInternalNotes = permissions.ViewInternalNotes,
                    ViewUnclaimedAppointments = permissions.ViewUnclaimedAppointments,
                    GenerateAllCoordinatorReports = permissions.GenerateAllCoordinatorReports,
                    GenerateCoordinatorReport = permissions.GenerateCoordinatorReport,
                    GenerateMultiRoster = permissions.GenerateMultiRoster,
                    LockAppointments = permissions.LockAppointments,
                    ViewMultiverse = permissions.ViewMultiverse,
                    ViewRoster = permissions.ViewRoster,

                };

            // Reached only when permissions is null.
            return null;
        }

        /// <summary>
        /// Reverse roster mapping with the same properties as the method above, so each flag
        /// survives a round trip in either direction.
        /// </summary>
        public static RosterPermissions Map(this RosterPermissionsEntity permissions)
        {
            // Null entity, null result.
            if (permissions != null)
                return new RosterPermissions()
                {
                    Id = permissions.Id,
                    AcceptAllAppointments = permissions.AcceptAllAppointments,
                    AcceptOtherAppointments = permissions.AcceptOtherAppointments,
                    AcceptOwnAppointments = permissions.AcceptOwnAppointments,
                    DeleteAppointments = permissions.DeleteAppointments,
                    EditLastPayrollPeriod = permissions.EditLastPayrollPeriod,
                    GenerateMasterTimesheetReport = permissions.GenerateMasterTimesheetReport,
                    GenerateTimesheetReport = permissions.GenerateTimesheetReport,
                    UpdateAppointments = permissions.UpdateAppointments,
                    UpdateUnclaimedAppointments = permissions.UpdateUnclaimedAppointments,
                    ViewInternalNotes = permissions.ViewInternalNotes,
                    ViewUnclaimedAppointments = permissions.ViewUnclaimedAppointments,
                    GenerateAllCoordinatorReports = permissions.GenerateAllCoordinatorReports,
                    GenerateCoordinatorReport = permissions.GenerateCoordinatorReport,
                    GenerateMultiRoster = permissions.GenerateMultiRoster,
                    LockAppointments = permissions.LockAppointments,
                    ViewMultiverse = permissions.ViewMultiverse,
                    ViewRoster = permissions.ViewRoster,
                };

            return null;
        }

        #endregion

        #region User Permissions

        /// <summary>
        /// Converts UserPermissions to UserPermissionsEntity. It copies the note, contact detail,
        /// profile, human resources, next of kin, disability, consent and user list flags. Id sits
        /// among the other assignments rather than first; this does not change any value read,
        /// because every right-hand side reads only the source object.
        /// </summary>
        public static UserPermissionsEntity Map(this UserPermissions permissions)
        {
            // Null in, null out, as in the other permission mappers.
            if (permissions != null)
                return new UserPermissionsEntity
                {
                    AddClientNotes = permissions.AddClientNotes,
                    AddStaffNotes = permissions.AddStaffNotes,
                    DeleteNotes = permissions.DeleteNotes,
                    Id = permissions.Id,
                    UpdateAddress = permissions.UpdateAddress,
                    UpdateEmail = permissions.UpdateEmail,
                    UpdateAlertNote = permissions.UpdateAlertNote,
                    UpdateHumanResources = permissions.UpdateHumanResources,
                    UpdateNotes = permissions.UpdateNotes,
                    UpdateLegalName = permissions.UpdateLegalName,
                    UpdateLivingSituation = permissions.UpdateLivingSituation,
                    UpdatePhoneNumbers = permissions.UpdatePhoneNumbers,
                    UpdatePreferredName = permissions.UpdatePreferredName,
                    UpdateProfile = permissions.UpdateProfile,
                    UpdateUserId = permissions.UpdateUserId,
                    ViewStaffAddress = permissions.ViewStaffAddress,
                    ViewClientAddress = permissions.ViewClientAddress,
                    ViewAlertNote = permissions.ViewAlertNote,
                    ViewStaffEmailAddresses = permissions.ViewStaffEmailAddresses,
                    ViewClientEmailAddresses = permissions.ViewClientEmailAddresses,
                    ViewHumanResources = permissions.ViewHumanResources,
                    ViewLivingSituation = permissions.ViewLivingSituation,
                    ViewStaffPhoneNumbers = permissions.ViewStaffPhoneNumbers,
                    ViewClientPhoneNumbers = permissions.ViewClientPhoneNumbers,
                    ViewMakeANote = permissions.ViewMakeANote,
                    ViewNotes = permissions.ViewNotes,
                    ViewOfficeInformation = permissions.ViewOfficeInformation,
                    ViewPersonalInformation = permissions.ViewPersonalInformation,
                    ViewProfile = permissions.ViewProfile,
                    ViewUserList = permissions.ViewUserList,
                    ViewAllClients = permissions.ViewAllClients,
                    ViewAllEmployees = permissions.ViewAllEmployees,
                    DeleteDisability = permissions.DeleteDisability,
                    DeleteNextOfKin = permissions.DeleteNextOfKin,
                    UpdateConsent = permissions.UpdateConsent,
                    UpdateDisability = permissions.UpdateDisability,
                    UpdateNextOfKin = permissions.UpdateNextOfKin,
                    ViewConsent = permissions.ViewConsent,
                    ViewDisabilities = permissions.ViewDisabilities,
                    ViewMyStaff = permissions.ViewMyStaff,
                    ViewNextOfKin = permissions.ViewNextOfKin,
                    ViewStaffReviews = permissions.ViewStaffReviews,
                    ViewTaxiInformation = permissions.ViewTaxiInformation,
                    ViewTraining = permissions.ViewTraining,
                    AddUser = permissions.AddUser,
                };

            // Only for a null input.
            return null;
        }

        /// <summary>
        /// Reverse user-permission mapping with the same property list in the same order. Keeping
        /// both initializers aligned line for line makes a missing property easy to spot by
        /// comparing them.
        /// </summary>
        public static UserPermissions Map(this UserPermissionsEntity permissions)
        {
            // Null entity maps to null.
            if (permissions != null)
                return new UserPermissions
                {
                    AddClientNotes = permissions.AddClientNotes,
                    AddStaffNotes = permissions.AddStaffNotes,
                    DeleteNotes = permissions.DeleteNotes,
                    Id = permissions.Id,
                    UpdateAddress = permissions.UpdateAddress,
                    UpdateEmail = permissions.UpdateEmail,
                    UpdateAlertNote = permissions.UpdateAlertNote,
                    UpdateHumanResources = permissions.UpdateHumanResources,
                    UpdateNotes = permissions.UpdateNotes,
                    UpdateLegalName = permissions.UpdateLegalName,
                    UpdateLivingSituation = permissions.UpdateLivingSituation,
                    UpdatePhoneNumbers = permissions.UpdatePhoneNumbers,
                    UpdatePreferredName = permissions.UpdatePreferredName,
                    UpdateProfile = permissions.UpdateProfile,
                    UpdateUserId = permissions.UpdateUserId,
                    ViewStaffAddress = permissions.ViewStaffAddress,
                    ViewClientAddress = permissions.ViewClientAddress,
                    ViewAlertNote = permissions.ViewAlertNote,
                    ViewStaffEmailAddresses = permissions.ViewStaffEmailAddresses,
                    ViewClientEmailAddresses = permissions.ViewClientEmailAddresses,
                    ViewHumanResources = permissions.ViewHumanResources,
                    ViewLivingSituation = permissions.ViewLivingSituation,
                    ViewStaffPhoneNumbers = permissions.ViewStaffPhoneNumbers,
                    ViewClientPhoneNumbers = permissions.ViewClientPhoneNumbers,
                    ViewMakeANote = permissions.ViewMakeANote,
                    ViewNotes = permissions.ViewNotes,
                    ViewOfficeInformation = permissions.ViewOfficeInformation,
                    ViewPersonalInformation = permissions.ViewPersonalInformation,
                    ViewProfile = permissions.ViewProfile,
                    ViewUserList = permissions.ViewUserList,
                    ViewAllClients = permissions.ViewAllClients,
                    ViewAllEmployees = permissions.ViewAllEmployees,
                    DeleteDisability = permissions.DeleteDisability,
                    DeleteNextOfKin = permissions.DeleteNextOfKin,
                    UpdateConsent = permissions.UpdateConsent,
                    UpdateDisability = permissions.UpdateDisability,
                    UpdateNextOfKin = permissions.UpdateNextOfKin,
                    ViewConsent = permissions.ViewConsent,
                    ViewDisabilities = permissions.ViewDisabilities,
                    ViewMyStaff = permissions.ViewMyStaff,
                    ViewNextOfKin = permissions.ViewNextOfKin,
                    ViewStaffReviews = permissions.ViewStaffReviews,
                    ViewTaxiInformation = permissions.ViewTaxiInformation,
                    ViewTraining = permissions.ViewTraining,
                    AddUser = permissions.AddUser,
                };

            return null;
        }

        #endregion

        #region ServiceLine

        /// <summary>
        /// Maps a domain ServiceLine to a ServiceLineEntity carrying its scalar values and the ids
        /// NASCId, ServiceTypeId and UserId. None of the NASC, ServiceType, Documents, User or
        /// Funding objects are set on the entity. Example for ServiceTypeId: with ServiceTypeId 3
        /// and an attached ServiceType whose Id is 7, the entity gets 7; with ServiceType null it
        /// gets 3.
        /// </summary>
        public static ServiceLineEntity MapServiceLine(this ServiceLine serviceLine)
        {
            // ServiceTypeId is taken from ServiceType.Id when a ServiceType object is attached,
            // and otherwise from ServiceTypeId.
            if (serviceLine != null)
                return new ServiceLineEntity
                {
                    CurrentCoordinationHours = serviceLine.CurrentCoordinationHours,
                    CurrentHours = serviceLine.CurrentHours,
                    End = serviceLine.End,
                    Id = serviceLine.Id,
                    ServiceTypeId = serviceLine.ServiceType != null ? serviceLine.ServiceType.Id : serviceLine.ServiceTypeId,
                    Start = serviceLine.Start,
                    Status = serviceLine.Status,
                    UserId = serviceLine.UserId,
                    LastPlanSubmitted = serviceLine.LastPlanSubmitted,
                    NASCId = serviceLine.NASCId,
                    NascCoordinator = serviceLine.NascCoordinator,
                    ReferralDate = serviceLine.ReferralDate,
                    NascEmail = serviceLine.NascEmail,
                    ExitProcessedDate = serviceLine.ExitProcessedDate,
                };

            // A null domain service line maps to null.
            return null;
        }


        /// <summary>
        /// Maps a ServiceLineEntity back to a domain ServiceLine, together with its NASC, service
        /// type, documents, user and funding. hashSet records objects already visited in the
        /// current mapping pass and is handed on to the document and user mappers. If the graph
        /// leads back to this same service line, the nested call therefore returns null instead of
        /// recursing without end. Passing mapUser false leaves User null.
        /// </summary>
        public static ServiceLine MapServiceLine(this ServiceLineEntity serviceLine, HashSet<Object> hashSet = null, bool mapUser = true)
        {
            // A top-level call passes no set, so a fresh one is made here. A nested caller must
            // pass its own set along; otherwise this call starts from an empty set and cannot see
            // what the outer pass has already visited.
            if (hashSet == null)
                hashSet = new HashSet<Object>();
            // The service line is added to the set before any child is mapped, which is what lets
            // a nested call on the same object take the else branch. Null is recorded too, because
            // HashSet<Object> accepts a null element. A first null input is added and returns null
            // at the bottom, while a second null in the same pass returns null here; either way
            // the result is null.
            if (!hashSet.Contains(serviceLine))
                hashSet.Add(serviceLine);
            else
                return null;

            // Reached for a line not yet in the set. ServiceType is mapped without passing the
            // set, so its limits are mapped against a null set rather than this pass's set.
            // Documents stays null when ServiceDocuments is null instead of becoming an empty
            // list. Each document is mapped with the shared set, ignore true and mapClaims true.
            if (serviceLine != null)
                return new ServiceLine
                {
                    CurrentCoordinationHours = serviceLine.CurrentCoordinationHours,
                    CurrentHours = serviceLine.CurrentHours,
                    End = serviceLine.End,
                    Id = serviceLine.Id,
                    ServiceTypeId = serviceLine.ServiceTypeId,
                    Start = serviceLine.Start,
                    Status = serviceLine.Status,
                    UserId = serviceLine.UserId,
                    LastPlanSubmitted = serviceLine.LastPlanSubmitted,
                    NASCId = serviceLine.NASCId,
                    NASC = serviceLine.NASC.MapNASC(),
                    NascCoordinator = serviceLine.NascCoordinator,
                    ReferralDate = serviceLine.ReferralDate,
                    ServiceType = serviceLine.ServiceType.MapServiceType(),
                    NascEmail = serviceLine.NascEmail,
                    Documents = serviceLine.ServiceDocuments?.Select(p => p.MapServiceDocument(ignore: true, hashSet: hashSet, mapClaims: true)).ToList(),

                    // When we map a service line, we need to map the user...
                    // But when we map a user (which we do in a bunch of places)
                    // we call MapServiceLine on each service line and that calls
                    // MapUser etc... so we need to break this loop.
                    User = mapUser ? serviceLine.User.MapUser(hashSet, true, false, false, false, false, false, false) : null,
                    Funding = MapServiceLineFunding(serviceLine.Funding),
                    ExitProcessedDate = serviceLine.ExitProcessedDate,

                };

            // Null input; the set now contains null, so later null lines in the same pass stop at
            // the earlier check.
            return null;
        }

        /// <summary>
        /// Entity-to-domain funding conversion, called by MapServiceLine to fill Funding. It is a
        /// plain static method, not an extension, so it is called as MapServiceLineFunding(x), and
        /// the overload is chosen from the argument's type. Besides the rates, bank details and
        /// allocation types, it maps each AdminPercentages item through MapAdminPercentage.
        /// </summary>
        public static ServiceLineFunding MapServiceLineFunding(ServiceLineFundingEntity funding)
        {
            // AdminPercentages is read without a null-conditional, unlike Documents and Limits
            // elsewhere in this file. Enumerable.Select throws ArgumentNullException on a null
            // source, so any non-null funding entity reaching here needs a non-null
            // AdminPercentages collection.
            if (funding != null)
                return new ServiceLineFunding
                {
                    Accrual = funding.Accrual,
                    BankAccount = funding.BankAccount,
                    BankAccountName = funding.BankAccountName,
                    BulkFundingType = funding.BulkFundingType,
                    Code = funding.Code,
                    ConsumablesRate = funding.ConsumablesRate,
                    CoordinationIncluded = funding.CoordinationIncluded,
                    CoordinationRate = funding.CoordinationRate,
                    DirectSupportRate = funding.DirectSupportRate,
                    MaxMileageRate = funding.MaxMileageRate,
                    MileageRate = funding.MileageRate,
                    Notes = funding.Notes,
                    Particulars = funding.Particulars,
                    PublicHolidayRate = funding.PublicHolidayRate,
                    Reference = funding.Reference,
                    ServiceLineId = funding.ServiceLineId,
                    SetupFee = funding.SetupFee,
                    SleepoverRate = funding.SleepoverRate,
                    AdminAllocationType = funding.AdminAllocationType,
                    SupportAllocationType = funding.SupportAllocationType,
                    PHSleepoverRate = funding.PHSleepoverRate,
                    ServicesPurchased = funding.ServicesPurchased,
                    AdminPercentages = funding.AdminPercentages.Select(p => p.MapAdminPercentage()).ToList(),
                };
            // Null funding gives null, so a service line entity with no funding produces a
            // ServiceLine whose Funding is null.
            return null;
        }

        /// <summary>
        /// Domain-to-entity funding conversion with the same scalar fields as the reverse.
        /// AdminPercentages is not assigned, so the entity's collection is whatever the entity type
        /// initializes it to.
        /// </summary>
        public static ServiceLineFundingEntity MapServiceLineFunding(ServiceLineFunding funding)
        {
            // Null domain funding maps to a null entity.
            if (funding != null)
                return new ServiceLineFundingEntity
                {
                    Accrual = funding.Accrual,
                    BankAccount = funding.BankAccount,
                    BankAccountName = funding.BankAccountName,
                    BulkFundingType = funding.BulkFundingType,
                    Code = funding.Code,
                    ConsumablesRate = funding.ConsumablesRate,
                    CoordinationIncluded = funding.CoordinationIncluded,
                    CoordinationRate = funding.CoordinationRate,
                    DirectSupportRate = funding.DirectSupportRate,
                    MaxMileageRate = funding.MaxMileageRate,
                    MileageRate = funding.MileageRate,
                    Notes = funding.Notes,
                    Particulars = funding.Particulars,
                    PublicHolidayRate = funding.PublicHolidayRate,
                    Reference = funding.Reference,
                    ServiceLineId = funding.ServiceLineId,
                    SetupFee = funding.SetupFee,
                    SleepoverRate = funding.SleepoverRate,
                    AdminAllocationType = funding.AdminAllocationType,
                    SupportAllocationType = funding.SupportAllocationType,
                    PHSleepoverRate = funding.PHSleepoverRate,
                    ServicesPurchased = funding.ServicesPurchased,
                };
            // Only a null input gets here.
            return null;
        }

        #endregion

        /// <summary>
        /// Maps a domain PrimaryDisability to its entity by copying the two ids,
        /// PrimaryDisabilityId and UserId. It is a plain static method, called with the object as
        /// an argument.
        /// </summary>
        public static PrimaryDisabilityEntity MapPrimaryDisability(PrimaryDisability primaryDisability)
        {
            // Null in, null out.
            if (primaryDisability != null)
                return new PrimaryDisabilityEntity
                {
                    PrimaryDisabilityId = primaryDisability.PrimaryDisabilityId,
                    UserId = primaryDisability.UserId,
                };
            // Reached only when primaryDisability is null.
            return null;
        }

        /// <summary>
        /// Reverse of the method above, copying the same two ids, so a round trip keeps both.
        /// </summary>
        public static PrimaryDisability MapPrimaryDisability(PrimaryDisabilityEntity primaryDisability)
        {
            // Null entity maps to null.
            if (primaryDisability != null)
                return new PrimaryDisability
                {
                    PrimaryDisabilityId = primaryDisability.PrimaryDisabilityId,
                    UserId = primaryDisability.UserId,
                };
            // Only for a null input.
            return null;
        }

        /// <summary>
        /// Extension-method form of domain-to-entity funding, called as funding.MapFunding(). It
        /// assigns the same properties as MapServiceLineFunding(ServiceLineFunding), listed with
        /// ServiceLineId first, and likewise leaves AdminPercentages unassigned.
        /// </summary>
        public static ServiceLineFundingEntity MapFunding(this ServiceLineFunding funding)
        {
            // Null domain funding gives a null entity.
            if (funding != null)
                return new ServiceLineFundingEntity
                {
                    ServiceLineId = funding.ServiceLineId,
                    Accrual = funding.Accrual,
                    BankAccount = funding.BankAccount,
                    BankAccountName = funding.BankAccountName,
                    BulkFundingType = funding.BulkFundingType,
                    Code = funding.Code,
                    ConsumablesRate = funding.ConsumablesRate,
                    CoordinationIncluded = funding.CoordinationIncluded,
                    CoordinationRate = funding.CoordinationRate,
                    DirectSupportRate = funding.DirectSupportRate,
                    MaxMileageRate = funding.MaxMileageRate,
                    MileageRate = funding.MileageRate,
                    Notes = funding.Notes,
                    Particulars = funding.Particulars,
                    PublicHolidayRate = funding.PublicHolidayRate,
                    Reference = funding.Reference,
                    SetupFee = funding.SetupFee,
                    SleepoverRate = funding.SleepoverRate,
                    PHSleepoverRate = funding.PHSleepoverRate,
                    AdminAllocationType = funding.AdminAllocationType,
                    SupportAllocationType = funding.SupportAllocationType,
                    ServicesPurchased = funding.ServicesPurchased,
                };
            // Only a null input gets here.
            return null;
        }

        /// <summary>
        /// Extension form of entity-to-domain funding. Unlike
        /// MapServiceLineFunding(ServiceLineFundingEntity), it does not map AdminPercentages. The
        /// result's AdminPercentages is therefore left to the domain type's default, and a null
        /// collection on the entity does not affect this method.
        /// </summary>
        public static ServiceLineFunding MapFunding(this ServiceLineFundingEntity funding)
        {
            // Null entity maps to null.
            if (funding != null)
                return new ServiceLineFunding
                {
                    ServiceLineId = funding.ServiceLineId,
                    Accrual = funding.Accrual,
                    BankAccount = funding.BankAccount,
                    BankAccountName = funding.BankAccountName,
                    BulkFundingType = funding.BulkFundingType,
                    Code = funding.Code,
                    ConsumablesRate = funding.ConsumablesRate,
                    CoordinationIncluded = funding.CoordinationIncluded,
                    CoordinationRate = funding.CoordinationRate,
                    DirectSupportRate = funding.DirectSupportRate,
                    MaxMileageRate = funding.MaxMileageRate,
                    MileageRate = funding.MileageRate,
                    Notes = funding.Notes,
                    Particulars = funding.Particulars,
                    PublicHolidayRate = funding.PublicHolidayRate,
                    Reference = funding.Reference,
                    SetupFee = funding.SetupFee,
                    SleepoverRate = funding.SleepoverRate,
                    PHSleepoverRate = funding.PHSleepoverRate,
                    AdminAllocationType = funding.AdminAllocationType,
                    SupportAllocationType = funding.SupportAllocationType,
                    ServicesPurchased = funding.ServicesPurchased,
                };
            // Reached only when funding is null.
            return null;
        }

        /// <summary>
        /// Converts a domain ServiceType to ServiceTypeEntity. PayrollCode is mapped through
        /// MapPayrollCode alongside the separate PayrollCodeId, so both the id and the converted
        /// object are set. Limits is not mapped in this direction.
        /// </summary>
        public static ServiceTypeEntity MapServiceType(this ServiceType serviceType)
        {
            // Null in, null out; the PayrollCode call below is only reached for a non-null service
            // type.
            if (serviceType != null)
                return new ServiceTypeEntity
                {
                    BulkFunding = serviceType.BulkFunding,
                    CanRecurAppointments = serviceType.CanRecurAppointments,
                    Code = serviceType.Code,
                    Id = serviceType.Id,
                    Name = serviceType.Name,
                    PayrollCodeId = serviceType.PayrollCodeId,
                    PayrollCode = serviceType.PayrollCode.MapPayrollCode(),
                    UseFunding = serviceType.UseFunding,
                    AccountingId = serviceType.AccountingId,
                    COANumber = serviceType.COANumber,
                    Rate = serviceType.Rate,
                    InvoicingType = serviceType.InvoicingType,
                    AdminFrequency = serviceType.AdminFrequency,
                    DocumentName = serviceType.DocumentName,
                    SundayizeEndDate = serviceType.SundayizeEndDate,
                    MondayizeStartDate = serviceType.MondayizeStartDate,
                    CanAddClaims = serviceType.CanAddClaims,
                    ProgramCode = serviceType.ProgramCode,
                };

            // Only for a null input.
            return null;
        }

        /// <summary>
        /// Converts a ServiceTypeEntity to the domain ServiceType, mapping each limit through
        /// MapLimit with the received set and false. The service type itself is never added to
        /// hashSet, so this method has no cycle check of its own. When MapServiceLine calls it,
        /// hashSet is null and is passed to MapLimit as null.
        /// </summary>
        public static ServiceType MapServiceType(this ServiceTypeEntity serviceType, HashSet<Object> hashSet = null, bool ignore = false)
        {
            // Limits uses a null-conditional, so a null Limits collection on the entity gives a
            // null Limits list rather than an exception.
            if (serviceType != null)
                return new ServiceType
                {
                    BulkFunding = serviceType.BulkFunding,
                    CanRecurAppointments = serviceType.CanRecurAppointments,
                    Code = serviceType.Code,
                    Id = serviceType.Id,
                    Name = serviceType.Name,
                    PayrollCodeId = serviceType.PayrollCodeId,
                    PayrollCode = serviceType.PayrollCode.MapPayrollCode(),
                    Limits = serviceType.Limits?.Select(p => p.MapLimit(hashSet, false)).ToList(),
                    UseFunding = serviceType.UseFunding,
                    AccountingId = serviceType.AccountingId,
                    COANumber = serviceType.COANumber,
                    Rate = serviceType.Rate,
                    InvoicingType = serviceType.InvoicingType,
                    AdminFrequency = serviceType.AdminFrequency,
                    DocumentName = serviceType.DocumentName,
                    SundayizeEndDate = serviceType.SundayizeEndDate,
                    MondayizeStartDate = serviceType.MondayizeStartDate,
                    CanAddClaims = serviceType.CanAddClaims,
                    ProgramCode = serviceType.ProgramCode,
                };

            // Reached only when serviceType is null, which also covers a service line entity whose
            // ServiceType is null.
            return null;
        }
    }
}

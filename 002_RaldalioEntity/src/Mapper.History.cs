/*
 * Converts data objects between two matching families of types: the form, history, property and
 * payment types, and the Entity-suffixed types of the same names. Each conversion is a pair of
 * overloads, one for each direction. Each overload returns null when given null, and otherwise
 * builds a new object by copying members one at a time. In the direction that produces the
 * non-Entity type, some overloads also read loaded navigation members (User, Parent, Client,
 * Owner) to fill in display names or nested users. In the other direction only the plain id
 * members are carried, so related objects are linked by id alone. Nested lists are converted
 * element by element with MapDocument, MapHistoryProperty and MapUser, which belong to the same
 * static partial class, and no state is kept between calls.
 */
namespace Raldalio.Entity {
    using System.Linq;
    using Raldalio.Entity.Entity;
    using Raldalio.Entity.Items;

    public static partial class Mapper {
        #region Property

        #region Employee Accident Report Form

        /// <summary>
        /// Builds the Entity form from the editing form. Only plain values and the UserId and
        /// ClientId keys are copied, so no User or Client object is attached here. The values that
        /// the reverse overload derives from User (Creator, FullName, Supervisor) are not read in
        /// this direction. DateCreated, DateClosed and FormState are taken from the input as given,
        /// not set by the mapper. The Entity members descriptionOfInjury and EmployeeValitdion are
        /// filled under those exact names.
        /// </summary>
        public static EmployeeAccidentFormEntity MapEmployeeAccidentForm(EmployeeAccidentForm Form) {
            if (Form != null) {
                return new EmployeeAccidentFormEntity {
                    Id = Form.Id,
                    UserId = Form.UserId,
                    ClientId = Form.ClientId,
                    FormType = Form.FormType,
                    SupervisorsEmail = Form.SupervisorsEmail,
                    EmployeesEmail = Form.EmployeesEmail,
                    AddressOfAccident = Form.AddressOfAccident,
                    LocationOfAccident = Form.LocationOfAccident,
                    DateOfAccident = Form.DateOfAccident,
                    DateCreated = Form.DateCreated,
                    DateClosed = Form.DateClosed,
                    DateReported = Form.DateReported,
                    TimeOfAccident = Form.TimeOfAccident,
                    TimeReported = Form.TimeReported,
                    DateCeasedWork = Form.DateCeasedWork,
                    TimeLostToDate = Form.TimeLostToDate,
                    TimeLostAnticipatedOverall = Form.TimeLostAnticipatedOverall,
                    DescriptionOfAccident = Form.DescriptionOfAccident,
                    WasMedicalTreatmentRequired = Form.WasMedicalTreatmentRequired,
                    LocationOfInjury = Form.LocationOfInjury,
                    NatureOfInjury = Form.NatureOfInjury,
                    NatureOfInjuryComments = Form.NatureOfInjuryComments,
                    descriptionOfInjury = Form.DescriptionOfInjury,
                    EmployeeValitdion = Form.EmployeeValidation,
                    WhoSawTheAccidentHappen = Form.WhoSawTheAccidentHappen,
                    HowDidTheAccidentHappen = Form.HowDidTheAccidentHappen,
                    WhatCausedTheAccident = Form.WhatCausedTheAccident,
                    HowToPreventRecurrence = Form.HowToPreventRecurrence,
                    ActionTaken = Form.ActionTaken,
                    WasACCWorkRelatedInjury = Form.WasACCWorkRelatedInjury,
                    FormState = Form.FormState
                };
            }

            // A null form maps to null rather than to an empty entity, so callers must check the
            // result before using it.
            return null;
        }

        /// <summary>
        /// Builds the display form from a stored form. Form.User is dereferenced directly for
        /// Creator and FullName, so the User navigation must be loaded or this throws
        /// NullReferenceException. Both members receive the same user name. Only the supervisor
        /// lookup uses null-conditional access: if the user has no Parent, Supervisor is simply
        /// null. descriptionOfInjury and EmployeeValitdion are read back into the correctly spelled
        /// item members, so a round trip through both overloads keeps those values.
        /// </summary>
        public static EmployeeAccidentForm MapEmployeeAccidentForm(EmployeeAccidentFormEntity Form) {
            if (Form != null) {
                return new EmployeeAccidentForm {
                    Id = Form.Id,
                    UserId = Form.UserId,
                    ClientId = Form.ClientId,
                    FormType = Form.FormType,
                    SupervisorsEmail = Form.SupervisorsEmail,
                    EmployeesEmail = Form.EmployeesEmail,
                    AddressOfAccident = Form.AddressOfAccident,
                    LocationOfAccident = Form.LocationOfAccident,
                    Creator = Form.User.FullName,
                    FullName = Form.User.FullName,
                    DateOfAccident = Form.DateOfAccident,
                    DateCreated = Form.DateCreated,
                    DateClosed = Form.DateClosed,
                    DateReported = Form.DateReported,
                    TimeOfAccident = Form.TimeOfAccident,
                    TimeReported = Form.TimeReported,
                    DateCeasedWork = Form.DateCeasedWork,
                    TimeLostToDate = Form.TimeLostToDate,
                    TimeLostAnticipatedOverall = Form.TimeLostAnticipatedOverall,
                    DescriptionOfAccident = Form.DescriptionOfAccident,
                    WasMedicalTreatmentRequired = Form.WasMedicalTreatmentRequired,
                    LocationOfInjury = Form.LocationOfInjury,
                    NatureOfInjury = Form.NatureOfInjury,
                    NatureOfInjuryComments = Form.NatureOfInjuryComments,
                    DescriptionOfInjury = Form.descriptionOfInjury,
                    EmployeeValidation = Form.EmployeeValitdion,
                    WhoSawTheAccidentHappen = Form.WhoSawTheAccidentHappen,
                    HowDidTheAccidentHappen = Form.HowDidTheAccidentHappen,
                    WhatCausedTheAccident = Form.WhatCausedTheAccident,
                    HowToPreventRecurrence = Form.HowToPreventRecurrence,
                    ActionTaken = Form.ActionTaken,
                    WasACCWorkRelatedInjury = Form.WasACCWorkRelatedInjury,
                    FormState = Form.FormState,
                    Supervisor = Form.User?.Parent?.FullName
                };
            }
            // Null in, null out, matching the other direction of this pair.
            return null;
        }
        #endregion
        #region Safey Hazard Report Form
        /// <summary>
        /// Builds the Entity hazard report from the editing form, carrying UserId and ClientId as
        /// keys only. Documents is converted element by element through the MapDocument overload
        /// that matches the element type. A null list stays null, and an empty list gives a new
        /// empty list. ToList makes a separate list, so the entity and the source never share one
        /// list instance.
        /// </summary>
        public static HazardReportFormEntity MapHazardReportForm(HazardReportForm Hazard) {
            if (Hazard != null) {
                var result = new HazardReportFormEntity {
                    Id = Hazard.Id,
                    UserId = Hazard.UserId,
                    ClientId = Hazard.ClientId,
                    FormType = Hazard.FormType,
                    DateCreated = Hazard.DateCreated,
                    DateClosed = Hazard.DateClosed,
                    DateIdentified = Hazard.DateIdentified,
                    ClientServiceCoordinatorsEmail = Hazard.ClientServiceCoordinatorsEmail,
                    EmployeesEmail = Hazard.EmployeesEmail,
                    HazardinClientsHome = Hazard.HazardinClientsHome,
                    TypeOfHazard = Hazard.TypeOfHazard,
                    HazardNotes = Hazard.HazardNotes,
                    SubmittedElectronically = Hazard.SubmittedElectronically,
                    DateActioned = Hazard.DateActioned,
                    ServiceManagerComments = Hazard.ServiceManagerComments,
                    ServiceManagerName = Hazard.ServiceManagerName,
                    FormState = Hazard.FormState,
                    Documents = Hazard.Documents?.Select(p => MapDocument(p)).ToList(),
                };
                // result is returned as built. No further members are set after the initializer.
                return result;
            }
            // Null input gives null, so a missing report never turns into an empty row.
            return null;
        }

        /// <summary>
        /// Builds the display hazard report from a stored one. UserId comes from Hazard.User.Id
        /// rather than a UserId member, and FullName and Creator read Hazard.User.FullName
        /// directly, so User must be loaded or this throws. Client and the user's Parent are read
        /// with ?., so they may be absent. For example, with Client not loaded and a user who has
        /// no Parent, the result has ClientName and Supervisor both null and every other member
        /// filled.
        /// </summary>
        public static HazardReportForm MapHazardReportForm(HazardReportFormEntity Hazard) {
            if (Hazard != null) {
                var result = new HazardReportForm {
                    Id = Hazard.Id,
                    ClientId = Hazard.ClientId,
                    UserId = Hazard.User.Id,
                    FullName = Hazard.User.FullName,
                    ClientName = Hazard.Client?.FullName,
                    Creator = Hazard.User.FullName,
                    DateCreated = Hazard.DateCreated,
                    DateClosed = Hazard.DateClosed,
                    FormType = Hazard.FormType,
                    DateIdentified = Hazard.DateIdentified,
                    ClientServiceCoordinatorsEmail = Hazard.ClientServiceCoordinatorsEmail,
                    EmployeesEmail = Hazard.EmployeesEmail,
                    HazardinClientsHome = Hazard.HazardinClientsHome,
                    TypeOfHazard = Hazard.TypeOfHazard,
                    HazardNotes = Hazard.HazardNotes,
                    SubmittedElectronically = Hazard.SubmittedElectronically,
                    DateActioned = Hazard.DateActioned,
                    ServiceManagerComments = Hazard.ServiceManagerComments,
                    Supervisor = Hazard.User?.Parent?.FullName,
                    ServiceManagerName = Hazard.ServiceManagerName,
                    FormState = Hazard.FormState,
                    Documents = Hazard.Documents?.Select(p => MapDocument(p)).ToList(),
                };
                // Documents has already been converted in the initializer, so the list on the
                // result is separate from the one on the entity.
                return result;
            }
            // Null input gives null, as in the other direction.
            return null;
        }
        #endregion
        #endregion
        #region Histories

        #region DirectCredit
        /// <summary>
        /// All MapHistory overloads share one name, and the compiler picks one by the static type
        /// of the argument. Calling MapHistory(null) with an untyped null is therefore ambiguous
        /// and does not compile; cast the null to the intended type. This overload copies the 16
        /// direct-credit members to the Entity type without change, including Id and HistoryId, so
        /// the result keeps whatever key the source had.
        /// </summary>
        public static DirectCreditHistoryEntity MapHistory(DirectCreditHistory history) {
            if (history != null) {
                return new DirectCreditHistoryEntity() {
                    Amount = history.Amount,
                    BankAccountName = history.BankAccountName,
                    BlankColumn = history.BlankColumn,
                    BlankColumn2 = history.BlankColumn2,
                    CICLCR = history.CICLCR,
                    ClientName = history.ClientName,
                    Code = history.Code,
                    ContractorBankAccountNumber = history.ContractorBankAccountNumber,
                    ContractorName = history.ContractorName,
                    DirectCredit = history.DirectCredit,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Particular = history.Particular,
                    ProcessingDate = history.ProcessingDate,
                    Reference = history.Reference,
                    RenaissanceBankAccountNumber = history.RenaissanceBankAccountNumber
                };
            }
            // A null history line maps to null.
            return null;
        }

        /// <summary>
        /// The reverse of the direct-credit copy, using the same 16 members. A round trip returns
        /// an object with every one of them equal to the original.
        /// </summary>
        public static DirectCreditHistory MapHistory(DirectCreditHistoryEntity history) {
            if (history != null) {
                return new DirectCreditHistory() {
                    Amount = history.Amount,
                    BankAccountName = history.BankAccountName,
                    BlankColumn = history.BlankColumn,
                    BlankColumn2 = history.BlankColumn2,
                    CICLCR = history.CICLCR,
                    ClientName = history.ClientName,
                    Code = history.Code,
                    ContractorBankAccountNumber = history.ContractorBankAccountNumber,
                    ContractorName = history.ContractorName,
                    DirectCredit = history.DirectCredit,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Particular = history.Particular,
                    ProcessingDate = history.ProcessingDate,
                    Reference = history.Reference,
                    RenaissanceBankAccountNumber = history.RenaissanceBankAccountNumber
                };
            }
            // Null in, null out.
            return null;
        }
        #endregion
        #region Invoice
        #region DirectSupport
        /// <summary>
        /// Copies a stored direct-support claim line into the display type, 19 members in all.
        /// Amount is copied as stored and is not recalculated from the cost members. If Amount and
        /// the sum of the costs disagree in storage, they disagree in the result too.
        /// </summary>
        public static DirectSupportClaimHistory MapHistory(DirectSupportClaimHistoryEntity history) {
            if (history != null) {
                return new DirectSupportClaimHistory() {
                    Amount = history.Amount,
                    ConsumablesCost = history.ConsumablesCost,
                    CoordinationCost = history.CoordinationCost,
                    CoordinationHours = history.CoordinationHours,
                    DirectSupportCost = history.DirectSupportCost,
                    DirectSupportHours = history.DirectSupportHours,
                    End = history.End,
                    FullName = history.FullName,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Mileage = history.Mileage,
                    MileageCost = history.MileageCost,
                    PublicHolidayCost = history.PublicHolidayCost,
                    PublicHolidayHours = history.PublicHolidayHours,
                    SleepoverCost = history.SleepoverCost,
                    SleepoverHours = history.SleepoverHours,
                    Start = history.Start,
                    Weeks = history.Weeks,
                    FundingPurpose = history.FundingPurpose
                };
            }
            // A null claim line maps to null.
            return null;
        }

        /// <summary>
        /// The reverse of the direct-support copy, with the same 19 members. Any totals the caller
        /// changed are stored exactly as given, because nothing here recomputes them.
        /// </summary>
        public static DirectSupportClaimHistoryEntity MapHistory(DirectSupportClaimHistory history) {
            if (history != null) {
                return new DirectSupportClaimHistoryEntity() {
                    Amount = history.Amount,
                    ConsumablesCost = history.ConsumablesCost,
                    CoordinationCost = history.CoordinationCost,
                    CoordinationHours = history.CoordinationHours,
                    DirectSupportCost = history.DirectSupportCost,
                    DirectSupportHours = history.DirectSupportHours,
                    End = history.End,
                    FullName = history.FullName,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Mileage = history.Mileage,
                    MileageCost = history.MileageCost,
                    PublicHolidayCost = history.PublicHolidayCost,
                    PublicHolidayHours = history.PublicHolidayHours,
                    SleepoverCost = history.SleepoverCost,
                    SleepoverHours = history.SleepoverHours,
                    Start = history.Start,
                    Weeks = history.Weeks,
                    FundingPurpose = history.FundingPurpose
                };
            }
            // Null in, null out.
            return null;
        }
        #endregion
        #region AdminClaim
        /// <summary>
        /// Copies an admin-claim history line to the display type. AdminPercentage, WeeklyAmount,
        /// Weeks and Amount are each copied as stored, and none is derived from the others here.
        /// For example, a stored WeeklyAmount of 50 and Weeks of 4 with Amount 180 comes out as
        /// 180, not 200.
        /// </summary>
        public static AdminClaimHistory MapHistory(AdminClaimHistoryEntity history) {
            if (history != null) {
                return new AdminClaimHistory() {
                    AdminPercentage = history.AdminPercentage,
                    Amount = history.Amount,
                    End = history.End,
                    FullName = history.FullName,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Start = history.Start,
                    WeeklyAmount = history.WeeklyAmount,
                    Weeks = history.Weeks
                };
            }
            // A null admin-claim line maps to null.
            return null;
        }

        /// <summary>
        /// The reverse of the admin-claim copy, with the same nine members and the same rule of no
        /// recalculation.
        /// </summary>
        public static AdminClaimHistoryEntity MapHistory(AdminClaimHistory history) {
            if (history != null) {
                return new AdminClaimHistoryEntity() {
                    AdminPercentage = history.AdminPercentage,
                    Amount = history.Amount,
                    End = history.End,
                    FullName = history.FullName,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    Start = history.Start,
                    WeeklyAmount = history.WeeklyAmount,
                    Weeks = history.Weeks
                };
            }
            // Null in, null out.
            return null;
        }
        #endregion
        #region CICall 
        /// <summary>
        /// Copies a stored QUAVAVAN invoice line. HistoryId groups the line under its history, while
        /// InvId and LineId identify the invoice line. The member name ServiceID is used exactly as
        /// written on both types.
        /// </summary>
        public static QUAVAVANInvoiceHistory MapHistory(QUAVAVANInvoiceHistoryEntity history) {
            // Null input returns null, which the summary above does not state.
            if (history != null) {
                return new QUAVAVANInvoiceHistory() {
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    InvId = history.InvId,
                    LineId = history.LineId,
                    LineTotal = history.LineTotal,
                    Name = history.Name,
                    NHI = history.NHI,
                    ServiceEnd = history.ServiceEnd,
                    ServiceStart = history.ServiceStart,
                    ServiceID = history.ServiceID,
                    Volume = history.Volume,
                };
            }
            // Reached only when history is null.
            return null;
        }

        /// <summary>
        /// This is the reverse of the QUAVAVAN line mapping and uses the same fields.
        /// </summary>
        public static QUAVAVANInvoiceHistoryEntity MapHistory(QUAVAVANInvoiceHistory history) {
            // Null input returns null here as well.
            if (history != null) {
                return new QUAVAVANInvoiceHistoryEntity() {
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    InvId = history.InvId,
                    LineId = history.LineId,
                    LineTotal = history.LineTotal,
                    Name = history.Name,
                    NHI = history.NHI,
                    ServiceEnd = history.ServiceEnd,
                    ServiceStart = history.ServiceStart,
                    ServiceID = history.ServiceID,
                    Volume = history.Volume,
                };
            }
            // Reached only when history is null.
            return null;
        }
        #endregion
        #region FFSE Invoice
        /// <summary>
        /// Copies a stored FFS invoice line, including RequiresCheck, TimesheetHours and
        /// WeeklyPlanned, which the QUAVAVAN line does not have. The member here is ServiceId, written
        /// differently from the QUAVAVAN line's ServiceID.
        /// </summary>
        public static FFSInvoiceHistory MapHistory(FFSInvoiceHistoryEntity history) {
            // Null input returns null. Otherwise all 14 members are copied, so the FFS fields
            // survive a round trip with the reverse overload below.
            if (history != null) {
                return new FFSInvoiceHistory() {
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    InvId = history.InvId,
                    LineId = history.LineId,
                    LineTotal = history.LineTotal,
                    Name = history.Name,
                    NHI = history.NHI,
                    ServiceEnd = history.ServiceEnd,
                    ServiceStart = history.ServiceStart,
                    Volume = history.Volume,
                    RequiresCheck = history.RequiresCheck,
                    ServiceId = history.ServiceId,
                    TimesheetHours = history.TimesheetHours,
                    WeeklyPlanned = history.WeeklyPlanned,
                };
            }
            // Null in, null out.
            return null;
        }

        /// <summary>
        /// The reverse of the FFS copy, with the same 14 members. The spelling ServiceId is used on
        /// both sides here.
        /// </summary>
        public static FFSInvoiceHistoryEntity MapHistory(FFSInvoiceHistory history) {
            if (history != null) {
                return new FFSInvoiceHistoryEntity() {
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                    InvId = history.InvId,
                    LineId = history.LineId,
                    LineTotal = history.LineTotal,
                    Name = history.Name,
                    NHI = history.NHI,
                    ServiceEnd = history.ServiceEnd,
                    ServiceStart = history.ServiceStart,
                    Volume = history.Volume,
                    RequiresCheck = history.RequiresCheck,
                    ServiceId = history.ServiceId,
                    TimesheetHours = history.TimesheetHours,
                    WeeklyPlanned = history.WeeklyPlanned,
                };
            }
            // Reached only when history is null.
            return null;
        }
        #region EGL Invoice
        /// <summary>
        /// Builds the Entity EGL invoice line. It carries only the client name, the Start and End
        /// period, Amount and the two keys, with no InvId, LineId or service fields. Unlike the
        /// pairs above, the overload that produces the Entity type comes first in this pair.
        /// </summary>
        public static EGLInvoiceHistoryEntity MapHistory(EGLInvoiceHistory history) {
            if (history != null) {
                return new EGLInvoiceHistoryEntity() {
                    ClientName = history.ClientName,
                    Start = history.Start,
                    Amount = history.Amount,
                    End = history.End,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                };
            }
            // Null in, null out.
            return null;
        }

        /// <summary>
        /// The reverse of the EGL copy, with the same six members, so a round trip keeps all of
        /// them.
        /// </summary>
        public static EGLInvoiceHistory MapHistory(EGLInvoiceHistoryEntity history) {
            if (history != null) {
                return new EGLInvoiceHistory() {
                    ClientName = history.ClientName,
                    Start = history.Start,
                    Amount = history.Amount,
                    End = history.End,
                    HistoryId = history.HistoryId,
                    Id = history.Id,
                };
            }
            // Reached only when history is null.
            return null;
        }
        #endregion
        #endregion
        
        #endregion
        #region Property Services
        /// <summary>
        /// Copies the four property-service members to the Entity type. This pair has no navigation
        /// members, so both directions carry the same data.
        /// </summary>
        public static PropertyServicesEntity MapPropertyServices(PropertyServices Service) {
            if (Service != null) {
                return new PropertyServicesEntity() {
                    Id = Service.Id,
                    Address = Service.Address,
                    PhoneNumber = Service.PhoneNumber,
                    Value = Service.Value
                };
            }
            // Null input gives null.
            return null;
        }
        /// <summary>
        /// The reverse of the property-service copy, with the same four members.
        /// </summary>
        public static PropertyServices MapPropertyServices(PropertyServicesEntity Service) {
            if (Service != null) {
                return new PropertyServices() {
                    Id = Service.Id,
                    Address = Service.Address,
                    PhoneNumber = Service.PhoneNumber,
                    Value = Service.Value
                };
            }
            // Null in, null out.
            return null;
        }

        #endregion
        #region Mobile Number
        /// <summary>
        /// Builds the Entity mobile-number record from the editing type. Only OwnerId is carried;
        /// no Owner object is attached. History is converted element by element through
        /// MapHistoryProperty: null stays null, and otherwise a new list is created. The parameter
        /// type MoblieNumberProperty and the method name are used as they are written.
        /// </summary>
        public static MobileNumberPropertyEntity MapMoblieNumber(MoblieNumberProperty number) {
            if (number != null) {
                return new MobileNumberPropertyEntity() {
                    Id = number.Id,
                    Status = number.Status,
                    Type = number.Type,
                    Identifier = number.Identifier,
                    OwnerId = number.OwnerId,
                    History = number.History?.Select(p => MapHistoryProperty(p)).ToList(),
                };
            }
            // A null record maps to null.
            return null;
        }
        /// <summary>
        /// Builds the display mobile-number record from a stored one. It also fills Owner by
        /// passing number.Owner to the one-argument MapUser overload. That overload takes no
        /// visited set, unlike the payment-information conversion below. History is converted with
        /// the MapHistoryProperty overload for the element type.
        /// </summary>
        public static MoblieNumberProperty MapMoblieNumber(MobileNumberPropertyEntity number) {
            if (number != null) {
                return new MoblieNumberProperty() {
                    Id = number.Id,
                    Status = number.Status,
                    History = number.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = number.Identifier,
                    OwnerId = number.OwnerId,
                    Owner = Raldalio.Entity.Mapper.MapUser(number.Owner),
                    Type = number.Type
                };
            }
            // Null in, null out.
            return null;
        }
        #endregion
        #region Payment Information
        /// <summary>
        /// This is an extension method, so it can be called as entity.MapPaymentInformation(), and
        /// hashSet may be omitted, in which case null is passed on. The same hashSet instance goes
        /// to both MapUser calls, so the Contractor and User conversions inside one payment record
        /// see one shared set. Contractor is the only call that passes the extra true argument. The
        /// User call leaves that parameter at its default.
        /// </summary>
        public static PaymentInformation MapPaymentInformation(this PaymentInformationEntity information, System.Collections.Generic.HashSet<object> hashSet = null) {
            if (information != null) {
                return new PaymentInformation() {
                    BankAccount = information.BankAccount,
                    BankAccountName = information.BankAccountName,
                    Code = information.Code,
                    Contractor = MapUser(information.Contractor, hashSet, true),
                    ContractorId = information.ContractorId,
                    Frequency = information.Frequency,
                    FundingPurpose = information.FundingPurpose,
                    GSTRegistered = information.GSTRegistered,
                    Id = information.Id,
                    Particulars = information.Particulars,
                    PayDirect = information.PayDirect,
                    Rate = information.Rate,
                    Reference = information.Reference,
                    User = MapUser(information.User, hashSet),
                    UserId = information.UserId,
                    Name= information.Name,
                    IRDCode = information.IRDCode,
                    IRDParticulars = information.IRDParticulars,
                    IRDPercentage = information.IRDPercentage,
                    PayIRD = information.PayIRD,
                    Type = information.Type,
                    DateCreated = information.DateCreated,
                    Archive = information.Archive
                };
            }
            // A null record maps to null, and MapUser is never called in that case.
            return null;
        }

        /// <summary>
        /// Builds the Entity payment record from the editing type. ContractorId and UserId are
        /// copied, but no Contractor or User object is attached, so related users are linked by id
        /// alone. Unlike the reverse, this overload is not an extension method and takes no visited
        /// set, because it calls no user conversion.
        /// </summary>
        public static PaymentInformationEntity MapPaymentInformation(PaymentInformation information) {
            if (information != null) {
                return new PaymentInformationEntity() {
                    BankAccount = information.BankAccount,
                    BankAccountName = information.BankAccountName,
                    Code = information.Code,
                    ContractorId = information.ContractorId,
                    Frequency = information.Frequency,
                    FundingPurpose = information.FundingPurpose,
                    GSTRegistered = information.GSTRegistered,
                    Id = information.Id,
                    Particulars = information.Particulars,
                    PayDirect = information.PayDirect,
                    Rate = information.Rate,
                    Reference = information.Reference,
                    UserId = information.UserId,
                    Name = information.Name,
                    IRDCode = information.IRDCode,
                    IRDParticulars = information.IRDParticulars,
                    IRDPercentage = information.IRDPercentage,
                    PayIRD = information.PayIRD,
                    Type = information.Type,
                    DateCreated = information.DateCreated,
                    Archive = information.Archive
                };
            }
            // Null in, null out.
            return null;
        }
        #endregion

        #region Car
        /// <summary>
        /// Builds the display car record from a stored one. It copies the members shared with the
        /// other property kinds and fills Owner through the one-argument MapUser. It also copies
        /// the car-only members: MakeModel, ServiceDate, RegistrationDue and WoFExpiration. History
        /// is converted by MapHistoryProperty, and a null list stays null.
        /// </summary>
        public static PropertyCar MapCarProperty(PropertyCarEntity car) {
            if (car != null) {
                return new PropertyCar() {
                    Id = car.Id,
                    Status = car.Status,
                    History = car.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = car.Identifier,
                    OwnerId = car.OwnerId,
                    Owner = Raldalio.Entity.Mapper.MapUser(car.Owner),
                    Type = car.Type,
                    MakeModel = car.MakeModel,
                    ServiceDate = car.ServiceDate,
                    RegistrationDue = car.RegistrationDue,
                    WoFExpiration = car.WoFExpiration,
                };
            }
            // A null car maps to null.
            return null;
        }
        /// <summary>
        /// Builds the Entity car record, with OwnerId only and no Owner object. All four car-only
        /// members are copied, so a round trip keeps the service and registration dates.
        /// </summary>
        public static PropertyCarEntity MapCarProperty(PropertyCar car) {
            if (car != null) {
                return new PropertyCarEntity() {
                    Id = car.Id,
                    Status = car.Status,
                    Type = car.Type,
                    Identifier = car.Identifier,
                    OwnerId = car.OwnerId,
                    History = car.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    MakeModel = car.MakeModel,
                    ServiceDate = car.ServiceDate,
                    RegistrationDue = car.RegistrationDue,
                    WoFExpiration = car.WoFExpiration
                };
            }
            // Null in, null out.
            return null;
        }

        #endregion

        #region Desktop
        /// <summary>
        /// Builds the Entity desktop record from the editing type, with the shared property members
        /// and OwnerId only. Desktops have no MakeModel or date members in either direction. In
        /// this pair the overload that produces the Entity type comes first.
        /// </summary>
        public static PropertyDesktopEntity MapDesktopProperty(PropertyDesktop desktop) {
            if (desktop != null) {
                return new PropertyDesktopEntity() {
                    Id = desktop.Id,
                    Status = desktop.Status,
                    Type = desktop.Type,
                    Identifier = desktop.Identifier,
                    OwnerId = desktop.OwnerId,
                    History = desktop.History?.Select(p => MapHistoryProperty(p)).ToList(),
                };
            }
            // A null desktop maps to null.
            return null;
        }
        /// <summary>
        /// Builds the display desktop record, adding Owner through the one-argument MapUser and
        /// converting History with MapHistoryProperty.
        /// </summary>
        public static PropertyDesktop MapDesktopProperty(PropertyDesktopEntity desktop) {
            if (desktop != null) {
                return new PropertyDesktop() {
                    Id = desktop.Id,
                    Status = desktop.Status,
                    History = desktop.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = desktop.Identifier,
                    OwnerId = desktop.OwnerId,
                    Owner = Raldalio.Entity.Mapper.MapUser(desktop.Owner),
                    Type = desktop.Type
                };
            }
            // Null in, null out.
            return null;
        }

        #endregion
        #region Laptop
        /// <summary>
        /// Builds the display laptop record from a stored one. It fills Owner through MapUser and
        /// copies MakeModel. Unlike cars, laptops carry no service or registration dates.
        /// </summary>
        public static PropertyLaptop MapLaptopProperty(PropertyLaptopEntity laptop) {
            if (laptop != null) {
                return new PropertyLaptop() {
                    Id = laptop.Id,
                    Status = laptop.Status,
                    History = laptop.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = laptop.Identifier,
                    OwnerId = laptop.OwnerId,
                    Owner = Raldalio.Entity.Mapper.MapUser(laptop.Owner),
                    Type = laptop.Type,
                    MakeModel = laptop.MakeModel
                };
            }
            // A null laptop maps to null.
            return null;
        }

        /// <summary>
        /// Builds the Entity laptop record with OwnerId only and MakeModel. History is converted by
        /// MapHistoryProperty into a new list, or stays null.
        /// </summary>
        public static PropertyLaptopEntity MapLaptopProperty(PropertyLaptop laptop) {
            if (laptop != null) {
                return new PropertyLaptopEntity() {
                    Id = laptop.Id,
                    Status = laptop.Status,
                    History = laptop.History?.Select(p => MapHistoryProperty(p)).ToList(),
                    Identifier = laptop.Identifier,
                    OwnerId = laptop.OwnerId,
                    Type = laptop.Type,
                    MakeModel = laptop.MakeModel
                };
            }
            // Null in, null out, like every other conversion here.
            return null;
        }
        #endregion
        #endregion
    }
}

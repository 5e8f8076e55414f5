/*
 * Converts data between the entity classes of Raldalio.Entity.Entity and the item classes of
 * Raldalio.Entity.Items. There is one static extension method per type and direction, covering
 * service types, appointments, payroll codes, colours, claims and their breakdowns, date ranges,
 * disabilities, several document kinds, exits and expenses. Each method returns null for a null
 * source, so one mapper can hand a possibly unloaded property to another without a guard of its
 * own. Most pairs copy the same fields both ways. Appointments differ: only the entity-to-item
 * direction expands related objects, and the claim entity-to-item direction adds display names
 * read from loaded navigation properties. The methods keep no state and need no call order.
 */
namespace Raldalio.Entity
{
    using Raldalio.Entity.Entity;
    using Raldalio.Entity.Items;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class Mapper
    {
        /// <summary>
        /// Fills a ServiceType item from its entity by copying each field as stored, with nothing
        /// computed. Limits is mapped element by element only when the list exists, so a null list
        /// stays null and an empty list becomes a new empty list. PayrollCode is passed straight to
        /// MapPayrollCode, which turns a null entity into null, so an unloaded payroll code needs
        /// no check here.
        /// </summary>
        public static ServiceType MapServiceType(this ServiceTypeEntity serviceType)
        {
            // The whole conversion is one conditional expression, so a null entity gives null
            // rather than an item with default values.
            return serviceType != null ? new ServiceType
            {
                BulkFunding = serviceType.BulkFunding,
                CanRecurAppointments = serviceType.CanRecurAppointments,
                Code = serviceType.Code,
                Id = serviceType.Id,
                Limits = serviceType.Limits?.Select(p => p.MapLimit()).ToList(),
                Name = serviceType.Name,
                PayrollCodeId = serviceType.PayrollCodeId,
                UseFunding = serviceType.UseFunding,
                AccountingId = serviceType.AccountingId,
                COANumber = serviceType.COANumber,
                Rate = serviceType.Rate,
                InvoicingType = serviceType.InvoicingType,
                AdminFrequency = serviceType.AdminFrequency,
                DocumentName = serviceType.DocumentName,
                SundayizeEndDate = serviceType.SundayizeEndDate,
                MondayizeStartDate = serviceType.MondayizeStartDate,
                PayrollCode = serviceType.PayrollCode.MapPayrollCode(),
                CanAddClaims = serviceType.CanAddClaims,
                ProgramCode = serviceType.ProgramCode,
            } : null;
        }

        /// <summary>
        /// Turns an Appointment item into an entity for storage. Only scalar fields and foreign-key
        /// ids are copied. The AppointmentType, Client, ServiceLine, Staff, PatternAppointment and
        /// Exceptions objects on the item are left out, so the entity refers to them only through
        /// AppointmentTypeId, ClientId, ServiceLineId, StaffId and PatternId.
        /// </summary>
        public static AppointmentEntity MapAppointment(this Appointment appointment)
        {
            // The item's OriginalOccurenceEnd lands in the entity property spelled
            // OriginalOccerenceEnd, and the reverse mapper reads that same name back. Renaming
            // either side means changing both mappers together.
            return appointment != null ? new AppointmentEntity
            {
                Id = appointment.Id,
                AppointmentTypeId = appointment.AppointmentTypeId,
                ClientId = appointment.ClientId,
                End = appointment.End,
                Location = appointment.Location,
                Mileage = appointment.Mileage,
                MileageNotes = appointment.MileageNotes,
                Note = appointment.Note,
                ServiceLineId = appointment.ServiceLineId,
                StaffId = appointment.StaffId,                
                Start = appointment.Start,
                UsedHopCard = appointment.UsedHopCard,
                CorrectMedicationTakenByClient = appointment.CorrectMedicationTakenByClient,
                MedicationTakenByClientComment = appointment.MedicationTakenByClientComment,
                RecurrenceInfo = appointment.RecurrenceInfo,
                RecurrenceType = appointment.RecurrenceType,
                Status = appointment.Status,
                ProcessingStatus = appointment.ProcessingStatus,
                OriginalOccerenceEnd = appointment.OriginalOccurenceEnd,
                OriginalOccurenceStart = appointment.OriginalOccurenceStart,
                Extras = appointment.Extras,
                InternalNotes = appointment.InternalNotes,
                HistoryId = appointment.HistoryId,
                RecurrenceId = appointment.RecurrenceId,
                RecurrenceIndex = appointment.RecurrenceIndex,
                PatternId = appointment.PatternId,
            } : null;
        }

        /// <summary>
        /// Builds an appointment item from its entity and expands each loaded navigation property
        /// into a mapped object. includeExceptions decides whether the Exceptions collection is
        /// mapped. Every nested call in this method passes false. As a result, exceptions are
        /// expanded only on the appointment the caller passed in, and never on its pattern
        /// appointment or on the exceptions themselves.
        /// </summary>
        public static Appointment MapAppointment(this AppointmentEntity appointment, bool includeExceptions = true)
        {
            // The early return keeps the initializer and the later Exceptions step from reading
            // members of a null entity.
            if (appointment == null)
                return null;

            // Related objects are mapped only when loaded. An unloaded AppointmentType, Client,
            // ServiceLine or Staff leaves that item property null, while the matching id is still
            // copied. ServiceLine goes through MapServiceLine with null and true as its extra
            // arguments. PatternAppointment is mapped with includeExceptions false, but its own
            // PatternAppointment link is still followed in that nested call.
            var app = new Appointment
            {
                Id = appointment.Id,
                AppointmentType = appointment.AppointmentType != null ? appointment.AppointmentType.MapAppointmentType() : null,
                AppointmentTypeId = appointment.AppointmentTypeId,
                Client = appointment.Client != null ? appointment.Client.MapUser() : null,
                ClientId = appointment.ClientId,
                End = appointment.End,
                Location = appointment.Location,
                Mileage = appointment.Mileage,
                MileageNotes = appointment.MileageNotes,
                Note = appointment.Note,
                ServiceLine = appointment.ServiceLine != null ? appointment.ServiceLine.MapServiceLine(null, true) : null,
                ServiceLineId = appointment.ServiceLineId,
                Staff = appointment.Staff != null ? appointment.Staff.MapUser() : null,
                StaffId = appointment.StaffId,                
                Start = appointment.Start,
                UsedHopCard = appointment.UsedHopCard,
                CorrectMedicationTakenByClient = appointment.CorrectMedicationTakenByClient,
                MedicationTakenByClientComment = appointment.MedicationTakenByClientComment,
                RecurrenceInfo = appointment.RecurrenceInfo,
                RecurrenceType = appointment.RecurrenceType,
                Status = appointment.Status,
                ProcessingStatus = appointment.ProcessingStatus,
                OriginalOccurenceEnd = appointment.OriginalOccerenceEnd,
                OriginalOccurenceStart = appointment.OriginalOccurenceStart,
                Extras = appointment.Extras,
                InternalNotes = appointment.InternalNotes,
                HistoryId = appointment.HistoryId,
                PatternAppointment = appointment.PatternAppointment != null ? appointment.PatternAppointment.MapAppointment(false) : null,
                PatternId = appointment.PatternId,
                RecurrenceId = appointment.RecurrenceId,
                RecurrenceIndex = appointment.RecurrenceIndex

            };

            // Both conditions must hold before Exceptions is assigned. With the flag false, or
            // with no loaded Exceptions collection, app.Exceptions keeps whatever the Appointment
            // initializer leaves it. For example, an entity with three loaded exceptions and the
            // default flag gives a list of three items, and none of those items has its own
            // Exceptions mapped.
            if (includeExceptions && appointment.Exceptions != null)
            {
                // ToList builds the list at once, so the item holds finished objects rather than a
                // deferred query over the entity collection.
                app.Exceptions = appointment.Exceptions.Select(p => p.MapAppointment(false)).ToList();
            }

            return app;
        }

        /// <summary>
        /// Turns an AppointmentType item into its entity, storing only the ids of its colour and
        /// payroll code rather than the objects. The item must have AppointmentColor and
        /// PayrollCode set, because their Id is read with no null check.
        /// </summary>
        public static AppointmentTypeEntity MapAppointmentType(this AppointmentType appointmentType)
        {
            return appointmentType != null ? new AppointmentTypeEntity
            {
                Id = appointmentType.Id,
                AppointmentColorId = appointmentType.AppointmentColor.Id,
                CanRecurAppointments = appointmentType.CanRecurAppointments,
                PayrollCodeId = appointmentType.PayrollCode.Id,
                Type = appointmentType.Type,
                Value = appointmentType.Value,
                Archived = appointmentType.Archived
            } : null;
        }

        /// <summary>
        /// Builds an AppointmentType item from its entity and expands AppointmentColor and
        /// PayrollCode through their own mappers. Either one comes back null when the entity was
        /// loaded without it. This direction sets the nested objects and does not copy the entity's
        /// AppointmentColorId or PayrollCodeId.
        /// </summary>
        public static AppointmentType MapAppointmentType(this AppointmentTypeEntity appointmentType)
        {
            return appointmentType != null ? new AppointmentType
            {
                AppointmentColor = appointmentType.AppointmentColor.MapAppointmentColor(),
                Id = appointmentType.Id,
                CanRecurAppointments = appointmentType.CanRecurAppointments,
                PayrollCode = appointmentType.PayrollCode.MapPayrollCode(),
                Type = appointmentType.Type,
                Value = appointmentType.Value,
                Archived = appointmentType.Archived
            } : null;
        }

        /// <summary>
        /// Copies a PayrollCode item into a new entity. It carries the same six fields as the
        /// reverse method below, so a round trip through both keeps every value listed.
        /// </summary>
        public static PayrollCodeEntity MapPayrollCode(this PayrollCode payroll)
        {
            return payroll != null ? new PayrollCodeEntity
            {                
                CellPhoneAllowance = payroll.CellPhoneAllowance,
                Id = payroll.Id,
                Mileage = payroll.Mileage,
                Type = payroll.Type,
                Name = payroll.Name,
                SalaryName = payroll.SalaryName
            } : null;
        }

        /// <summary>
        /// Reverse of the mapper above. MapServiceType and the entity-to-item MapAppointmentType
        /// call it directly on navigation properties and rely on its null result when the payroll
        /// code was not loaded.
        /// </summary>
        public static PayrollCode MapPayrollCode(this PayrollCodeEntity payroll)
        {
            return payroll != null ? new PayrollCode
            {
                CellPhoneAllowance = payroll.CellPhoneAllowance,
                Id = payroll.Id,
                Mileage = payroll.Mileage,
                Type = payroll.Type,
                Name = payroll.Name,
                SalaryName = payroll.SalaryName
            } : null;
        }

        /// <summary>
        /// Copies Id, Argb and Name unchanged. Argb is passed through as stored, with no conversion
        /// between colour formats.
        /// </summary>
        public static AppointmentColorEntity MapAppointmentColor(this AppointmentColor appointmentColor)
        {
            return appointmentColor != null ? new AppointmentColorEntity
            {
                Id = appointmentColor.Id,
                Argb = appointmentColor.Argb,
                Name = appointmentColor.Name
            } : null;
        }

        /// <summary>
        /// The entity-to-item MapAppointmentType passes its colour navigation property straight in,
        /// so an unloaded colour gives a null AppointmentColor on the type.
        /// </summary>
        public static AppointmentColor MapAppointmentColor(this AppointmentColorEntity appointmentColor)
        {
            return appointmentColor != null ? new AppointmentColor
            {
                Id = appointmentColor.Id,
                Argb = appointmentColor.Argb,
                Name = appointmentColor.Name
            } : null;
        }

        /// <summary>
        /// Turns a ServiceClaim item into its entity for storage. Two fields change name on the
        /// way: ProcessingHistoryId is stored as HistoryId, and ServiceClaimBreakdown as
        /// ClaimBreakdown. Display values such as ClientName, Contractor, CreatedBy, ServicePeriod
        /// and ServiceType are not written back. Neither are the nested ServiceDocument,
        /// PaymentInformation or ClaimDocuments; only their ids are.
        /// </summary>
        public static ServiceClaimEntity MapClaim(this ServiceClaim claim)
        {
            // The breakdown goes through MapClaimBreakdown, so a claim without a breakdown gets a
            // null ClaimBreakdown rather than an empty one.
            return claim != null ? new ServiceClaimEntity
            {
                AdministrationFee = claim.AdministrationFee,
                Amount = claim.Amount,
                AmountExcludeGST = claim.AmountExcludeGST,
                AutoGenerated = claim.AutoGenerated,
                ClaimEndDate = claim.ClaimEndDate,
                ClaimStartDate = claim.ClaimStartDate,
                ContractorId = claim.ContractorId,                
                Date = claim.Date,
                DatePaid = claim.DatePaid,
                ServiceDocumentId = claim.ServiceDocumentId,
                FundingPurpose = claim.FundingPurpose,
                GST = claim.GST,
                Id = claim.Id,
                Notes = claim.Notes,                
                Processed = claim.Processed,                
                Status = claim.Status,
                Reference = claim.Reference,
                CreatedById = claim.CreatedById,
                ProcessedById = claim.ProcessedById,
                PaidById = claim.PaidById,
                PaymentInformationId = claim.PaymentInformationId,
                DateProcessed = claim.DateProcessed,
                IRDClaim = claim.IRDClaim,
                HistoryId = claim.ProcessingHistoryId,
                InvoiceHistoryId = claim.InvoiceHistoryId,
                InvoiceStatus = claim.InvoiceStatus,
                AdminNotes = claim.AdminNotes,
                ClaimBreakdown = claim.ServiceClaimBreakdown.MapClaimBreakdown(),
            } : null;
        }

        /// <summary>
        /// ServiceDocument may be null. PeriodStart and PeriodEnd then take their default values,
        /// and the claim is still mapped. Related objects that are not loaded give null names, but the claim
        /// is still mapped.
        /// </summary>
        public static ServiceClaim MapClaim(this ServiceClaimEntity claim, HashSet<object> hashSet = null, bool ignore = false)
        {
            // Builds a display-ready ServiceClaim by combining the claim's own fields with names
            // read from related entities. Each read along the ServiceDocument, ServiceLine, User
            // and ServiceType chain uses null-conditional access. A missing link therefore nulls
            // only the fields fed through it: with no ServiceLine, ClientName and ServiceType are
            // null, while ServicePeriod and the period dates still come from the document.
            if (claim != null)
            {
                // Contractor prefers CompanyName and falls back to FullName when the company name
                // is null, empty or whitespace. For example, CompanyName "  " with FullName "A B"
                // shows "A B". ServicePeriod is the service document's ToString text.
                // ServiceDocument is passed to MapServiceDocument with false, null and false even
                // when it is null. HistoryId becomes ProcessingHistoryId and ClaimBreakdown
                // becomes ServiceClaimBreakdown, the reverse of the renames in the item-to-entity
                // mapper. ClaimDocuments is mapped through MapServiceClaimDocument only when the
                // collection is loaded.
                return new ServiceClaim
                {
                    ProcessingHistoryId = claim.HistoryId,
                    InvoiceHistoryId = claim.InvoiceHistoryId,

                    ClientName = claim.ServiceDocument?.ServiceLine?.User?.FullName,
                    AdministrationFee = claim.AdministrationFee,
                    Amount = claim.Amount,
                    AmountExcludeGST = claim.AmountExcludeGST,
                    AutoGenerated = claim.AutoGenerated,
                    ClaimEndDate = claim.ClaimEndDate,
                    ClaimStartDate = claim.ClaimStartDate,
                    ContractorId = claim.ContractorId,
                    ServiceDocument =  claim.ServiceDocument.MapServiceDocument(false, null, false),
                    Contractor = claim.Contractor != null ? string.IsNullOrWhiteSpace(claim.Contractor.CompanyName) ? claim.Contractor.FullName : claim.Contractor.CompanyName : null,                    
                    Date = claim.Date,
                    DatePaid = claim.DatePaid,
                    ServiceDocumentId = claim.ServiceDocumentId,
                    FundingPurpose = claim.FundingPurpose,
                    GST = claim.GST,
                    Id = claim.Id,
                    Notes = claim.Notes,                    
                    Processed = claim.Processed,                    
                    Status = claim.Status,
                    Reference = claim.Reference,
                    AdminNotes = claim.AdminNotes,
                    ServicePeriod = claim.ServiceDocument?.ToString(),
                    CreatedBy = claim.CreatedBy?.FullName,
                    CreatedById = claim.CreatedById,
                    ProcessedBy = claim.ProcessedBy?.FullName,
                    DateProcessed = claim.DateProcessed,
                    ProcessedById = claim.ProcessedById,
                    PaidBy = claim.PaidBy?.FullName,
                    PaidById = claim.PaidById,
                    ServiceType = claim.ServiceDocument?.ServiceLine?.ServiceType?.Name,
                    PaymentInformation = claim.PaymentInformation.MapPaymentInformation(),
                    PaymentInformationId = claim.PaymentInformationId,
                    PeriodStart = claim.ServiceDocument != null ? claim.ServiceDocument.StartDate : default,
                    PeriodEnd = claim.ServiceDocument != null ? claim.ServiceDocument.EndDate : default,
                    ServiceClaimBreakdown = claim.ClaimBreakdown.MapClaimBreakdown(),
                    IRDClaim = claim.IRDClaim,
                    ClaimDocuments = claim.ClaimDocuments?.Select(p => p.MapServiceClaimDocument()).ToList(),
                    InvoiceStatus = claim.InvoiceStatus
                };
            }

            // Reached only when claim is null, matching the null-in, null-out rule of the other
            // mappers.
            return null;            
        }

        /// <summary>
        /// Copies a claim breakdown from entity to item. Hours, costs, mileage, admin percentage,
        /// weekly amount and week count are carried as stored. No total is recomputed from hours,
        /// rates or weeks, so stored figures that disagree with each other stay as they are.
        /// </summary>
        public static ServiceClaimBreakdown MapClaimBreakdown(this ServiceClaimBreakdownEntity breakdown)
        {
            return breakdown != null ? new ServiceClaimBreakdown
            {
                AdminPercentage = breakdown.AdminPercentage,
                ServiceClaimId = breakdown.ServiceClaimId,
                ConsumablesCost = breakdown.ConsumablesCost,
                CoordinationCost = breakdown.CoordinationCost,
                CoordinationHours = breakdown.CoordinationHours,
                DirectSupportCost = breakdown.DirectSupportCost,
                DirectSupportHours = breakdown.DirectSupportHours,
                Mileage = breakdown.Mileage,
                MileageCost = breakdown.MileageCost,
                PublicHolidayCost = breakdown.PublicHolidayCost,
                PublicHolidayHours = breakdown.PublicHolidayHours,
                SleepoverCost = breakdown.SleepoverCost,
                SleepoverHours = breakdown.SleepoverHours,
                WeeklyAmount = breakdown.WeeklyAmount,
                Weeks = breakdown.Weeks,                
            } : null;
        }

        /// <summary>
        /// Item-to-entity counterpart with the same fifteen fields. No separate Id is copied, so
        /// ServiceClaimId is the only key carried across to link the breakdown to its claim.
        /// </summary>
        public static ServiceClaimBreakdownEntity MapClaimBreakdown(this ServiceClaimBreakdown breakdown)
        {
            return breakdown != null ? new ServiceClaimBreakdownEntity
            {
                AdminPercentage = breakdown.AdminPercentage,
                ServiceClaimId = breakdown.ServiceClaimId,
                ConsumablesCost = breakdown.ConsumablesCost,
                CoordinationCost = breakdown.CoordinationCost,
                CoordinationHours = breakdown.CoordinationHours,
                DirectSupportCost = breakdown.DirectSupportCost,
                DirectSupportHours = breakdown.DirectSupportHours,
                Mileage = breakdown.Mileage,
                MileageCost = breakdown.MileageCost,
                PublicHolidayCost = breakdown.PublicHolidayCost,
                PublicHolidayHours = breakdown.PublicHolidayHours,
                SleepoverCost = breakdown.SleepoverCost,
                SleepoverHours = breakdown.SleepoverHours,
                WeeklyAmount = breakdown.WeeklyAmount,
                Weeks = breakdown.Weeks,
            } : null;
        }

        /// <summary>
        /// Copies StartDate, EndDate, Type and Week unchanged into a new entity. The order of
        /// StartDate and EndDate is not checked, so a range stored end-first stays that way.
        /// </summary>
        public static DateRangeEntity MapDateRange(this DateRange dateRange)
        {
            return dateRange != null ? new DateRangeEntity
            {
                EndDate = dateRange.EndDate,
                Id = dateRange.Id,
                StartDate = dateRange.StartDate,
                Type = dateRange.Type,
                Week = dateRange.Week
            } : null;
        }

        /// <summary>
        /// Reverse of the method above, with the same five fields.
        /// </summary>
        public static DateRange MapDateRange(this DateRangeEntity dateRange)
        {
            return dateRange != null ? new DateRange
            {
                EndDate = dateRange.EndDate,
                Id = dateRange.Id,
                StartDate = dateRange.StartDate,
                Type = dateRange.Type,
                Week = dateRange.Week
            } : null;
        }

        /// <summary>
        /// Turns a Disability item into its entity. The foreign key changes name, from
        /// DisabilityTypeId on the item to TypeId on the entity. The Type object is also mapped, so
        /// the key and a nested type travel together.
        /// </summary>
        public static DisabilityEntity MapDisability(this Disability disability)
        {
            return disability != null ? new DisabilityEntity
            {
                Id = disability.Id,
                Name = disability.Name,
                Resource = disability.Resource,
                Type = disability.Type.MapDisabilityType(),
                TypeId = disability.DisabilityTypeId,
            } : null;
        }

        /// <summary>
        /// The reverse mapping puts TypeId back into DisabilityTypeId. An unloaded Type entity
        /// becomes a null Type on the item, but the id is still kept.
        /// </summary>
        public static Disability MapDisability(this DisabilityEntity disability)
        {
            return disability != null ? new Disability
            {
                Id = disability.Id,
                Name = disability.Name,
                Resource = disability.Resource,
                Type = disability.Type.MapDisabilityType(),
                DisabilityTypeId = disability.TypeId,
            } : null;
        }

        /// <summary>
        /// A disability type carries only Id and Value, copied unchanged in both directions.
        /// </summary>
        public static DisabilityTypeEntity MapDisabilityType(this DisabilityType type)
        {
            return type != null ? new DisabilityTypeEntity
            {
                Id = type.Id,
                Value = type.Value
            } : null;
        }

        /// <summary>
        /// Called from MapDisability on the entity's Type property, so a null type gives null here.
        /// </summary>
        public static DisabilityType MapDisabilityType(this DisabilityTypeEntity type)
        {
            return type != null ? new DisabilityType
            {
                Id = type.Id,
                Value = type.Value,
            } : null; 
        }

        /// <summary>
        /// Policies documents carry the usual file metadata plus VisibleToClient, which no other
        /// document mapper among these copies.
        /// </summary>
        public static PoliciesDocument MapPoliciesDocument(this PoliciesDocumentEntity document)
        {
            return document != null ? new PoliciesDocument
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                VisibleToClient = document.VisibleToClient,
            } : null;
        }

        /// <summary>
        /// Reverse of the method above, with the same seven fields, VisibleToClient included.
        /// </summary>
        public static PoliciesDocumentEntity MapPoliciesDocument(this PoliciesDocument document)
        {
            return document != null ? new PoliciesDocumentEntity
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                VisibleToClient = document.VisibleToClient,
            } : null;
        }

        /// <summary>
        /// Keeps UserId as the owner link, along with Date, FileType, FileCategory, FileName,
        /// FilePath and Id.
        /// </summary>
        public static UserDocument MapDocument(this UserDocumentEntity document)
        {
            return document != null ? new UserDocument
            {
                UserId = document.UserId,
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// Reverse of the user document mapping; the same seven fields go back unchanged.
        /// </summary>
        public static UserDocumentEntity MapDocument(this UserDocument document)
        {
            return document != null ? new UserDocumentEntity
            {
                UserId = document.UserId,
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// Signee documents carry SigneeId, Date, FileName, FilePath and DocumentBytes. No Id,
        /// FileType or FileCategory is copied in either direction.
        /// </summary>
        public static SigneeDocumentEntity MapDocument(this SigneeDocument document)
        {
            return document != null ? new SigneeDocumentEntity
            {
                SigneeId = document.SigneeId,
                Date = document.Date,                                
                FileName = document.FileName,
                FilePath = document.FilePath,   
                DocumentBytes = document.DocumentBytes,                                         
            } : null;
        }

        /// <summary>
        /// DocumentBytes is handed over with the path, so the item gets the document content as
        /// well as its location.
        /// </summary>
        public static SigneeDocument MapDocument(this SigneeDocumentEntity document)
        {
            return document != null ? new SigneeDocument
            {
                SigneeId = document.SigneeId,
                Date = document.Date,                                
                FileName = document.FileName,
                FilePath = document.FilePath,   
                DocumentBytes = document.DocumentBytes,                                         
            } : null;
        }

        /// <summary>
        /// EmployeeAccidentId is the owner link here, in place of the UserId used by user
        /// documents.
        /// </summary>
        public static EmployeeAccidentDocument MapDocument(this EmployeeAccidentDocumentEntity document)
        {
            return document != null ? new EmployeeAccidentDocument
            {
                EmployeeAccidentId = document.EmployeeAccidentId,
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// Same seven fields as the method above, in the reverse direction.
        /// </summary>
        public static EmployeeAccidentDocumentEntity MapDocument(this EmployeeAccidentDocument document)
        {
            return document != null ? new EmployeeAccidentDocumentEntity
            {
                EmployeeAccidentId = document.EmployeeAccidentId,
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// HazardReportId ties each hazard document to its report; the rest is the shared file
        /// metadata.
        /// </summary>
        public static HazardDocument MapDocument(this HazardDocumentEntity document)
        {
            return document != null ? new HazardDocument
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                HazardReportId = document.HazardReportId
            } : null;
        }

        /// <summary>
        /// Reverse of the hazard document mapping, with identical fields.
        /// </summary>
        public static HazardDocumentEntity MapDocument(this HazardDocument document)
        {
            return document != null ? new HazardDocumentEntity
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                HazardReportId = document.HazardReportId
            } : null;
        }

        /// <summary>
        /// ExpenseId links each document to its expense, and the other six fields are copied
        /// unchanged.
        /// </summary>
        public static ExpenseDocument MapDocument(this ExpenseDocumentEntity document)
        {
            return document != null ? new ExpenseDocument
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                ExpenseId = document.ExpenseId
            } : null;
        }

        /// <summary>
        /// Item-to-entity counterpart of the expense document mapping.
        /// </summary>
        public static ExpenseDocumentEntity MapDocument(this ExpenseDocument document)
        {
            return document != null ? new ExpenseDocumentEntity
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                ExpenseId = document.ExpenseId
            } : null;
        }

        /// <summary>
        /// ServiceClaimId links the document to its claim. MapClaim on an entity maps claim
        /// documents through MapServiceClaimDocument, not through this overload.
        /// </summary>
        public static ServiceClaimDocumentEntity MapDocument(this ServiceClaimDocument document)
        {
            return document != null ? new ServiceClaimDocumentEntity
            {
                Date = document.Date,                
                FileCategory = document.FileCategory,
                ServiceClaimId = document.ServiceClaimId,
                FileName = document.FileName,
                FilePath = document.FilePath,
                FileType = document.FileType,                
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// Reverse of the service claim document mapping, with the same seven fields.
        /// </summary>
        public static ServiceClaimDocument MapDocument(this ServiceClaimDocumentEntity document)
        {
            return document != null ? new ServiceClaimDocument
            {
                Date = document.Date,
                FileCategory = document.FileCategory,
                ServiceClaimId = document.ServiceClaimId,
                FileName = document.FileName,
                FilePath = document.FilePath,
                FileType = document.FileType,
                Id = document.Id,
            } : null;
        }

        /// <summary>
        /// ClientReviewId ties the document to a client review, alongside the shared file metadata.
        /// </summary>
        public static ClientReviewDocument MapDocument(this ClientReviewDocumentEntity document)
        {
            return document != null ? new ClientReviewDocument
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                ClientReviewId = document.ClientReviewId
            } : null;
        }

        /// <summary>
        /// Item-to-entity counterpart for client review documents.
        /// </summary>
        public static ClientReviewDocumentEntity MapDocument(this ClientReviewDocument document)
        {
            return document != null ? new ClientReviewDocumentEntity
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                ClientReviewId = document.ClientReviewId
            } : null;
        }

        /// <summary>
        /// StaffReviewId ties the entity to a staff review; the other fields are the shared file
        /// metadata.
        /// </summary>
        public static StaffReviewDocumentEntity MapDocument(this StaffReviewDocument document)
        {
            return document != null ? new StaffReviewDocumentEntity
            {
                Date = document.Date,
                FileType = document.FileType,
                FileCategory = document.FileCategory,
                FileName = document.FileName,
                FilePath = document.FilePath,
                Id = document.Id,
                StaffReviewId = document.StaffReviewId
            } : null;
        }

        /// <summary>
        /// Turns an Exit item into its entity. ServiceCode is the one nested value and goes through
        /// MapServiceType instead of being assigned directly. ClientName, Address and NHINumber are
        /// stored as plain values on the exit itself rather than looked up from the user.
        /// </summary>
        public static ExitEntity MapExit(this Exit exit)
        {
            return exit != null ? new ExitEntity
            {
                Address = exit.Address,
                ClientName = exit.ClientName,
                Comments = exit.Comments,
                Coordinator = exit.Coordinator,
                ExitDate = exit.ExitDate,
                ExitLetterSent = exit.ExitLetterSent,
                Id = exit.Id,
                NHINumber = exit.NHINumber,
                OutcomesAchieved = exit.OutcomesAchieved,
                ReasonsForExit = exit.ReasonsForExit,
                ReferralDate = exit.ReferralDate,
                ServiceCode = exit.ServiceCode.MapServiceType(),
                DalrifenCoordinator = exit.DalrifenCoordinator,
                UserId = exit.UserId,
            } : null;
        }

        /// <summary>
        /// Reverse of the exit mapping. ServiceCode again goes through MapServiceType, and the
        /// other fields are copied unchanged.
        /// </summary>
        public static Exit MapExit(this ExitEntity exit)
        {
            return exit != null ? new Exit
            {
                Address = exit.Address,
                ClientName = exit.ClientName,
                Comments = exit.Comments,
                Coordinator = exit.Coordinator,
                ExitDate = exit.ExitDate,
                ExitLetterSent = exit.ExitLetterSent,
                Id = exit.Id,
                NHINumber = exit.NHINumber,
                OutcomesAchieved = exit.OutcomesAchieved,
                ReasonsForExit = exit.ReasonsForExit,
                ReferralDate = exit.ReferralDate,
                ServiceCode = exit.ServiceCode.MapServiceType(),
                DalrifenCoordinator = exit.DalrifenCoordinator,
                UserId = exit.UserId,
            } : null;
        }

        /// <summary>
        /// Turns an Expense item into its entity. User is not set, so the link to the user travels
        /// only through UserId. Documents are mapped one by one when present: a null list stays
        /// null, and an empty list becomes a new empty list.
        /// </summary>
        public static ExpenseEntity MapExpense(this Expense expense)
        {
            return expense != null ? new ExpenseEntity
            {
                Id = expense.Id,
                UserId = expense.UserId,
                ClientName = expense.ClientName,
                Date = expense.Date,
                Description = expense.Description,
                ServiceType = expense.ServiceType,
                Amount = expense.Amount,
                ApprovedAmount = expense.ApprovedAmount,
                FundingPurpose = expense.FundingPurpose,
                Status = expense.Status,
                NotClientRelated = expense.NotClientRelated,
                DateCreated = expense.DateCreated,
                DatePaid = expense.DatePaid,
                Documents = expense.Documents?.Select(p => p.MapDocument()).ToList(),
                BulkFunding = expense.BulkFunding,
                Category = expense.Category,
            } : null;
        }

        /// <summary>
        /// Unlike the reverse direction, this also fills User from the loaded user entity through
        /// MapUser. Documents follow the same null and empty handling.
        /// </summary>
        public static Expense MapExpense(this ExpenseEntity expense)
        {
            return expense != null ? new Expense
            {
                Id = expense.Id,
                UserId = expense.UserId,
                ClientName = expense.ClientName,
                Date = expense.Date,
                Description = expense.Description,
                ServiceType = expense.ServiceType,
                Amount = expense.Amount,
                ApprovedAmount = expense.ApprovedAmount,
                FundingPurpose = expense.FundingPurpose,
                Status = expense.Status,
                NotClientRelated = expense.NotClientRelated,
                User = expense.User.MapUser(),
                DateCreated = expense.DateCreated,
                DatePaid = expense.DatePaid,
                Documents = expense.Documents?.Select(p => p.MapDocument()).ToList(),
                BulkFunding = expense.BulkFunding,
                Category = expense.Category,
            } : null;
        }
    }
}

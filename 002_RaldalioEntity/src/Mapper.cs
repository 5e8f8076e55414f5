/*
 * Converts data-transfer objects into persistence entities (and a few back) and wires up the
 * navigation links between them. MapInvoiceReport copies the report's scalar fields and then maps
 * each of its seven line collections through a per-kind line mapper. Each line mapper builds its
 * claim or appointment link entities pointing back at the line, and MapInvoiceReport then points
 * every line back at the report, so the result is one linked object graph. A null child collection
 * becomes an empty list, never null. The MapToEntity and MapToDto overloads pick a type-specific
 * overload by the runtime subtype and throw for any subtype they do not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;

namespace Raldalio.Entity
{
    public static partial class Mapper
    {
        public static InvoiceReportEntity MapInvoiceReport(InvoiceReport dto)
        {
            // A null report yields null rather than an exception, unlike MapToEntity and MapToDto
            // below, which throw on null.
            if (dto == null)
            {
                return null;
            }

            // Each line collection that is null on the DTO becomes an empty list, so the
            // back-reference loops below and any caller can iterate without null checks. Every
            // element must be non-null, because the line mappers read its fields without checking.
            // ToList runs the mapping at once, so all line entities exist before the loops run.
            var entity = new InvoiceReportEntity()
            {
                Id = dto.Id,
                Name = dto.Name,
                Date = dto.Date,
                InvId = dto.InvId,
                ReportType = dto.ReportType,
                HistoryType = dto.HistoryType,
                UserId = dto.UserId,
                Provider = dto.Provider,
                InvDate = dto.InvDate,
                InvBegin = dto.InvBegin,
                InvEnd = dto.InvEnd,
                InvTotal = dto.InvTotal,
                GST = dto.GST,
                Total = dto.Total,
                FFSLines = dto.FFSLines?.Select(MapFFSLine).ToList() ?? new List<FFSInvoiceReportLineEntity>(),
                QUAVAVANLines = dto.QUAVAVANLines?.Select(MapQUAVAVANLine).ToList() ?? new List<QUAVAVANInvoiceReportLineEntity>(),
                EGLLines = dto.EGLLines?.Select(MapEGLLine).ToList() ?? new List<EGLInvoiceReportLineEntity>(),
                AdminClaimLines = dto.AdminClaimLines?.Select(MapAdminClaimLine).ToList() ?? new List<AdminClaimReportLineEntity>(),
                SupportClaimLines = dto.SupportClaimLines?.Select(MapSupportClaimLine).ToList() ?? new List<SupportClaimReportLineEntity>(),
                DirectCreditScheduleLines = dto.DirectCreditScheduleLines?.Select(MapDirectCreditScheduleLine).ToList() ?? new List<DirectCreditScheduleReportLineEntity>(),
                SetupFeeLines = dto.SetupFeeLines?.Select(MapSetupFeeLine).ToList() ?? new List<SetupFeeReportLineEntity>(),
            };

            // The report back-reference is set here, after construction, because the line mappers
            // only receive the line DTO and never see this report entity. Without these loops
            // every line's InvoiceReport navigation would stay unset. InvoiceReportId is still the
            // value copied from the DTO, not this entity's Id.
            foreach (var line in entity.FFSLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.QUAVAVANLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.EGLLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.AdminClaimLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.SupportClaimLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.DirectCreditScheduleLines)
            {
                line.InvoiceReport = entity;
            }
            foreach (var line in entity.SetupFeeLines)
            {
                line.InvoiceReport = entity;
            }
            return entity;
        }

        /// <summary>
        /// Scalar fields are copied one to one. LineClaims is assigned after the initializer
        /// because each link entity needs a reference to this already-built line.
        /// </summary>
        private static DirectCreditScheduleReportLineEntity MapDirectCreditScheduleLine(DirectCreditScheduleReportLine dto)
        {
            var entity = new DirectCreditScheduleReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                ClientName = dto.ClientName,
                ContractorName = dto.ContractorName,
                DirectCredit = dto.DirectCredit,
                ProcessingDate = dto.ProcessingDate,
                RenaissanceBankAccountNumber = dto.RenaissanceBankAccountNumber,
                Amount = dto.Amount,
                Particular = dto.Particular,
                Code = dto.Code,
                Reference = dto.Reference,
                ContractorBankAccountNumber = dto.ContractorBankAccountNumber,
                CICLCR = dto.CICLCR,
                BlankColumn = dto.BlankColumn,
                BlankColumn2 = dto.BlankColumn2,
                BankAccountName = dto.BankAccountName,
                ClientId = dto.ClientId,
            };
            // The lambda captures entity, so every link shares the same parent line. Unlike the
            // EGL and QUAVAVAN claim links, these links get only the Line navigation and no LineId
            // value. With a null DTO list, the line gets an empty list.
            entity.LineClaims = dto.LineClaims?.Select(link => new DirectCreditScheduleReportLineClaimEntity()
            {
                Id = link.Id,
                ClaimId = link.ClaimId,
                Line = entity
            }).ToList() ?? new List<DirectCreditScheduleReportLineClaimEntity>();
            return entity;
        }

        /// <summary>
        /// Maps a setup fee line the same way as a direct credit schedule line: scalar copy first,
        /// then claim links that refer back to this line.
        /// </summary>
        private static SetupFeeReportLineEntity MapSetupFeeLine(SetupFeeReportLine dto)
        {
            var entity = new SetupFeeReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                FullName = dto.FullName,
                ServiceType = dto.ServiceType,
                Start = dto.Start,
                End = dto.End,
                Amount = dto.Amount,
                ClientId = dto.ClientId,
            };
            // Each link copies its own Id and ClaimId, and only the Line navigation ties it to the
            // parent.
            entity.LineClaims = dto.LineClaims?.Select(link => new SetupFeeReportLineClaimEntity()
            {
                Id = link.Id,
                ClaimId = link.ClaimId,
                Line = entity
            }).ToList() ?? new List<SetupFeeReportLineClaimEntity>();
            return entity;
        }

        /// <summary>
        /// Maps an admin claim line with the same two-step pattern. AdminPercentage, WeeklyAmount
        /// and Weeks are copied as given; no amount is recomputed from them.
        /// </summary>
        private static AdminClaimReportLineEntity MapAdminClaimLine(AdminClaimReportLine dto)
        {
            var entity = new AdminClaimReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                FullName = dto.FullName,
                Start = dto.Start,
                End = dto.End,
                Amount = dto.Amount,
                AdminPercentage = dto.AdminPercentage,
                WeeklyAmount = dto.WeeklyAmount,
                Weeks = dto.Weeks,
                ClientId = dto.ClientId,
            };
            // Claim links refer back to this line through Line only, as in the other claim-link
            // mappings in this class.
            entity.LineClaims = dto.LineClaims?.Select(link => new AdminClaimReportLineClaimEntity()
            {
                Id = link.Id,
                ClaimId = link.ClaimId,
                Line = entity
            }).ToList() ?? new List<AdminClaimReportLineClaimEntity>();
            return entity;
        }

        /// <summary>
        /// Support claim lines are the only lines whose links go two levels deep: line, then claim,
        /// then appointment. Every hour and cost pair is copied as given, with no totals derived.
        /// </summary>
        private static SupportClaimReportLineEntity MapSupportClaimLine(SupportClaimReportLine dto)
        {
            var entity = new SupportClaimReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                FullName = dto.FullName,
                Start = dto.Start,
                End = dto.End,
                FundingPurpose = dto.FundingPurpose,
                Amount = dto.Amount,
                SleepoverHours = dto.SleepoverHours,
                SleepoverCost = dto.SleepoverCost,
                DirectSupportHours = dto.DirectSupportHours,
                DirectSupportCost = dto.DirectSupportCost,
                Mileage = dto.Mileage,
                MileageCost = dto.MileageCost,
                ConsumablesCost = dto.ConsumablesCost,
                CoordinationHours = dto.CoordinationHours,
                CoordinationCost = dto.CoordinationCost,
                PublicHolidayHours = dto.PublicHolidayHours,
                PublicHolidayCost = dto.PublicHolidayCost,
                SetupFee = dto.SetupFee,
                Weeks = dto.Weeks,
                ClientId = dto.ClientId,
            };
            // A block lambda is used so that claimEntity exists as a variable before its
            // appointments are built. The appointment links need that reference for their
            // LineClaim back-link.
            entity.LineClaims = dto.LineClaims?.Select(link =>
            {
                var claimEntity = new SupportClaimReportLineClaimEntity()
                {
                    Id = link.Id,
                    ClaimId = link.ClaimId,
                    Line = entity
                };
                // Each appointment link stores the appointment DTO's Id as AppointmentId and
                // leaves its own Id unset. A null appointment list becomes an empty list.
                claimEntity.Appointments = link.Appointments?.Select(appt => new SupportClaimReportLineClaimAppointmentEntity()
                {
                    AppointmentId = appt.Id,
                    LineClaim = claimEntity
                }).ToList() ?? new List<SupportClaimReportLineClaimAppointmentEntity>();
                return claimEntity;
            }).ToList() ?? new List<SupportClaimReportLineClaimEntity>();
            return entity;
        }

        /// <summary>
        /// EGL lines delegate link creation to MapEGLLineClaim, which also fills LineId, unlike the
        /// inline links above.
        /// </summary>
        private static EGLInvoiceReportLineEntity MapEGLLine(EGLInvoiceReportLine dto)
        {
            var entity = new EGLInvoiceReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                InvId = dto.InvId,
                LineId = dto.LineId,
                NHINumber = dto.NHINumber,
                ClientName = dto.ClientName,
                ServiceDocumentId = dto.ServiceDocumentId,
                Start = dto.Start,
                End = dto.End,
                Amount = dto.Amount,
                IncludeInInvoice = dto.IncludeInInvoice,
                ClientId = dto.ClientId,
            };
            // Only the link's Id and ClaimId are passed on. The parent line supplies both LineId
            // and the Line navigation.
            entity.LineClaims = dto.LineClaims?.Select(link => MapEGLLineClaim(link.Id, link.ClaimId, entity)).ToList() ?? new List<EGLInvoiceReportLineClaimEntity>();
            return entity;
        }

        private static EGLInvoiceReportLineClaimEntity MapEGLLineClaim(int id, int claimId, EGLInvoiceReportLineEntity parentLine)
        {
            // LineId is read from parentLine.Id when this is called. By then the initializer has
            // already set it from the DTO, so it equals the line DTO's Id. Example: line Id 42
            // with link (Id 7, ClaimId 15) gives Id 7, ClaimId 15, LineId 42.
            return new EGLInvoiceReportLineClaimEntity()
            {
                Id = id,
                ClaimId = claimId,
                LineId = parentLine.Id,
                Line = parentLine,
            };
        }

        /// <summary>
        /// FFS lines link to appointments instead of claims. The planned-hours, timesheet-hours and
        /// RequiresCheck values are copied unchanged.
        /// </summary>
        private static FFSInvoiceReportLineEntity MapFFSLine(FFSInvoiceReportLine dto)
        {
            var entity = new FFSInvoiceReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                InvId = dto.InvId,
                LineId = dto.LineId,
                Name = dto.Name,
                NHI = dto.NHI,
                ServiceId = dto.ServiceId,
                Volume = dto.Volume,
                ServiceStart = dto.ServiceStart,
                ServiceEnd = dto.ServiceEnd,
                LineTotal = dto.LineTotal,
                WeeklyPlanned = dto.WeeklyPlanned,
                TimesheetHours = dto.TimesheetHours,
                RequiresCheck = dto.RequiresCheck,
                ClientId = dto.ClientId,
                IncludeInInvoice = dto.IncludeInInvoice,
            };
            // Each appointment link is built by MapLineAppointment from the link's Id and
            // AppointmentId plus this parent line. A null list becomes an empty list.
            entity.LineAppointments = dto.LineAppointments?.Select(link => MapLineAppointment(link.Id, link.AppointmentId, entity)).ToList() ?? new List<FFSInvoiceReportLineAppointmentEntity>();
            return entity;
        }

        private static FFSInvoiceReportLineAppointmentEntity MapLineAppointment(int id, int appointmentId, FFSInvoiceReportLineEntity parentLine)
        {
            // As with the claim helpers, LineId comes from the parent's already-assigned Id, and
            // Line holds the same parent object.
            return new FFSInvoiceReportLineAppointmentEntity()
            {
                Id = id,
                AppointmentId = appointmentId,
                LineId = parentLine.Id,
                Line = parentLine,
            };
        }

        /// <summary>
        /// This mapper is public, unlike the other line mappers. A QUAVAVAN line mapped directly
        /// through it gets no InvoiceReport back-reference; only MapInvoiceReport sets that.
        /// </summary>
        public static QUAVAVANInvoiceReportLineEntity MapQUAVAVANLine(QUAVAVANInvoiceReportLine dto)
        {
            // QUAVAVAN lines carry ServiceDocumentId in addition to the FFS-style fields, and they
            // link to claims rather than appointments.
            var entity = new QUAVAVANInvoiceReportLineEntity()
            {
                Id = dto.Id,
                InvoiceReportId = dto.InvoiceReportId,
                InvId = dto.InvId,
                LineId = dto.LineId,
                Name = dto.Name,
                NHI = dto.NHI,
                ServiceDocumentId = dto.ServiceDocumentId,
                ServiceId = dto.ServiceId,
                Volume = dto.Volume,
                ServiceStart = dto.ServiceStart,
                ServiceEnd = dto.ServiceEnd,
                LineTotal = dto.LineTotal,
                ClientId = dto.ClientId,
                IncludeInInvoice = dto.IncludeInInvoice,
            };
            // Claim links are built by MapLineClaim, whose name is general but which takes and
            // returns only QUAVAVAN types.
            entity.LineClaims = dto.LineClaims?.Select(link => MapLineClaim(link.Id, link.ClaimId, entity)).ToList() ?? new List<QUAVAVANInvoiceReportLineClaimEntity>();
            return entity;
        }

        private static QUAVAVANInvoiceReportLineClaimEntity MapLineClaim(int id, int claimId, QUAVAVANInvoiceReportLineEntity parentLine)
        {
            // LineId is taken from parentLine.Id, which the caller has already set from the DTO,
            // so link and line agree on the id.
            return new QUAVAVANInvoiceReportLineClaimEntity()
            {
                Id = id,
                ClaimId = claimId,
                LineId = parentLine.Id,
                Line = parentLine,
            };
        }

        /// <summary>
        /// A null document matches no type pattern, so it falls to default and throws rather than
        /// returning null. Any document subtype other than those listed also throws.
        /// </summary>
        public static DocumentEntity MapToEntity(Document document)
        {
            // Cases are tested top to bottom and the first matching type pattern wins. If one
            // listed type derived from another listed type, the earlier case would take it.
            switch (document)
            {
                case HazardDocument hazard:
                    return MapDocument(hazard);
                case ExpenseDocument expense:
                    return MapDocument(expense);
                case StaffReviewDocument review:
                    return MapDocument(review);
                case ServiceClaimDocument claim:
                    return MapDocument(claim);
                default:
                    throw new InvalidOperationException("Unknown document type");
            }
        }

        public static Document MapToDto(DocumentEntity entity)
        {
            // Only hazard and expense document entities map back to DTOs. Any other entity
            // subtype, and null, reaches default and throws, even though MapToEntity accepts four
            // document kinds.
            switch (entity)
            {
                case HazardDocumentEntity hazard:
                    return MapDocument(hazard);
                case ExpenseDocumentEntity expense:
                    return MapDocument(expense);
                default:
                    throw new InvalidOperationException("Unknown document entity type");
            }
        }

        public static FormsEntity MapToEntity(Forms form)
        {
            // Four form subtypes are handled. A null form or any other subtype matches no pattern
            // and throws.
            switch (form)
            {
                case IncidentForm incident:
                    var inc = MapIncidentForm(incident);
                    return inc;
                case LeaveForm leave:
                    return MapLeaveForm(leave);
                case HazardReportForm hazardReport:
                    return MapHazardReportForm(hazardReport);
                case EmployeeAccidentForm employeeAccident:
                    var acc = MapEmployeeAccidentForm(employeeAccident);
                    return acc;
                default:
                    throw new InvalidOperationException("Unknown form type");
            }
        }

        public static Forms MapToDto(FormsEntity entity)
        {
            // This mirrors the entity direction case for case, dispatching to the entity-to-DTO
            // overloads of the same four form mappers. Null also falls to default and throws.
            switch (entity)
            {
                case IncidentFormEntity incident:
                    var inc = MapIncidentForm(incident);
                    return inc;
                case LeaveFormEntity leave:
                    return MapLeaveForm(leave);
                case HazardReportFormEntity hazardReport:
                    return MapHazardReportForm(hazardReport);
                case EmployeeAccidentFormEntity employeeAccident:
                    return MapEmployeeAccidentForm(employeeAccident);
                default:
                    throw new InvalidOperationException("Unknown entity type");
            }
        }

        /// <summary>
        /// The log entry is read without a null check, so a null argument throws a
        /// NullReferenceException at the first field access. Seven fields are copied as they are.
        /// </summary>
        public static LogEntryEntity MapLogEntry(LogEntry logEntry)
        {
            return new LogEntryEntity()
            {
                Timestamp = logEntry.Timestamp,
                Level = logEntry.Level,
                Message = logEntry.Message,
                Exception = logEntry.Exception,
                SessionId = logEntry.SessionId,
                SourceContext = logEntry.SourceContext,
                UserId = logEntry.UserId,
            };
        }

        public static LeaveDate MapLeaveDate(LeaveDateEntity leaveDate)
        {
            // A null leave date yields null, so callers can map optional leave dates directly.
            if (leaveDate != null)
            {
                // The nested user is mapped through MapUser with a null second argument and seven
                // false flags; the flags themselves have no effect in this method. UserId is
                // copied separately from the entity, so it stays set even if User maps to null.
                return new LeaveDate()
                {
                    Id = leaveDate.Id,
                    StartDate = leaveDate.StartDate,
                    EndDate = leaveDate.EndDate,
                    LeaveType = leaveDate.LeaveType,
                    User = MapUser(leaveDate.User, null, false, false, false, false, false, false, false),
                    UserId = leaveDate.UserId,
                };
            }
            // Reached only when leaveDate is null.
            return null;
        }
    }
}

/*
 * Reads billing, appointment and service-line data through ReportingRepository and copies each
 * result into the service's contract entity types, and writes appointment and pattern changes
 * back. Each read passes Pipe.GetValueOf a lambda that builds a repository on the target it is
 * given, then projects every row into new entities, so only the fields assigned here reach
 * callers. The Select projections are deferred, so the mapping runs when the caller enumerates the
 * result. Writes go through Pipe.Transact after the incoming appointments are reduced to ids or
 * pattern ids. GetAppointmentsGrouped reuses GetProcessingAppointments rather than querying on its
 * own.
 */
using Raldalio.Data.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Entity.Service;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Extensions;
using Raldalio.WCF.Contracts;
using Pipe = Raldalio.Data.Helpers.Pipe;
using Raldalio.Data.Services.ReportingService;
using Raldalio.Shared.Enums.Appointments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <inheritdoc />
        public IEnumerable<UserEntity> GetBillable()
            => Pipe.GetValueOf(target => new ReportingRepository(target).GetBillable())
                  .Select(u => new UserEntity
                  {
                      Id = u.Id,
                      UserId = u.UserId,
                      FirstName = u.FirstName,
                      LastName = u.LastName,
                      ServiceLines = u.ServiceLines.Select(sl => new ServiceLineEntity
                      {
                          Id = sl.Id,
                          Start = sl.Start,
                          End = sl.End,
                          ServiceTypeId = sl.ServiceTypeId,
                          ServiceType = new ServiceTypeEntity
                          {
                              Id = sl.ServiceType.Id,
                              Code = sl.ServiceType.Code,
                              Name = sl.ServiceType.Name,
                              InvoicingType = sl.ServiceType.InvoicingType,
                              Rate = sl.ServiceType.Rate
                          },
                          ServiceDocuments = sl.ServiceDocuments.Select(doc => new ServiceDocumentEntity
                          {
                              Id = doc.Id,
                              StartDate = doc.StartDate,
                              EndDate = doc.EndDate,
                              ReceiveDate = doc.ReceiveDate,
                              WeeklyHours = doc.WeeklyHours,
                              DocumentType = doc.DocumentType
                          }).ToList()
                      }).ToList()
                  });

        /// <inheritdoc />
        public IEnumerable<AppointmentEntity> GetRecurrenceAppointments(int id)
            => Pipe.GetValueOf(target => new ReportingRepository(target).GetRecurrenceAppointments(id))
                  .Select(a => new AppointmentEntity
                  {
                      Id = a.Id,
                      ServiceLineId = a.ServiceLineId,
                      ClientId = a.ClientId,
                      Start = a.Start,
                      End = a.End,
                      Status = a.Status,
                      RecurrenceType = a.RecurrenceType,
                      ProcessingStatus = a.ProcessingStatus,
                      RecurrenceInfo = a.RecurrenceInfo,
                      RecurrenceIndex = a.RecurrenceIndex,
                      RecurrenceId = a.RecurrenceId,
                      PatternId = a.PatternId,
                      AppointmentType = new AppointmentTypeEntity
                      {
                          Id = a.AppointmentTypeId,
                          Type = a.AppointmentTypeType
                      }
                  });

        /// <inheritdoc />
        public void UpdateAppointmentStatus(IEnumerable<AppointmentEntity> appointments)
        {
            // target.With applies this to each incoming appointment, matching the stored event by
            // Id; an Id with no stored event throws a plain Exception instead of being skipped.
            static void update(EventDbContext context, AppointmentEntity appointment)
            {
                var _appointment = context.Event.FirstOrDefault(a => a.Id == appointment.Id) ?? throw new Exception("Appointment not found!");
                // Only Status is copied; ProcessingStatus, times and every other field on the
                // incoming entity are ignored.
                _appointment.Status = appointment.Status;
            }

            // The whole sequence and the update function go to a single target.With call inside
            // one Pipe.Transact call.
            Pipe.Transact(target => target.With(update, appointments));
        }

        /// <inheritdoc />
        public void UpdateAppointmentProcessingStatus(IEnumerable<AppointmentEntity> appointments)
        {
            // Every appointment that passes the filter gets Success, whatever the caller set on
            // the entity.
            const AppointmentProcessingStatus newStatus = AppointmentProcessingStatus.Success;
            // Appointments not in Processing are dropped, so an entry already marked Success or
            // any other status is never rewritten.
            static bool filter(AppointmentEntity a) => a.ProcessingStatus == AppointmentProcessingStatus.Processing;
            static int selector(AppointmentEntity a) => a.Id;
            // Ids are sent as parenthesised strings, for example 42 becomes "(42)".
            static string stringifier(int id) => $"({id})";

            // The query is deferred and is first enumerated when the repository consumes it inside
            // Pipe.Transact, so the caller's sequence is read at that point.
            var ids = appointments.Where(filter).Select(selector).Select(stringifier);

            Pipe.Transact(target => new ReportingRepository(target).UpdateAppointmentProcessingStatus(ids, newStatus));
        }

        /// <inheritdoc />
        public IEnumerable<AppointmentEntity> GetProcessingAppointments()
        {
            // ServiceLineId, RecurrenceType, RecurrenceInfo and AppointmentType are not copied, so
            // they keep their defaults on the returned entities.
            AppointmentEntity selector(GetProcessingAppointmentsResult a) => new()
            {
                Id = a.Id,
                PatternId = a.PatternId,
                RecurrenceId = a.RecurrenceId,
                RecurrenceIndex = a.RecurrenceIndex,
                Start = a.Start,
                End = a.End,
                Status = a.Status,
                ProcessingStatus = a.ProcessingStatus,
                ClientId = a.ClientId
            };

            // Unlike GetReportAppointments, this method always passes null as the status argument.
            AppointmentProcessingStatus? processingStatus = null;
            var models = Pipe.GetValueOf(target => new ReportingRepository(target).GetProcessingAppointments(processingStatus));
            // One-off appointments (no PatternId) are kept, but a patterned row is kept only if
            // IsFirstAppointment is set. For example, if pattern 7 has three rows and only the
            // first is flagged, pattern 7 yields one entity.
            return models.Where(m => !m.PatternId.HasValue || m.IsFirstAppointment).Select(selector);
        }

        /// <inheritdoc />
        public IEnumerable<AppointmentEntity> GetReportAppointments(AppointmentProcessingStatus processingStatus)
        {
            // This mapping is the same as the one in GetProcessingAppointments, so a field added
            // to one should be added to the other.
            AppointmentEntity selector(GetProcessingAppointmentsResult a) => new()
            {
                Id = a.Id,
                PatternId = a.PatternId,
                RecurrenceId = a.RecurrenceId,
                RecurrenceIndex = a.RecurrenceIndex,
                Start = a.Start,
                End = a.End,
                Status = a.Status,
                ProcessingStatus = a.ProcessingStatus,
                ClientId = a.ClientId
            };

            var models = Pipe.GetValueOf(target => new ReportingRepository(target).GetProcessingAppointments(processingStatus));
            // There is no first-occurrence filter here, so every row the repository returns for
            // the status is mapped, including each row of a pattern.
            return models.Select(selector);
        }

        /// <inheritdoc />
        public void ActivatePatterns(int[] patternIds)
            => Pipe.Transact(work => work.Events.Patterns.Activate(patternIds));

        /// <inheritdoc />
        public void UpdatePatternLastReport(IEnumerable<AppointmentEntity> appointments)
        {
            // PatternId.Value throws InvalidOperationException for an appointment with no pattern,
            // so callers must pass only patterned appointments.
            static int selector(AppointmentEntity a) => a.PatternId.Value;

            // There is no Distinct, so a pattern shared by several appointments appears once per
            // appointment in the array. ToArray reads the sequence before the transaction starts.
            var patternIds = appointments.Select(selector).ToArray();
            Pipe.Transact(work => work.Events.Patterns.UpdatePatternLastReport(patternIds));
        }

        /// <inheritdoc />
        public Dictionary<int, List<AppointmentEntity>> GetAppointmentsGrouped()
        {
            // Only entries that carry a PatternId are grouped. GetProcessingAppointments also
            // returns one-off appointments with no PatternId, and those are left out.
            var appointments = GetProcessingAppointments();
            // Appointments are grouped by pattern id. For example, PatternIds 3, 3 and 5 give {3:
            // [a, b], 5: [c]}. An empty input gives an empty dictionary.
            return appointments.Where(a => a.PatternId.HasValue)
                               .GroupBy(a => a.PatternId.Value)
                               .ToDictionary(g => g.Key, g => g.ToList());
        }


        /// <summary>
        /// The appointments are used only for their ClientId. Only clients with at least one
        /// service line are returned, and only their id and name fields are filled.
        /// </summary>
        public IEnumerable<UserEntity> GetRecurrencesWithServices(IEnumerable<AppointmentEntity> appointments)
        {
            // ClientId is nullable; nulls are dropped and repeats removed, and the values stay
            // int?. The query is deferred until the repository enumerates it.
            var clientIds = appointments.Select(a => a.ClientId)
                        .Where(id => id.HasValue)
                        .Distinct();

            // ServiceLines are read only for the Any check and are not copied to the result.
            return Pipe.GetValueOf(work => new ReportingRepository(work).GetBillable(clientIds))
                .Where(u => u.ServiceLines.Any())
                .Select(u => new UserEntity
                {
                    Id = u.Id,
                    UserId = u.UserId,
                    FirstName = u.FirstName,
                    LastName = u.LastName
                });
        }

        /// <inheritdoc />
        public IEnumerable<ServiceLineEntity> GetServiceLinesForClient(int userId)
        {
            // ServiceType carries only Code, Rate and InvoicingType, and Funding carries only
            // Accrual. Unlike GetBillable, documents carry no WeeklyHours or DocumentType but do
            // carry their claims. A claim's PaymentInformation, and that record's Contractor,
            // become null when missing in the source. Stored numeric codes are cast to
            // FundingPurpose, ClaimInvoiceStatus and UserType.
            return Pipe.GetValueOf(target => new ReportingRepository(target).GetServiceLinesForClient(userId))
                .Select(sl => new ServiceLineEntity
                {
                    Id = sl.Id,
                    Start = sl.Start,
                    End = sl.End,
                    ServiceType = new ServiceTypeEntity
                    {
                        Code = sl.ServiceType.Code,
                        Rate = sl.ServiceType.Rate,
                        InvoicingType = sl.ServiceType.InvoicingType
                    },
                    Funding = new ServiceLineFundingEntity
                    {
                        Accrual = sl.Funding.Accrual
                    },
                    ServiceDocuments = sl.Documents.Select(doc => new ServiceDocumentEntity
                    {
                        Id = doc.Id,
                        ReceiveDate = doc.ReceiveDate,
                        StartDate = doc.StartDate,
                        EndDate = doc.EndDate,
                        Claims = doc.Claims.Select(c => new ServiceClaimEntity
                        {
                            Id = c.Id,
                            ServiceDocumentId = c.ServiceDocumentId,
                            Status = c.Status,
                            Date = c.Date,
                            DatePaid = c.DatePaid,
                            Amount = c.Amount,
                            AmountExcludeGST = c.AmountExcludeGST,
                            GST = c.GST,
                            PaymentInformation = c.PaymentInformation == null
                            ? null
                            : new PaymentInformationEntity
                            {
                                Id = c.PaymentInformation.Id,
                                Contractor = c.PaymentInformation.Contractor == null
                                ? null as UserEntity
                                : new UserEntity
                                {
                                    Id = c.PaymentInformation.Contractor.Id,
                                    FirstName = c.PaymentInformation.Contractor.FirstName,
                                    LastName = c.PaymentInformation.Contractor.LastName,
                                    CompanyName = c.PaymentInformation.Contractor.CompanyName,
                                    UserType = (Shared.Enums.User.UserType)c.PaymentInformation.Contractor.UserType,
                                }
                            },
                            PaymentInformationId = c.PaymentInformationId,
                            FundingPurpose = (FundingPurpose)c.FundingPurpose,
                            InvoiceStatus = (ClaimInvoiceStatus)c.InvoiceStatus,
                            ClaimStartDate = c.ClaimStartDate,
                            ClaimEndDate = c.ClaimEndDate
                        }).ToList()
                    }).ToList()
                });
        }
    }
}

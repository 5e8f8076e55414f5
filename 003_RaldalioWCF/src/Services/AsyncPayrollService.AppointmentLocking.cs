/*
 * Builds the list of appointments that are candidates for payroll locking. It takes the start of
 * the current week and a period from the lookup service, then queries for appointments inside that
 * window or with a Pattern recurrence type. Completed appointments of the Normal recurrence type
 * and appointments of test users are left out. Rows are projected into anonymous types in SQL,
 * then copied into Appointment objects in memory once the query has run.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using System.Collections.Generic;
using Raldalio.Data;
using Raldalio.Shared.Enums.User;
using Raldalio.Utilities;
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Linq;
using Raldalio.WCF.Contracts;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    public partial class AsyncPayrollService : IAsyncPayrollContract
    {
        /// <summary>
        /// Returns Appointment objects holding scalar fields plus the names and types of the
        /// related appointment type, client, staff and staff coordinator; other navigation
        /// properties stay unset.
        /// </summary>
        public async Task<List<Appointment>> GetAppointmentsForLockingAsync()
        {
            // Upper bound of the window: appointments starting after this Monday-based week start
            // are excluded.
            var startOfWeek = DateRangeUtilties.StartOfWeek(DateTime.Now, DayOfWeek.Monday);

            //Calcualte Current periodS
            LookupService lookupService = new LookupService();
            // The period is looked up for a date one month back, and its Start becomes the
            // window's lower bound; for example, a run in March passes a February date to the
            // lookup.
            var currentPeriod = lookupService.GetCurrentPeriod(DateTime.Now.AddMonths(-1));

            //Gather Appointments
            using (RaldalioDevDB _cxt = DbContextFactory.Create())
            {
                // The date window applies only to non-Pattern rows, so Pattern appointments pass
                // whatever their dates. A Completed appointment is dropped only when its type is
                // also Normal. The null checks on Staff and Client let appointments without them
                // through the test-user filter. The Select limits the SQL to the listed columns,
                // and the nested null checks keep missing related rows null instead of yielding
                // empty objects.
                var appointments = await _cxt.Appointments.Where(p => ((p.End >= currentPeriod.Start && p.Start <= startOfWeek) || p.RecurrenceType == RecurrenceType.Pattern) && !(p.Status == AppointmentStatus.Completed && p.RecurrenceType == RecurrenceType.Normal) && !((p.Staff != null && p.Staff.IsTestUser) || (p.Client != null && p.Client.IsTestUser))).Select(p => new
                {
                    p.Id,
                    p.Start,
                    p.End,
                    p.Status,
                    p.ProcessingStatus,
                    p.OriginalOccurenceStart,
                    p.OriginalOccerenceEnd,
                    p.UsedHopCard,
                    p.CorrectMedicationTakenByClient,
                    p.MedicationTakenByClientComment,
                    p.Extras,
                    p.Note,
                    p.Location,
                    p.MileageNotes,
                    p.InternalNotes,
                    p.Mileage,
                    p.AppointmentTypeId,
                    p.ClientId,
                    p.StaffId,
                    p.ServiceLineId,
                    p.HistoryId,
                    p.RecurrenceInfo,
                    p.RecurrenceType,
                    p.RecurrenceIndex,
                    p.RecurrenceId,
                    p.PatternId,
                    AppointmentType = p.AppointmentType == null ? null : new { p.AppointmentType.Id, p.AppointmentType.Value, p.AppointmentType.Type },
                    Client = p.Client == null ? null : new { p.Client.Id, p.Client.FirstName, p.Client.LastName, p.Client.UserType, p.Client.CompanyName },
                    Staff = p.Staff == null ? null : new
                    {
                        p.Staff.Id,
                        p.Staff.FirstName,
                        p.Staff.LastName,
                        p.Staff.UserType,
                        p.Staff.CompanyName,
                        Coordinator = p.Staff.Parent == null ? null : new { p.Staff.ParentId, p.Staff.Parent.FirstName, p.Staff.Parent.LastName }
                    }
                }).ToListAsync();

                // LINQ to Entities cannot construct entity types inside a query, so the anonymous
                // rows are copied into Appointment objects here, after ToListAsync has run. The
                // context does not track these copies, and it is disposed when the using block
                // ends.
                return appointments.Select(x => new Appointment
                {
                    Id = x.Id,
                    Start = x.Start,
                    End = x.End,
                    Status = x.Status,
                    ProcessingStatus = x.ProcessingStatus,
                    OriginalOccurenceStart = x.OriginalOccurenceStart,
                    OriginalOccurenceEnd = x.OriginalOccerenceEnd,
                    UsedHopCard = x.UsedHopCard,
                    CorrectMedicationTakenByClient = x.CorrectMedicationTakenByClient,
                    MedicationTakenByClientComment = x.MedicationTakenByClientComment,
                    Extras = x.Extras,
                    Note = x.Note,
                    Location = x.Location,
                    MileageNotes = x.MileageNotes,
                    InternalNotes = x.InternalNotes,
                    Mileage = x.Mileage,
                    AppointmentTypeId = x.AppointmentTypeId,
                    ClientId = x.ClientId,
                    StaffId = x.StaffId,
                    ServiceLineId = x.ServiceLineId,
                    HistoryId = x.HistoryId,
                    RecurrenceInfo = x.RecurrenceInfo,
                    RecurrenceType = x.RecurrenceType,
                    RecurrenceIndex = x.RecurrenceIndex,
                    RecurrenceId = x.RecurrenceId,
                    PatternId = x.PatternId,
                    AppointmentType = x.AppointmentType == null ? null : new AppointmentType { Id = x.AppointmentTypeId, Value = x.AppointmentType.Value, Type = x.AppointmentType.Type },
                    Client = x.Client == null ? null : new User { FirstName = x.Client.FirstName, LastName = x.Client.LastName, UserType = x.Client.UserType, CompanyName = x.Client.CompanyName },
                    Staff = x.Staff == null ? null : new User { FirstName = x.Staff.FirstName, LastName = x.Staff.LastName, UserType = x.Staff.UserType, CompanyName = x.Staff.CompanyName, Coordinator = x.Staff.Coordinator == null ? null : new User { FirstName = x.Staff.Coordinator.FirstName, LastName = x.Staff.Coordinator.LastName } }
                }).ToList();
            }
        }
    }
}

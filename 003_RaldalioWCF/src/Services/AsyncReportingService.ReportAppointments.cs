using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Diagnostics;
using Raldalio.Utilities;
using EntityState = System.Data.Entity.EntityState;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// IncludeExceptionDetailInFaults sends server exception details back to the client in faults,
    /// which this service's callers may see.
    /// </summary>
    public partial class AsyncReportingService : IAsyncReportingContract
    {

        

        /// <summary>
        /// An empty patternIds gives an empty dictionary. Every appointment selected has a
        /// PatternId, so PatternId.Value in the GroupBy cannot throw.
        /// </summary>
        public async Task<Dictionary<int, List<AppointmentEntity>>> GetRecurringAppointmentsByPatternIds(List<int> patternIds)
        {

            using (var db = DbContextFactory.Create())
            {
                // By default, Entity Framework tracks the changes made to data objects in the application context. 
                // To improve the performance of a query that returns data that will not be modified, you can use the 
                // AsNoTracking() inline function to prevent Entity Framework from tracking the object.
                // https://msdn.microsoft.com/en-us/library/system.data.entity.infrastructure.dbqueryextensions.asnotracking(v=vs.110).aspx

                db.Configuration.AutoDetectChangesEnabled = false;

                // 1. Start with a query from db.Appointments.AsNoTracking()
                var list = await db.Appointments.AsNoTracking()

                    // filter on only those with a PatternId, not cancelled and whose type is appointment
                    .Where(a => a.PatternId != null
                        && patternIds.Contains(a.PatternId.Value)
                        && a.RecurrenceType != RecurrenceType.Cancelled
                        && a.RecurrenceType != RecurrenceType.Exception)

                    // Select a new anonymous appointment definition that doesn't include the Notes field
                    .Select(a => new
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
                    }).ToListAsync();

                // convert anonymous type to AppointmentEntity type
                var entityList = list.Select(a => new AppointmentEntity()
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
                })
                .ToList();

                // Change tracking is switched back on by hand, so an exception in the query above
                // skips this line; the context is disposed at the end of the using block either
                // way.
                db.Configuration.AutoDetectChangesEnabled = true;

                // group into a dictionary based on the pattern id.  Put them on the server rather than loading them all on the client, 
                // and then sorting them into columns.
                var dictionary = entityList
                    .GroupBy(a => a.PatternId.Value)
                    .ToDictionary(g => g.Key, g => g.ToList());

                return dictionary;

            }

        }


        /// <summary>
        /// The services flag makes the conversion copy each appointment's Services; unlike the
        /// location report, this path neither trims the date range nor drops orphan recurrences.
        /// </summary>
        public Task<List<AppointmentEntity>> GetServicesAppointmentsForReport(List<int> serviceLineIds, DateTime start, DateTime end)
        {

            return GetAppointmentsForReport(serviceLineIds, start, end, true);
        }

        public async Task<List<AppointmentEntity>> GetLocationAppointmentsForReport(List<int> serviceLineIds, DateTime start, DateTime end)
        {
            //limit the length of time to 1 year. 
            var difference = end - start;

            // TimeSpan.Days counts whole days only, so a range of 360 days and 23 hours is not
            // trimmed; a range from 1 Jan to 1 Mar next year (425 days) is cut to start plus 360
            // days.
            if (difference.Days > 360) //365 normally - giving a month leeway just in case.
            {
                end = start.AddDays(360);
            }

            // get all the appointments now
            var list = await GetAppointmentsForReport(serviceLineIds, start, end, false);

            using (var db = DbContextFactory.Create())
            {
                // Deal with recurring appointments that need to be part of the data but are excluded by the query

                var recurringPatternIds =
                    (
                        from app in db.AppointmentServices.AsNoTracking()
                        where serviceLineIds.Contains(app.ServiceLineId)
                        select app.PatternId)
                        .Distinct();

                // ToList runs the distinct pattern-id query and the sub-appointment lookup while
                // db is still open; without it the query would be enumerated after the context is
                // disposed.
                var sub = GetAppointmentsFromSubAppointments(recurringPatternIds).ToList();

                // The lock serialises every write to list's items, so this loop gains no parallel
                // speed over a plain foreach; it only keeps concurrent writes from interleaving.
                Parallel.ForEach(sub, app =>
                {
                    lock (this)
                    {
                        // Only entries already in list whose PatternId matches this pattern's id
                        // are updated; several sub entries for the same pattern overwrite each
                        // other, so the last one processed wins and the order under
                        // Parallel.ForEach is not fixed.
                        foreach (var la in list.Where(l => l.PatternId == app.PatternId))
                        {
                            la.RecurrenceId = app.RecurrenceId;
                        }
                    }
                }
                );
            }

            // Must run GetAppointmentsFromSubAppointments first to ensure that all recurrences are set.
            list.RemoveAll(a => a.RecurrenceId == null && a.PatternId.HasValue);

            return list;

        }




        private async Task<List<AppointmentEntity>> GetAppointmentsForReport(List<int> serviceLineIds, DateTime start, DateTime end, bool includeServices)
        {
            using (var db = DbContextFactory.Create())
            {

                // Entity Framework tuning as per 
                // https://msdn.microsoft.com/en-gb/library/dn574799(v=vs.113).aspx#_Toc395533653

                db.Configuration.AutoDetectChangesEnabled = false;


                // DateTime.Now times only the await on ToListAsync and the result is only written
                // with Debug.WriteLine, so it shows nothing in a release build.
                var dbStart = DateTime.Now;

                // The date filter keeps appointments lying fully inside start..end or fully
                // covering it; one that starts before start and ends inside the range, or starts
                // inside and ends after end, is left out.
                var list = await (from app in db.Appointments.AsNoTracking()
                                  where app.RecurrenceType != RecurrenceType.Cancelled
                                  && app.RecurrenceType != RecurrenceType.Exception
                                  && (
                                            (app.Start >= start && app.End <= end)
                                        || (app.Start <= start && app.End >= end)
                                        )

                                  && (app.Services.Any(s => serviceLineIds.Contains(s.ServiceLineId)) || app.Locations.Any(l => serviceLineIds.Contains(l.LocationId)))
                                  select new bg<int, int?, int?, DateTime, DateTime, AppointmentStatus, RecurrenceType, AppointmentProcessingStatus, string, int, string, int?, int, SubAppointmentType>
                                  {
                                      Id = app.Id,
                                      PatternId = app.PatternId,
                                      RecurrenceId = app.RecurrenceId,
                                      Start = app.Start,
                                      End = app.End,
                                      Status = app.Status,
                                      Type = app.RecurrenceType,
                                      ProcessingStatus = app.ProcessingStatus,
                                      Notes = app.Notes,
                                      ClientId = app.Client.Id,
                                      TherapistId = app.TherapistId,
                                      ClientRoomId = app.RoomId,
                                      SubAppointmentType = app.SubAppointmentType
                                  }).ToListAsync();


                var dbEnd = DateTime.Now;

                var timeSpan = dbEnd - dbStart;

                Debug.WriteLine(this.GetType().GetNameWithoutGenericArity() + " - GetAppointmentsForReport - DB Query: " + timeSpan.TotalMilliseconds + "ms");

                var listStart = DateTime.Now;


                if (includeServices)
                {

                    // convert bg<..> type into a bi<..>.
                    var list3 = list.Select(a => new bi<int, int?, int?, DateTime, DateTime, AppointmentStatus, AppointmentProcessingStatus, string, int, string, string, int, int?, SubAppointmentType?, RecurrenceType?, bool>
                    {
                        Id = a.Id,
                        PatternId = a.PatternId,
                        RecurrenceId = a.RecurrenceId,

                        Start = a.Start,
                        End = a.End,
                        Status = a.Status,

                        RecurrenceType = a.Type,

                        ProcessingStatus = a.ProcessingStatus,
                        Notes = a.Notes,
                        ClientId = a.ClientId,
                        TherapistId = a.TherapistId,
                        ClientRoomId = a.ClientRoomId,
                        SubAppointmentType = a.SubAppointmentType
                    }).ToList();

                    // convert Data object bi<..> to CommonEntity all in parallel
                    var bag2 = new List<AppointmentEntity>();

                    // bag2 is a plain List and not thread-safe, so every Add has to stay inside
                    // the lock; because items are added in whatever order the workers finish,
                    // bag2's order is not the query's order.
                    Parallel.ForEach(list3, app =>
                    {
                        var at = app.ToEntity();
                        // lock (this) is safe to rely on here only because PerCall instancing
                        // gives each call its own service object, so concurrent requests do not
                        // share this lock.
                        lock (this)
                        {
                            at.Services = app.Services;
                            at.RecurrenceType = app.RecurrenceType;
                            bag2.Add(at);
                        }
                    });

                    return bag2;
                }
                else
                {

                    // convert bg<..> type into a bf<..>.
                    var list3 = list.Select(a => new bf<int, int?, int?, DateTime, DateTime, AppointmentStatus, AppointmentProcessingStatus, string, int, string, int, SubAppointmentType?, RecurrenceType?, int>
                    {
                        Id = a.Id,
                        PatternId = a.PatternId,
                        RecurrenceId = a.RecurrenceId,

                        Start = a.Start,
                        End = a.End,
                        Status = a.Status,
                        RecurrenceType = a.Type,

                        ProcessingStatus = a.ProcessingStatus,
                        Notes = a.Notes,
                        ClientId = a.ClientId,
                        TherapistId = a.TherapistId,
                        ClientRoomId = a.ClientRoomId,
                        SubAppointmentType = a.SubAppointmentType
                    }).ToList();

                    var listEnd = DateTime.Now;

                    var timeSpanList = listEnd - listStart;

                    Debug.WriteLine(this.GetType().GetNameWithoutGenericArity() + " - GetAppointmentsForReport - list3 conversion: " + timeSpanList.TotalMilliseconds + "ms");


                    var parallelStart = DateTime.Now;
                    // convert Data object bf<..> to CommonEntity all in parallel
                    var bag2 = new List<AppointmentEntity>();

                    // Same conversion as the services branch, but Services is not copied, so
                    // entities returned for a location report carry no service lines from this
                    // step.
                    Parallel.ForEach(list3, app =>
                    {
                        var at = app.ToEntity();
                        lock (this)
                        {
                            at.RecurrenceType = app.RecurrenceType;
                            bag2.Add(at);
                        }
                    });


                    var parallelEnd = DateTime.Now;

                    var parallaelTimeSpan = parallelEnd - parallelStart;

                    Debug.WriteLine(this.GetType().GetNameWithoutGenericArity() + " - GetAppointmentsForReport - Entity conversion: " + parallaelTimeSpan.TotalMilliseconds + "ms");

                    return bag2;
                }


            }
        }

        /// <summary>
        /// A null filter or an empty result gives an empty list; the 500 ms wait still applies, so
        /// every call takes at least half a second.
        /// </summary>
        public async Task<List<InvoiceReport>> GetInvoiceReport(InvoiceReportDataFilter f)
        {

            List<InvoiceReport> list = new List<InvoiceReport>();

            using (var db = DbContextFactory.Create())
            {

                var builder = Builders.Invoice;

                var invoices = builder.GetInvoices(db, f)
                     .Select(i => new
                     {
                         id = i.Id,
                         clientName = i.Client.LastName + " " + i.Client.FirstName,
                         total = i.Total,
                         status = i.Status,
                         invoiceNumber = i.InvoiceNumber,
                         date = i.Date
                     });



                // Task.WhenAll wraps a single query here, so multi always has exactly one element,
                // read as multi[0].
                var multi = await Task.WhenAll(
                    invoices.ToListAsync()
                    );


                // InvoiceNumber.Value throws InvalidOperationException if any invoice returned by
                // the filter has no number, and the whole report then fails.
                list = multi[0].Select(i => new InvoiceReport
                {
                    Id = i.id,
                    Client = i.clientName,
                    Total = i.total,
                    Status = i.status,
                    InvoiceNumber = i.invoiceNumber.Value,//invoice number is always returned.  This happens when the invoice is queried using their unique  business codes.
                    Date = i.date
                }).ToList();

            // A lot of this is being called from Loaded / Selected events in the client, and they Stop loads happening prior to the invoices
            // This is a problem because subsequent loads end up returning invoices for previous date filters.  So set an arbitrary delay
            // to prevent this from occuring.
            await Task.Delay(500);
        }

          
            return list;
        }

    }
}

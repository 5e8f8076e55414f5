/*
 * Builds a report list of non-test clients who have at least one reportable clocked-in appointment
 * starting on or before a given time, together with their clocked-in service lines and those
 * lines' documents. One async method runs two queries on a single context. The first collects the
 * distinct client ids from qualifying appointments. The second loads those users into anonymous
 * shapes, and the method then copies them into entity objects in memory.
 */
using Raldalio.Entity.Entity;
using Raldalio.Data;
using Raldalio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using System.Data.Entity;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.Shared.Enums.Service;
using Raldalio.Entity;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <summary>
        /// The maximum bound is inclusive and has no lower bound, so appointments of any earlier
        /// date count. A client appears at most once, however many appointments qualify.
        /// </summary>
        public async Task<List<UserEntity>> RetrieveReportDataAsync(DateTime maximum)
        {
            // The context lives only for this call. The returned objects are built after both
            // queries finish, so they do not depend on it once it is disposed.
            using (var context = DbContextFactory.Create())
            {
                // An appointment counts only if it has a client, starts at or before maximum, and
                // is not cancelled. Its service type must be invoiced as clocked-in, and its
                // appointment type must carry the report flag. Distinct runs in the query, so ten
                // qualifying appointments for one client yield a single id.
                var clientIds = await context.Appointments
                    .Where(p => 
                        p.ClientId != null && 
                        p.Start <= maximum && 
                        p.Status != AppointmentStatus.Cancelled &&
                        p.ServiceLine.ServiceType.InvoicingType == InvoicingType.ClockedIn &&
                        p.AppointmentType.Type.HasFlag((Enum)SubAppointmentType.IsConsiderForReports)
                    )
                    .Select(p => p.ClientId.Value)
                    .Distinct()
                    .ToListAsync();

                // The local id list is used as a Contains filter inside the query. If no
                // appointment qualified, the list is empty and so is the result. Test users are
                // dropped here even when they have qualifying appointments. Service lines are
                // filtered again by clocked-in invoicing, but not by date. Their documents are all
                // loaded without filtering.
                var users = await context.Users
                    .AsNoTracking()
                    .Where(u => 
                        clientIds.Contains(u.Id) && 
                        !u.IsTestUser)
                    .Select(u => new
                    {
                        Id = u.Id,
                        UserId = u.UserId,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        ServiceLines = u.ServiceLines
                            .Where(sl => (int)sl.ServiceType.InvoicingType == (int)InvoicingType.ClockedIn)
                            .Select(sl => new
                            {
                                Id = sl.Id,
                                Start = sl.Start,
                                End = sl.End,
                                ServiceTypeId = sl.ServiceTypeId,
                                ServiceType = new
                                {
                                    Id = sl.ServiceType.Id,
                                    Code = sl.ServiceType.Code,
                                    Name = sl.ServiceType.Name,
                                    InvoicingType = sl.ServiceType.InvoicingType,
                                    Rate = sl.ServiceType.Rate
                                },
                                ServiceDocuments = sl.ServiceDocuments
                                    .Select(doc => new
                                    {
                                        Id = doc.Id,
                                        StartDate = doc.StartDate,
                                        EndDate = doc.EndDate,
                                        ReceiveDate = doc.ReceiveDate,
                                        WeeklyHours = doc.WeeklyHours,
                                        DocumentType = doc.DocumentType
                                    }).ToList()
                            }).ToList()
                    }).ToListAsync();

                // This projection runs over the already loaded list, so it is plain in-memory code
                // and makes no further database calls. It copies each field one to one into the
                // entity types.
                var userEntities = users
                    .Select(u => new UserEntity
                    {
                        Id = u.Id,
                        UserId = u.UserId,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        ServiceLines = u.ServiceLines
                            .Select(sl => new ServiceLineEntity()
                            {
                                Id = sl.Id,
                                Start = sl.Start,
                                End = sl.End,
                                ServiceTypeId = sl.ServiceTypeId,
                                ServiceType = new ServiceTypeEntity()
                                {
                                    Id = sl.ServiceType.Id,
                                    Code = sl.ServiceType.Code,
                                    Name = sl.ServiceType.Name,
                                    InvoicingType = sl.ServiceType.InvoicingType,
                                    Rate = sl.ServiceType.Rate
                                },
                                ServiceDocuments = sl.ServiceDocuments
                                    .Select(doc => new ServiceDocumentEntity()
                                    {
                                        Id = doc.Id,
                                        StartDate = doc.StartDate,
                                        EndDate = doc.EndDate,
                                        ReceiveDate = doc.ReceiveDate,
                                        WeeklyHours = doc.WeeklyHours,
                                        DocumentType = doc.DocumentType
                                    }).ToList()
                            }).ToList()
                    }).ToList();

                // The order of users and service lines is whatever the database returned, because
                // neither query sorts.
                return userEntities;
            }
        }
    }
}

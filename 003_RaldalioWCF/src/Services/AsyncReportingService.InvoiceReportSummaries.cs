/*
 * Returns the invoice report summaries for one history type, newest first, each with a reduced
 * view of its user. The database query selects only the summary columns and a few user fields into
 * an anonymous shape, so no full report rows or line collections are loaded. The in-memory step
 * then copies that shape into InvoiceReport and User objects and leaves every line collection
 * null.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Shared.Enums.User;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using System.Data.Entity;
using System.Linq;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
    /// <summary>
    ///     A class for interacting with asynchronous reports
    /// </summary>
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <summary>
        ///     Gets the list of invoice reports for a given <paramref name="type"/>
        /// </summary>
        /// <param name="type"><see cref="HistoryType"/></param>
        public async Task<List<InvoiceReport>> GetInvoiceReportSummariesAsync(HistoryType type)
        {
            // The context is disposed when the method returns, so all data is read into memory
            // inside this block and no lazy loading happens afterwards.
            using (var context = DbContextFactory.Create())
            {
                // Both sides are cast to int so the enum filter is a plain integer comparison. The
                // user Id is cast to int? so a report with no user yields null instead of a failed
                // read. When no report matches, the list is empty.
                var reports = await context.InvoiceReports
                    .Where(r => (int)r.HistoryType == (int)type)
                    .OrderByDescending(r => r.Date)
                    .Select(r => new
                    {
                        r.Id,
                        r.Name,
                        r.Date,
                        r.ReportType,
                        r.UserId,
                        r.GST,
                        r.InvBegin,
                        r.InvDate,
                        r.InvEnd,
                        r.InvId,
                        r.InvTotal,
                        r.Provider,
                        r.Total,
                        r.HistoryType,
                        User = r.User == null ? null : new
                        {
                            Id = (int?)r.User.Id,
                            r.User.FirstName,
                            r.User.LastName,
                            r.User.UserType,
                            r.User.CompanyName
                        }
                    })
                    .ToListAsync();

                // Entity Framework cannot construct mapped entity types inside a LINQ to Entities
                // query, so they are built here in memory. The line collections are set to null so
                // callers get summaries only, and Id ?? 0 turns the nullable Id back into an int.
                return reports
                    .Select(r => new InvoiceReport
                    {
                        Id = r.Id,
                        Name = r.Name,
                        Date = r.Date,
                        ReportType = r.ReportType,
                        UserId = r.UserId,
                        GST = r.GST,
                        InvBegin = r.InvBegin,
                        InvDate = r.InvDate,
                        InvEnd = r.InvEnd,
                        InvId = r.InvId,
                        InvTotal = r.InvTotal,
                        Provider = r.Provider,
                        Total = r.Total,
                        HistoryType = r.HistoryType,
                        User = r.User == null ? null : new User
                        {
                            Id = r.User.Id ?? 0,
                            FirstName = r.User.FirstName,
                            LastName = r.User.LastName,
                            UserType = r.User.UserType,
                            CompanyName = r.User.CompanyName
                        },
                        FFSLines = null,
                        QUAVAVANLines = null,
                        EGLLines = null,
                        AdminClaimLines = null,
                        SupportClaimLines = null,
                        DirectCreditScheduleLines = null,
                        SetupFeeLines = null
                    })
                    .ToList();
            }
        }
    }
}

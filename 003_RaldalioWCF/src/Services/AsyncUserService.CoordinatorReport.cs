/*
 * Builds report rows for one date: it finds the time period that contains the date, then loads the
 * users whose parent id is in the given list and who were not terminated before that period began.
 * A user whose role has the Financial flag yields one row per service line active on the date,
 * with incident counts, the latest note date and planned hours summed over the period. A user with
 * the HumanResources flag but not the Financial flag yields one staff row with accident counts and
 * the last review. If no period is found, the list comes back empty. The database context is
 * disposed when the method finishes.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.ReportingItems;
using Raldalio.Shared.Enums.Administration;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services;

public partial class AsyncUserService : IAsyncUserContract
{
    public async Task<List<CoordinatorReportItem>> GetCoordinatedServiceLinesAsync(List<Int32> ids, DateTime date)
    {
        List<CoordinatorReportItem> items = new List<CoordinatorReportItem>();
        IFormsContract fservice = new FormsService();
        ILookupContract lookups = new LookupService();
        IAsyncServiceContract sclient = new AsyncServiceManager();
        RaldalioDevDB database = DbContextFactory.Create();
        try
        {
            // If no period covers the date, no query runs and the empty list is returned.
            TimePeriod? period = lookups.GetTimePeriod(date);
            if (period != null)
            {
                // A null ParentId becomes -1, so a user without a parent matches only if -1 is in
                // ids. A null or DateTime.MinValue termination date counts as not terminated.
                List<UserEntity> coordinators = await database.Users.Include(p => p.Role).AsNoTracking().Where(p => ids.Contains(p.ParentId ?? -1) && (period.Start <= p.TerminationDate || p.TerminationDate == null || p.TerminationDate == DateTime.MinValue)).ToListAsync();
                foreach (UserEntity coordinator in coordinators)
                {
                    /* Get clients */
                    if (coordinator.Role.RoleType.HasFlag(RoleType.Financial))
                    {
                        List<ServiceLine> lines = await sclient.GetServiceLinesAsync(coordinator.Id, true, false);
                        var forms = await database.Forms.OfType<IncidentFormEntity>().Where(p => p.ClientId == coordinator.Id).Select(p => new { p.DateClosed }).ToListAsync();
                        // A DateClosed of DateTime.MinValue counts as open, and any other value
                        // counts as closed.
                        int open = forms.Count(p => p.DateClosed == DateTime.MinValue);
                        int closed = forms.Count(p => p.DateClosed != DateTime.MinValue);
                        // Only notes written by one of the ids are counted, so LastNote is the
                        // latest date among those notes, or MinValue if there are none.
                        List<ProgressNoteEntity> notes = await database.Notes.Where(p => p.UserId == coordinator.Id && ids.Contains(p.AuthorId)).ToListAsync();
                        foreach (ServiceLine line in lines)
                        {
                            // Both bounds are exclusive, so a line that starts or ends exactly on
                            // the date is skipped.
                            if (line.Start >= date || line.End <= date) { continue; }
                            CoordinatorReportItem item = new CoordinatorReportItem
                            {
                                Period = period, FullName = coordinator.FullName, IsStaff = false, Status = line.Status,
                                UserId = coordinator.Id, ServiceLineId = line.Id, LastNote = notes.Count > 0 ? notes.Max(p => p.Date) : DateTime.MinValue, ServiceType = line.ServiceType.Code,
                                OpenIncidents = open, ClosedIncidents = closed, LastPlan = line.LastPlanSubmitted, ServiceEnding = line.End
                            };
                            // The period is sampled every 7 days from its start. For example, a
                            // period from the 1st to the 28th is sampled on the 1st, 8th, 15th and
                            // 22nd, so a document of 10 weekly hours gives 40 planned hours.
                            for (DateTime agg = period.Start; agg <= period.End; agg = agg.AddDays(7D))
                            {
                                ServiceDocument? doc = line.GetCurrentServiceDocument(agg);
                                if (doc != null) { item.PlannedHours += doc.WeeklyHours; }
                            }
                            items.Add(item);
                        }
                    }
                    /* Get staff */
                    else if (coordinator.Role.RoleType.HasFlag(RoleType.HumanResources))
                    {
                        // This branch is reached only when the Financial flag is absent, so a role
                        // with both flags produces client rows only.
                        CoordinatorReportItem item = new CoordinatorReportItem();
                        item.Period = period;
                        item.UserId = coordinator.Id;
                        item.FullName = coordinator.FullName;
                        item.IsStaff = true;
                        /* Incidents */
                        var forms = await database.Forms.OfType<EmployeeAccidentFormEntity>().Where(p => p.UserId == coordinator.Id).Select(p => new { p.DateClosed }).ToListAsync();
                        item.OpenIncidents = forms.Count(p => p.DateClosed == DateTime.MinValue);
                        item.ClosedIncidents = forms.Count(p => p.DateClosed != DateTime.MinValue);
                        /* Reviews */
                        List<StaffReviewEntity> reviews = await database.StaffReviews.AsNoTracking().Where(p => p.UserId == coordinator.Id).ToListAsync();
                        if (reviews.Count > 0)
                        {
                            // This takes the final review in the order the query returned them.
                            StaffReviewEntity last = reviews.Last();
                            item.ReviewDate = last.ReviewDate;
                            item.ReviewType = last.ReviewType;
                        }
                        items.Add(item);
                    }
                }
            }
        }
        finally
        {
            // Disposal happens here even when a query throws, and the exception still propagates
            // to the caller.
            if (database != null) { database.Dispose(); }
        }
        return items;
    }
}

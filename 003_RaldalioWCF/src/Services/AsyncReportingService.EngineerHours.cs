/*
 * Builds a per-engineer report of engineer work-time entries whose ServiceTime falls in a date
 * range. A first query finds which engineers have such entries. A second query loads the active
 * ones among them, each with their entries, an invoiced-order count, the wage code and document
 * lines, all in one projection. The results are then mapped in memory into UserEntity and
 * EngineerEntity objects, with more queries per entry for the matching work-hours row and the post
 * codes. One context serves every query and is disposed when the method returns.
 */
using Raldalio.Data;
using Raldalio.Data.Extensions;
using Raldalio.Entity.Entity;
using Raldalio.Entity.ViewModel;
using Raldalio.Shared.Enums.Device;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.HelperClass.Request;
using Raldalio.Shared.HelperClass.Response;
using Raldalio.Utilities.HelperClass.Logging;
using Raldalio.Utilities.HelperClass.String;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
#pragma warning disable CS8625


    public partial class AsyncReportingService : IAsyncReportingContract
    {
        #region Engineers

        /// <summary>
        /// Both bounds are inclusive on ServiceTime, so an entry starting exactly at maximum is
        /// included. The method returns null, not an empty list, when the date guard fails; an
        /// empty list comes back when no engineer qualifies.
        /// </summary>
        public async Task<List<UserEntity>> FetchEngineerHoursData(DateTime minimum, DateTime maximum)
        {
            // The context is also handed to every UserEntity built below, so the returned objects
            // keep a reference to a context that is disposed once this block exits.
            using (RaldalioDevDB dbContext = new RaldalioDevDB())
            {
                // An unset DateTime has year 1, so a default bound fails this check and no query
                // runs.
                if (minimum.Year > 1820 && maximum.Year > 1820)
                {
                    // Collects each engineer ID once, so an engineer with several entries in the
                    // range is not repeated. Engineers with no engineer-time entry in the range
                    // never reach the report. The Contains call on this list below becomes an IN
                    // filter in the generated SQL.
                    List<int> EngineerIDs = await dbContext.JouDailyWorkHours.AsNoTracking()
                        .Where(t => t.IsEngineerTime == true)
                        .Where(t => t.ServiceTime >= minimum && t.ServiceTime <= maximum)
                        .Select(t => t.EngineerID)
                        .Distinct()
                        .ToListAsync();

                    // Inactive engineers are dropped here even if they have hours in the range.
                    // The whole projection, including the nested lists, runs as a single query.
                    // The invoiced-order count starts from the same four job-line filters as
                    // DocumentLineServices. It then keeps only lines whose document type is not
                    // warranty, has an engineer and has no route, and whose ParaLob has
                    // InvoicingType 1. For example, three lines that pass the filters, one of them
                    // on a warranty type, count as two.
                    var EngineerHours = await dbContext.Engineers.AsNoTracking()
                        .Where(t => t.IsActive == true)
                        .Where(t => EngineerIDs.Contains(t.EngineerID))
                        .Select(t => new
                        {
                            t.EngineerID,
                            t.EngineerNo,
                            t.Name,
                            t.ProviderNo,
                            TimeSpans = t.JouDailyWorkHours
                                .Where(w => w.IsEngineerTime == true)
                                .Where(w => w.ServiceTime >= minimum && w.ServiceTime <= maximum)
                                .Select(w => new
                                {
                                    EngineerID = w.EngineerID,
                                    ServiceTime = (DateTime)w.ServiceTime,
                                    TimeEnub = (DateTime)w.TimeEnub,
                                    InvoicedOrdersCount = w.JouLobs
                                        .Where(s => s.DeleteBySystem == false)
                                        .Where(s => s.IsVisitor == false)
                                        .Where(s => s.Companycode != 0)
                                        .Where(s => s.DocumentType == 0)
                                        .Select(s => s.ParaLobsDocumentType)
                                        .Where(s => s.IsWarranty == false && s.HasEngineer == true && s.HasRoute == false)
                                        .Select(s => s.ParaLob)
                                        .Where(s => s.InvoicingType == 1)
                                        .Count(),
                                    OurDailyWages = new
                                    {
                                        w.ParaOurDailyWagesCode.OurDailyWagesCodeID,
                                        w.ParaOurDailyWagesCode.Code,
                                        w.ParaOurDailyWagesCode.Description,
                                        w.ParaOurDailyWagesCode.InvoicingType,
                                        w.ParaOurDailyWagesCode.Price,
                                    },
                                    DocumentLineServices = w.JouLobs
                                        .Where(s => s.DeleteBySystem == false)
                                        .Where(s => s.IsVisitor == false)
                                        .Where(s => s.Companycode != 0)
                                        .Where(s => s.DocumentType == 0)
                                        .Select(s => new
                                        {
                                            s.DocumentLineID,
                                            s.DocumentDate,
                                            s.ServiceTime,
                                            s.TimeEnub,
                                            s.PPA,
                                            DocumentType = (DocumentType)s.DocumentType,
                                        })
                                        .ToList(),
                                })
                                .ToList(),
                        })
                        .ToListAsync();

                    // This mapping runs in memory but still queries the database. For each entry
                    // it makes one lookup for the tracked work-hours row, matched on engineer,
                    // start and end, which passes null to the constructor if none matches. It also
                    // makes three job-site queries, so round trips grow with the number of
                    // entries. A blank Name falls back to EngineerNo, so "  " with "E12" gives
                    // "E12". PostCodeStart and PostCodeEnd take the earliest and latest primary
                    // job-site zip codes inside the entry window. PostCodeMostSimilar groups zip
                    // codes ignoring leading zeros, so "01234" and "1234" share a group, and takes
                    // the first group without any ordering.
                    List<UserEntity> userEntities = EngineerHours.Select(d =>
                    new UserEntity(dbContext)
                    {
                        ProviderNo = d.ProviderNo,
                        Name = string.IsNullOrWhiteSpace(d.Name) == true ? d.EngineerNo : d.Name,
                        EngineerInfo = new EngineerEntity
                        {
                            EngineerID = d.EngineerID,
                            EngineerNo = d.EngineerNo,
                            Name = string.IsNullOrWhiteSpace(d.Name) == true ? d.EngineerNo : d.Name,
                            JouDailyWorkHours = d.TimeSpans.Select(s =>
                                new JouDailyWorkHoursEntity(dbContext.JouDailyWorkHours.Where(w => w.EngineerID == s.EngineerID).Where(w => w.ServiceTime == s.ServiceTime).Where(w => w.TimeEnub == s.TimeEnub).FirstOrDefault())
                                {
                                    ServiceTime = s.ServiceTime,
                                    TimeEnub = s.TimeEnub,
                                    VisitTypeCalculationData = new VisitTypeCalculationData(
                                        s.DocumentLineServices.Select(v => new ServiceDateTimeROWS(v.DocumentType) { PPA = v.PPA, DocumentLineID = v.DocumentLineID, DocumentDate = v.DocumentDate, ServiceTime = v.ServiceTime, TimeEnub = v.TimeEnub }).ToList(),
                                        new List<ServiceDateTimeROWS>()),
                                    InvoicedOrdersCount = s.InvoicedOrdersCount,
                                    OurDailyWages = new ParaOurDailyWagesCodeEntity
                                    {
                                        OurDailyWagesCodeID = s.OurDailyWages.OurDailyWagesCodeID,
                                        Code = s.OurDailyWages.Code,
                                        Description = s.OurDailyWages.Description,
                                        InvoicingType = s.OurDailyWages.InvoicingType,
                                        Price = s.OurDailyWages.Price
                                    },
                                    PostCodeStart = dbContext.JouJobsSites.Where(w => w.IsJobsSitePrimary == true).Where(w => w.DeleteBySystem == false).Where(w => w.DocumentType == 0).Where(w => w.IsVisitor == false).Where(w => w.ServiceTime >= s.ServiceTime).Where(w => w.ServiceTime <= s.TimeEnub).OrderBy(q => q.ServiceTime).Select(w => w.Locality.Zipcode).FirstOrDefault(),
                                    PostCodeEnd = dbContext.JouJobsSites.Where(w => w.IsJobsSitePrimary == true).Where(w => w.DeleteBySystem == false).Where(w => w.DocumentType == 0).Where(w => w.IsVisitor == false).Where(w => w.ServiceTime >= s.ServiceTime).Where(w => w.ServiceTime <= s.TimeEnub).OrderByDescending(q => q.ServiceTime).Select(w => w.Locality.Zipcode).FirstOrDefault(),
                                        PostCodeMostSimilar = dbContext.JouJobsSites.Where(w => w.IsJobsSitePrimary == true).Where(w => w.DeleteBySystem == false).Where(w => w.DocumentType == 0).Where(w => w.IsVisitor == false).Where(w => w.ServiceTime >= s.ServiceTime).Where(w => w.ServiceTime <= s.TimeEnub).GroupBy(w => w.Locality.Zipcode.TrimStart('0')).Select(q => q.FirstOrDefault().Locality.Zipcode).FirstOrDefault()
                                    } 
                                )
                                .ToList()
                        }
                    }).ToList();

                    // Each engineer appears once, with all of their entries in the range nested
                    // under EngineerInfo.
                    return userEntities;

                }
                else
                {
                    // Callers must handle null here, separately from an empty result.
                    return null;
                }
            }
        }

        #endregion

    }
}

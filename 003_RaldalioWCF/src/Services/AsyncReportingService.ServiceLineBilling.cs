/*
 * Fetches service line rows for one invoicing type and set of user IDs, then groups them into
 * lists keyed by service ID. One context serves both awaited calls, and the query consumes
 * GetZomgData's result, so their order is fixed.
 */
#region Using Directives

using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums;
using Raldalio.Shared.Enums.Service;
using Raldalio.Shared.Enums.User;
using Raldalio.Shared.Enums.Widget;
using Raldalio.Shared.CustomizationOptions;
using Raldalio.Shared.Security;
using Raldalio.Utilities.Extensions;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Shared.Enums.Report;
using System.Data.Entity;
using System.Security.Cryptography;
using Raldalio.Shared.Widget;
using Raldalio.Shared.Enums.Data;
using Raldalio.Entity.Report;
using Raldalio.Shared.Helpers;
using Raldalio.Utilities.Helpers;

#endregion //Using Directives

namespace Raldalio.WCF.Services
{
   public partial class AsyncReportingService : IAsyncReportingContract
   {
      public async Task<Dictionary<int, List<ServiceLineEntity>>> GetServiceLinesBillingWithInvoicingType(InvoicingType invoicingType, IEnumerable<int> userIds)
      {
         // The context is disposed only after both awaited calls complete.
         using (var db = new RaldalioDevDB())
         {
            var fancyData = await GetZomgData(db, invoicingType, userIds);
            var serviceLines = await db.AsyncDbQueries.GetServiceLinesBillingWithInvoicingType(fancyData);

            var dict = new Dictionary<int, List<ServiceLineEntity>>();
            foreach (var dr in serviceLines)
            {
               // The first row for a service ID creates its list, and later rows append in query
               // order. Example: ServiceIDs 5, 7, 5 give {5: [first, third], 7: [second]}.
               if (dict.TryGetValue(dr.ServiceID, out var list) == false)
                  dict[dr.ServiceID] = list = new List<ServiceLineEntity>();
               list.Add(dr);
            }
            // A query returning no rows yields an empty dictionary, not null.
            return dict;
         }
      }
   }
}

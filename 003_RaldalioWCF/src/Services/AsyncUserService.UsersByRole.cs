/*
 * Fetches the users holding a given role by opening a new database context for each call and
 * awaiting one query on it.
 */
#region Using Directives

using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Helpers;
using Raldalio.WCF.Services.Providers;
using Raldalio.WCF.Services;
using Raldalio.Extensions;
using Raldalio.Data;

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.User;

#endregion

namespace Raldalio.WCF.Services
{
    public partial class AsyncUserService : IAsyncUserContract
    {
        /// <summary>
        /// Terminated users are left out unless the caller passes true, and includeSchedule is
        /// always passed as false.
        /// </summary>
        public async Task<List<User>> GetUsersByRole(RoleType roleType, bool includeTerminated = false)
        {
            // The query is awaited inside this using block, so the context is disposed only after
            // the query finishes.
            using (var context = new RaldalioDevDB())
            {
                var result = await context.SP_Users_GetByRoleAsync(needsSupervisor: null,
                    roleType: roleType,
                    includeTerminated: includeTerminated,
                    includeSchedule: false);
                return result;
            }
        }
    }
}

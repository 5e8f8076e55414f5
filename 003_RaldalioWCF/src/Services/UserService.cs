/*
 * Looks up a user's single agent contact among their next-of-kin records and returns it mapped to
 * the contract type, or null when the user has none.
 */
using Raldalio.WCF.Contracts;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data;
using Raldalio.Entity;
using Entities = Raldalio.Entity.Entity;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.Shared;
using File = System.IO.File;
using NextOfKinOrder = Raldalio.Shared.Enums.User.ContactOrder;
using MySql.Data.MySqlClient;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.SqlServer;

namespace Raldalio.WCF.Services
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall), AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class UserService : IUserContract
    {
        public NextOfKin GetAgent(int userId)
        {
            using (var dbContext = DbContextFactory.Create())
            {
                // SingleOrDefault yields null when no row matches and throws when a user has more
                // than one agent row, so at most one agent per user is expected.
                var agents = dbContext.NextOfKin.SingleOrDefault(p => p.UserId == userId && (NextOfKinOrder)p.ContactOrder==NextOfKinOrder.Agent);
                if (agents != null)
                {
                    // Mapping runs inside the using block, before the context is disposed.
                    return Mapper.MapNextOfKin(agents);
                }
            }

            return null;
        }

    }
}

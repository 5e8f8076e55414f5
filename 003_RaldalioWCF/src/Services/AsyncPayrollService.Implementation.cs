using Raldalio.WCF.Contracts;
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.Shared.Enums.General;
using Raldalio.Utilities;
using System.ServiceModel;
using Raldalio.Entity;
using Raldalio.Entity.Entity;
using MySql.Data.MySqlClient;
using System.Data.Entity;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services;

#region *** Implementation ***

public partial class AsyncPayrollService : IAsyncPayrollContract
{
}
#endregion

using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.WCF.Contracts;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Entity.Service;
using Raldalio.WCF.Helpers;
using Raldalio.Utilities;

namespace Raldalio.WCF.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
    }
}

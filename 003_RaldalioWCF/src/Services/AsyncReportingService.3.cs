using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Data.Connections;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using Raldalio.WCF.Middleware;
using Raldalio.WCF.Utilities;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// A new instance serves each call, so fields never carry state between requests; exception
    /// details are returned to callers in faults.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class AsyncReportingService : IAsyncReportingContract
    {
    }
}

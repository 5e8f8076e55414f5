using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.Shared.Enums.Invoicing;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// A new instance serves each call, so fields never carry state between requests; exception
    /// details are returned to callers in faults.
    /// </summary>
    public partial class AsyncReportingService : IAsyncReportingContract
    {
    }
}

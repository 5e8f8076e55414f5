using System.ServiceModel;
using System.ServiceModel.Activation;
using Raldalio.WCF.Contracts;
using Raldalio.Entity;
using Raldalio.Entity.Items;
using Raldalio.Utilities;

namespace Raldalio.WCF.Services
{
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
    }
}

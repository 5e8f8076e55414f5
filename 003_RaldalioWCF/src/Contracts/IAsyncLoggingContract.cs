/*
 * Declares a one-operation WCF contract that takes a log entry and returns an int asynchronously.
 */
using Raldalio.Entity.Items;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Raldalio.WCF.Contracts
{
    [ServiceContractAttribute]
    public interface IAsyncLoggingContract
    {
        [OperationContract]
        Task<int> LogMessageAsync(LogEntry logEntry);
    }
}

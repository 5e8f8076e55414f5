using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Threading.Tasks;

namespace Raldalio.WCF
{
    /// <summary>
    /// The start: hosts every service class of this assembly at http://127.0.0.1:PORT/&lt;ServiceClass&gt;.svc.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var hosts = Open(int.Parse(ConfigurationManager.AppSettings["Port"]));
            foreach (var host in hosts)
                Console.WriteLine(host.BaseAddresses[0]);
            Console.WriteLine("Running; stop with Ctrl+C.");
            Thread.Sleep(Timeout.Infinite);
        }

        public static List<ServiceHost> Open(int port)
        {
            var hosts = new List<ServiceHost>();
            foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                var contracts = type.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToList();
                if (contracts.Count == 0)
                    continue;
                var host = new ServiceHost(type, new Uri($"http://127.0.0.1:{port}/{type.Name}.svc"));
                var binding = new BasicHttpBinding
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
                };
                foreach (var contract in contracts)
                    foreach (var operation in host.AddServiceEndpoint(contract, binding, "").Contract.Operations)
                        TaskResult.Apply(operation);
                host.Description.Behaviors.Add(new ServiceMetadataBehavior { HttpGetEnabled = true });
                host.Open();
                hosts.Add(host);
            }
            return hosts;
        }
    }

    /// <summary>
    /// Mono's WCF sends a Task-returning operation's Task as an empty object; this sends what the Task
    /// gives instead (its Result, or nothing for a plain Task), as .NET's WCF does.
    /// </summary>
    internal sealed class TaskResult : IOperationBehavior, IOperationInvoker
    {
        private readonly IOperationInvoker _inner;
        private readonly bool _hasResult;

        private TaskResult(IOperationInvoker inner, bool hasResult)
        {
            _inner = inner;
            _hasResult = hasResult;
        }

        public static void Apply(OperationDescription operation)
        {
            var returnType = operation.SyncMethod?.ReturnType;
            if (returnType == null || !typeof(Task).IsAssignableFrom(returnType))
                return;
            var hasResult = returnType.IsGenericType;
            operation.Messages[1].Body.ReturnValue.Type = hasResult ? returnType.GetGenericArguments()[0] : typeof(void);
            operation.Behaviors.Add(new TaskResult(null, hasResult));
        }

        public void ApplyDispatchBehavior(OperationDescription operation, DispatchOperation dispatch) => dispatch.Invoker = new TaskResult(dispatch.Invoker, _hasResult);

        public void AddBindingParameters(OperationDescription operation, BindingParameterCollection parameters) { }

        public void ApplyClientBehavior(OperationDescription operation, ClientOperation client) { }

        public void Validate(OperationDescription operation) { }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            var task = (Task)_inner.Invoke(instance, inputs, out outputs);
            task.GetAwaiter().GetResult();
            return _hasResult ? task.GetType().GetProperty("Result").GetValue(task) : null;
        }

        public object[] AllocateInputs() => _inner.AllocateInputs();

        public bool IsSynchronous => true;

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) => throw new NotSupportedException();

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) => throw new NotSupportedException();
    }
}

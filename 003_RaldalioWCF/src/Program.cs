using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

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
                    host.AddServiceEndpoint(contract, binding, "");
                host.Description.Behaviors.Add(new ServiceMetadataBehavior { HttpGetEnabled = true });
                host.Open();
                hosts.Add(host);
            }
            return hosts;
        }
    }
}

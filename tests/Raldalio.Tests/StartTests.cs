using System.Linq;
using System.Net;
using System.Net.Sockets;
using Raldalio.WCF;
using Xunit;

namespace Raldalio.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            // Under Mono the test process's configuration loses its connection strings once the hosts have
            // served their metadata; Entity Framework keeps those it read before, so it reads them first.
            TestDatabase.Create().Dispose();
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void EveryOpenedServiceServesItsWsdl()
        {
            var hosts = Program.Open(FreePort());
            try
            {
                Assert.NotEmpty(hosts);
                foreach (var host in hosts)
                {
                    var wsdl = new WebClient().DownloadString(host.BaseAddresses[0] + "?wsdl");
                    Assert.Contains("wsdl:definitions", wsdl);
                }
            }
            finally
            {
                hosts.ForEach(h => h.Close());
            }
        }
    }
}

using System.Data.Entity;
using MySql.Data.EntityFramework;
using MySql.Data.MySqlClient;

namespace Raldalio.Data
{
    /// <summary>
    /// The EF configuration RaldalioDevDB names with [DbConfigurationType]: MariaDB through MySql.Data
    /// for the invariant name "MySql.Data.MySqlClient", which the connection strings' providerName uses.
    /// </summary>
    public class MyConfiguration : DbConfiguration
    {
        public MyConfiguration()
        {
            // The provider writes the SQL; MySql.Data's factory makes the connections, so no
            // DbProviderFactories entry is needed in the config file.
            SetProviderServices(MySqlProviderServices.ProviderInvariantName, MySqlProviderServices.Instance);
            SetProviderFactory(MySqlProviderServices.ProviderInvariantName, MySqlClientFactory.Instance);

            // A context given a bare connection string (not name=...) gets a MySqlConnection too.
            SetDefaultConnectionFactory(new MySqlConnectionFactory());
        }
    }
}

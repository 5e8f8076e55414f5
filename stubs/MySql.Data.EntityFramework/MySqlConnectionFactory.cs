// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// The connection factory EF uses when a context is given a bare connection string or a database name.
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public sealed class MySqlConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            if (nameOrConnectionString.Contains("="))
            {
                return new MySqlConnection(nameOrConnectionString);
            }
            var builder = new MySqlConnectionStringBuilder("server=127.0.0.1") { Database = nameOrConnectionString };
            return new MySqlConnection(builder.ConnectionString);
        }
    }
}

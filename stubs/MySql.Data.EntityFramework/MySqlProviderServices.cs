// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// EF's entry point to MariaDB: commands from command trees, the provider manifest, and creating,
// finding and dropping a database. Connections and commands are MySql.Data's.
//
// Set the environment variable EF_MYSQL_LOG=1 to have every generated statement written to stderr
// (context.Database.Log shows them too, with their parameter values).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySql.Data.MySqlClient";

        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        static readonly Lazy<MySqlProviderManifest> Manifest = new Lazy<MySqlProviderManifest>(() => new MySqlProviderManifest());

        static readonly bool LogSql = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EF_MYSQL_LOG"));

        MySqlProviderServices()
        {
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var sql = SqlGenerator.Generate(commandTree, out var parameters, out var columnTypes);
            if (LogSql)
            {
                Console.Error.WriteLine("-- EF_MYSQL_LOG\n" + sql);
            }
            var command = new MySqlCommand(sql);
            foreach (var p in parameters)
            {
                command.Parameters.Add(p);
            }
            return CreateCommandDefinition(new MySqlEntityCommand(command, columnTypes));
        }

        // One manifest serves every MariaDB/MySQL server, so the token needs no round trip (the database
        // may not exist yet when EF asks).
        protected override string GetDbProviderManifestToken(DbConnection connection) => "MariaDB";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => Manifest.Value;

        internal static MySqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var p = new MySqlParameter { ParameterName = name };
            if (type?.EdmType is PrimitiveType primitive && DbTypes.TryGetValue(primitive.PrimitiveTypeKind, out var dbType))
            {
                p.DbType = dbType;
            }
            if (value != null)
            {
                p.Value = value;
            }
            return p;
        }

        static readonly Dictionary<PrimitiveTypeKind, DbType> DbTypes = new Dictionary<PrimitiveTypeKind, DbType>
        {
            { PrimitiveTypeKind.Boolean, DbType.Boolean },
            { PrimitiveTypeKind.Byte, DbType.Byte },
            { PrimitiveTypeKind.Int16, DbType.Int16 },
            { PrimitiveTypeKind.Int32, DbType.Int32 },
            { PrimitiveTypeKind.Int64, DbType.Int64 },
            { PrimitiveTypeKind.Single, DbType.Single },
            { PrimitiveTypeKind.Double, DbType.Double },
            { PrimitiveTypeKind.Decimal, DbType.Decimal },
            { PrimitiveTypeKind.DateTime, DbType.DateTime },
            { PrimitiveTypeKind.Time, DbType.Time },
            { PrimitiveTypeKind.Guid, DbType.Guid },
            { PrimitiveTypeKind.String, DbType.String },
            { PrimitiveTypeKind.Binary, DbType.Binary },
        };

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            return DdlBuilder.CreateScript(storeItemCollection);
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (var server = ServerConnection(connection))
            {
                server.Open();
                Execute(server, "CREATE DATABASE " + SqlGenerator.Q(connection.Database) + " CHARACTER SET utf8mb4", commandTimeout);
                server.ChangeDatabase(connection.Database);
                var script = DdlBuilder.CreateScript(storeItemCollection);
                if (script.Length > 0)
                {
                    Execute(server, script, commandTimeout);
                }
            }
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (var server = ServerConnection(connection))
            {
                server.Open();
                var command = new MySqlCommand("SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @name", server);
                command.Parameters.AddWithValue("name", connection.Database);
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            }
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (var server = ServerConnection(connection))
            {
                server.Open();
                Execute(server, "DROP DATABASE IF EXISTS " + SqlGenerator.Q(connection.Database), commandTimeout);
            }
            MySqlConnection.ClearPool((MySqlConnection)connection);
        }

        // A connection to the same server without a database. It starts from a clone, because an open
        // connection no longer shows its password in ConnectionString.
        static MySqlConnection ServerConnection(DbConnection connection)
        {
            var clone = (DbConnection)((ICloneable)connection).Clone();
            var builder = new MySqlConnectionStringBuilder(clone.ConnectionString) { Database = "" };
            return new MySqlConnection(builder.ConnectionString);
        }

        static void Execute(MySqlConnection connection, string sql, int? commandTimeout)
        {
            if (LogSql)
            {
                Console.Error.WriteLine("-- EF_MYSQL_LOG\n" + sql);
            }
            using (var command = new MySqlCommand(sql, connection))
            {
                if (commandTimeout.HasValue)
                {
                    command.CommandTimeout = commandTimeout.Value;
                }
                command.ExecuteNonQuery();
            }
        }
    }
}

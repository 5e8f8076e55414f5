// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// The command EF runs: a MySqlCommand whose reader hands each column over as the CLR type EF expects.
// MariaDB's result types differ from EF's (COUNT is BIGINT, SUM of ints is DECIMAL, a boolean
// expression is an integer, LAST_INSERT_ID() is unsigned), and EF reads values without converting them.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    internal sealed class MySqlEntityCommand : DbCommand, ICloneable
    {
        readonly MySqlCommand _command;
        readonly Type[] _columnTypes;

        public MySqlEntityCommand(MySqlCommand command, Type[] columnTypes)
        {
            _command = command;
            _columnTypes = columnTypes;
        }

        public override string CommandText
        {
            get => _command.CommandText;
            set => _command.CommandText = value;
        }

        public override int CommandTimeout
        {
            get => _command.CommandTimeout;
            set => _command.CommandTimeout = value;
        }

        public override CommandType CommandType
        {
            get => _command.CommandType;
            set => _command.CommandType = value;
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get => _command.UpdatedRowSource;
            set => _command.UpdatedRowSource = value;
        }

        protected override DbConnection DbConnection
        {
            get => _command.Connection;
            set => _command.Connection = (MySqlConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => _command.Parameters;

        protected override DbTransaction DbTransaction
        {
            get => _command.Transaction;
            set => _command.Transaction = (MySqlTransaction)value;
        }

        public override bool DesignTimeVisible { get; set; }

        public override void Cancel() => _command.Cancel();

        public override void Prepare() => _command.Prepare();

        protected override DbParameter CreateDbParameter() => _command.CreateParameter();

        public override int ExecuteNonQuery() => _command.ExecuteNonQuery();

        public override object ExecuteScalar() => _command.ExecuteScalar();

        public override Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken) => _command.ExecuteNonQueryAsync(cancellationToken);

        public override Task<object> ExecuteScalarAsync(CancellationToken cancellationToken) => _command.ExecuteScalarAsync(cancellationToken);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new ConvertingReader(Buffered(_command.ExecuteReader(behavior)), _columnTypes);
        }

        protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            return new ConvertingReader(Buffered(await _command.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false)), _columnTypes);
        }

        // A MariaDB connection has one open reader at a time. The rows are read at once, so EF may run
        // another query on the connection (lazy loading) while its caller still walks these results.
        static DbDataReader Buffered(DbDataReader reader)
        {
            var set = new DataSet();
            using (reader)
            {
                do
                {
                    if (reader.FieldCount == 0)
                    {
                        continue;
                    }
                    var table = set.Tables.Add();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? null : reader.GetName(i), reader.GetFieldType(i));
                    }
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                } while (reader.NextResult());
            }
            return set.CreateDataReader();
        }

        public object Clone() => new MySqlEntityCommand((MySqlCommand)_command.Clone(), _columnTypes);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _command.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    internal sealed class ConvertingReader : DbDataReader
    {
        readonly DbDataReader _reader;
        Type[] _types;

        public ConvertingReader(DbDataReader reader, Type[] types)
        {
            _reader = reader;
            _types = types;
        }

        Type Expected(int ordinal) => _types != null && ordinal < _types.Length ? _types[ordinal] : null;

        public override object GetValue(int ordinal)
        {
            var value = _reader.GetValue(ordinal);
            var type = Expected(ordinal);
            if (type == null || value == null || value is DBNull || value.GetType() == type)
            {
                return value;
            }
            if (type == typeof(bool))
            {
                return value is string s ? s != "0" && s.Length > 0 : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Guid))
            {
                return value is byte[] bytes ? new Guid(bytes) : new Guid(value.ToString());
            }
            if (type == typeof(TimeSpan))
            {
                return value is DateTime dt ? dt.TimeOfDay : TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime) && value is MySql.Data.Types.MySqlDateTime mdt)
            {
                return mdt.GetDateTime();
            }
            if (type == typeof(string) && value is byte[] text)
            {
                return System.Text.Encoding.UTF8.GetString(text);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            var n = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < n; i++)
            {
                values[i] = GetValue(i);
            }
            return n;
        }

        public override T GetFieldValue<T>(int ordinal) => (T)GetValue(ordinal);

        public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        public override Type GetFieldType(int ordinal) => Expected(ordinal) ?? _reader.GetFieldType(ordinal);
        public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
        public override int FieldCount => _reader.FieldCount;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => _reader.RecordsAffected;
        public override int Depth => _reader.Depth;
        public override bool Read() => _reader.Read();
        public override Task<bool> ReadAsync(CancellationToken cancellationToken) => _reader.ReadAsync(cancellationToken);
        public override DataTable GetSchemaTable() => _reader.GetSchemaTable();
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override void Close() => _reader.Close();

        public override bool NextResult()
        {
            // The column types describe the first result only.
            _types = null;
            return _reader.NextResult();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

// Stand-in for the DataDirect Connect for ADO.NET DB2 data provider (namespace DDTek.DB2), which no registry serves; written from the calls this
// product makes. It is not the vendor's code. It cannot reach a server: Open() throws DB2Exception.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace DDTek.DB2
{
    /// <summary>The error this client library raises.</summary>
    public class DB2Exception : DbException
    {
        public DB2Exception(string message) : base(message)
        {
        }

        public DB2Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Hands out this library's ADO.NET objects.</summary>
    public sealed class DB2Factory : DbProviderFactory
    {
        public static readonly DB2Factory Instance = new DB2Factory();

        private DB2Factory()
        {
        }

        public override DbConnection CreateConnection() => new DB2Connection();

        public override DbCommand CreateCommand() => new DB2Command();

        public override DbParameter CreateParameter() => new DB2Parameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DB2ConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => new DB2DataAdapter();
    }

    /// <summary>
    /// A connection that stays closed: this stand-in has no wire protocol, so Open() reports that no
    /// DB2 server is reachable.
    /// </summary>
    public class DB2Connection : DbConnection
    {
        private string _connectionString = string.Empty;

        public DB2Connection()
        {
        }

        public DB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>The OEM licence file and key last registered; this stand-in connects nowhere and reads neither.</summary>
        internal static string OemLicenseFile { get; private set; }

        internal static string OemLicenseKey { get; private set; }

        public static void SetOEMLicenseInfo(string licenseFile, string oemKey)
        {
            OemLicenseFile = licenseFile;
            OemLicenseKey = oemKey;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value ?? string.Empty;
        }

        public override string Database => new DB2ConnectionStringBuilder(_connectionString).DatabaseTarget;

        public override string DataSource => new DB2ConnectionStringBuilder(_connectionString).Target;

        public override string ServerVersion => throw new InvalidOperationException("The connection is not open.");

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            var target = DataSource;
            throw new DB2Exception(
                $"No DB2 server is reachable{(string.IsNullOrEmpty(target) ? string.Empty : $" at '{target}'")}: " +
                "this build carries a stand-in for the DataDirect Connect for ADO.NET DB2 data provider, which cannot connect to a server.");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName) => throw new InvalidOperationException("The connection is not open.");

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new InvalidOperationException("The connection is not open.");

        protected override DbCommand CreateDbCommand() => new DB2Command { Connection = this };
    }

    /// <summary>A transaction; none can begin, since no connection opens.</summary>
    public class DB2Transaction : DbTransaction
    {
        private readonly DB2Connection _connection;

        internal DB2Transaction(DB2Connection connection, IsolationLevel isolationLevel)
        {
            _connection = connection;
            IsolationLevel = isolationLevel;
        }

        public override IsolationLevel IsolationLevel { get; }

        protected override DbConnection DbConnection => _connection;

        public override void Commit() => throw new InvalidOperationException("The connection is not open.");

        public override void Rollback() => throw new InvalidOperationException("The connection is not open.");
    }

    /// <summary>A command; it runs only on an open connection, which this stand-in never has.</summary>
    public class DB2Command : DbCommand
    {
        private readonly DB2ParameterCollection _parameters = new DB2ParameterCollection();

        public DB2Command()
        {
        }

        public DB2Command(string commandText, DB2Connection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>Rows bound per parameter (each parameter value then holds one array entry per row).</summary>
        public int ArrayBindCount { get; set; }

        /// <summary>One status per bound row, filled by an execution.</summary>
        public DB2RowStatus[] ArrayBindStatus { get; private set; }

        public override string CommandText { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new DB2ParameterCollection Parameters => _parameters;

        protected override DbParameterCollection DbParameterCollection => _parameters;

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare() => throw NotOpen(nameof(Prepare));

        public override int ExecuteNonQuery() => throw NotOpen(nameof(ExecuteNonQuery));

        public override object ExecuteScalar() => throw NotOpen(nameof(ExecuteScalar));

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw NotOpen("ExecuteReader");

        protected override DbParameter CreateDbParameter() => new DB2Parameter();

        private InvalidOperationException NotOpen(string method) =>
            new InvalidOperationException(Connection == null
                ? $"{method}: the Connection property has not been initialized."
                : $"{method} requires an open connection; the connection's current state is closed.");
    }

    /// <summary>A command parameter.</summary>
    public class DB2Parameter : DbParameter
    {
        private string _parameterName = string.Empty;
        private string _sourceColumn = string.Empty;

        public DB2Parameter()
        {
        }

        public DB2Parameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>The DB2DbType of the parameter.</summary>
        public DB2DbType DB2DbType { get; set; }

        public override DbType DbType { get; set; } = DbType.String;

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName
        {
            get => _parameterName;
            set => _parameterName = value ?? string.Empty;
        }

        public override int Size { get; set; }

        public override string SourceColumn
        {
            get => _sourceColumn;
            set => _sourceColumn = value ?? string.Empty;
        }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get; set; }

        public override void ResetDbType() => DbType = DbType.String;
    }

    /// <summary>The parameters of a command, in order.</summary>
    public class DB2ParameterCollection : DbParameterCollection
    {
        private readonly List<DB2Parameter> _items = new List<DB2Parameter>();

        public override int Count => _items.Count;

        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public new DB2Parameter this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public DB2Parameter Add(DB2Parameter parameter)
        {
            _items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            _items.Add((DB2Parameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public override void Clear() => _items.Clear();

        public override bool Contains(object value) => _items.Contains(value as DB2Parameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => _items.GetEnumerator();

        public override int IndexOf(object value) => _items.IndexOf(value as DB2Parameter);

        public override int IndexOf(string parameterName) =>
            _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => _items.Insert(index, (DB2Parameter)value);

        public override void Remove(object value) => _items.Remove(value as DB2Parameter);

        public override void RemoveAt(int index) => _items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));

        protected override DbParameter GetParameter(int index) => _items[index];

        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => _items[index] = (DB2Parameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (DB2Parameter)value;
    }

    /// <summary>A data adapter over this library's commands.</summary>
    public class DB2DataAdapter : DbDataAdapter
    {
    }
}

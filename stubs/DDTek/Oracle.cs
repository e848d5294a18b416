// Stand-in for the DataDirect Connect for ADO.NET Oracle data provider (namespace DDTek.Oracle), which no registry serves; written from the calls this
// product makes. It is not the vendor's code. It cannot reach a server: Open() throws OracleException.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace DDTek.Oracle
{
    /// <summary>The error this client library raises.</summary>
    public class OracleException : DbException
    {
        public OracleException(string message) : base(message)
        {
        }

        public OracleException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Hands out this library's ADO.NET objects.</summary>
    public sealed class OracleFactory : DbProviderFactory
    {
        public static readonly OracleFactory Instance = new OracleFactory();

        private OracleFactory()
        {
        }

        public override DbConnection CreateConnection() => new OracleConnection();

        public override DbCommand CreateCommand() => new OracleCommand();

        public override DbParameter CreateParameter() => new OracleParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new OracleConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => new OracleDataAdapter();
    }

    /// <summary>
    /// A connection that stays closed: this stand-in has no wire protocol, so Open() reports that no
    /// Oracle server is reachable.
    /// </summary>
    public class OracleConnection : DbConnection
    {
        private string _connectionString = string.Empty;

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value ?? string.Empty;
        }

        public override string Database => new OracleConnectionStringBuilder(_connectionString).DatabaseTarget;

        public override string DataSource => new OracleConnectionStringBuilder(_connectionString).Target;

        public override string ServerVersion => throw new InvalidOperationException("The connection is not open.");

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            var target = DataSource;
            throw new OracleException(
                $"No Oracle server is reachable{(string.IsNullOrEmpty(target) ? string.Empty : $" at '{target}'")}: " +
                "this build carries a stand-in for the DataDirect Connect for ADO.NET Oracle data provider, which cannot connect to a server.");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName) => throw new InvalidOperationException("The connection is not open.");

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new InvalidOperationException("The connection is not open.");

        protected override DbCommand CreateDbCommand() => new OracleCommand { Connection = this };
    }

    /// <summary>A transaction; none can begin, since no connection opens.</summary>
    public class OracleTransaction : DbTransaction
    {
        private readonly OracleConnection _connection;

        internal OracleTransaction(OracleConnection connection, IsolationLevel isolationLevel)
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
    public class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public OracleCommand()
        {
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>Rows bound per parameter (each parameter value then holds one array entry per row).</summary>
        public int ArrayBindCount { get; set; }

        /// <summary>One status per bound row, filled by an execution.</summary>
        public OracleRowStatus[] ArrayBindStatus { get; private set; }

        public override string CommandText { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new OracleParameterCollection Parameters => _parameters;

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

        protected override DbParameter CreateDbParameter() => new OracleParameter();

        private InvalidOperationException NotOpen(string method) =>
            new InvalidOperationException(Connection == null
                ? $"{method}: the Connection property has not been initialized."
                : $"{method} requires an open connection; the connection's current state is closed.");
    }

    /// <summary>A command parameter.</summary>
    public class OracleParameter : DbParameter
    {
        private string _parameterName = string.Empty;
        private string _sourceColumn = string.Empty;

        public OracleParameter()
        {
        }

        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>The OracleDbType of the parameter.</summary>
        public OracleDbType OracleDbType { get; set; }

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
    public class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _items = new List<OracleParameter>();

        public override int Count => _items.Count;

        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public new OracleParameter this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public OracleParameter Add(OracleParameter parameter)
        {
            _items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            _items.Add((OracleParameter)value);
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

        public override bool Contains(object value) => _items.Contains(value as OracleParameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => _items.GetEnumerator();

        public override int IndexOf(object value) => _items.IndexOf(value as OracleParameter);

        public override int IndexOf(string parameterName) =>
            _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => _items.Insert(index, (OracleParameter)value);

        public override void Remove(object value) => _items.Remove(value as OracleParameter);

        public override void RemoveAt(int index) => _items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));

        protected override DbParameter GetParameter(int index) => _items[index];

        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => _items[index] = (OracleParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (OracleParameter)value;
    }

    /// <summary>A data adapter over this library's commands.</summary>
    public class OracleDataAdapter : DbDataAdapter
    {
    }
}

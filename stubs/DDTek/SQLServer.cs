// Stand-in for the DataDirect Connect for ADO.NET SQL Server data provider (namespace DDTek.SQLServer), which no registry serves; written from the calls this
// product makes. It is not the vendor's code. It cannot reach a server: Open() throws SQLServerException.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace DDTek.SQLServer
{
    /// <summary>The error this client library raises.</summary>
    public class SQLServerException : DbException
    {
        public SQLServerException(string message) : base(message)
        {
        }

        public SQLServerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Hands out this library's ADO.NET objects.</summary>
    public sealed class SQLServerFactory : DbProviderFactory
    {
        public static readonly SQLServerFactory Instance = new SQLServerFactory();

        private SQLServerFactory()
        {
        }

        public override DbConnection CreateConnection() => new SQLServerConnection();

        public override DbCommand CreateCommand() => new SQLServerCommand();

        public override DbParameter CreateParameter() => new SQLServerParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new SQLServerConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => new SQLServerDataAdapter();
    }

    /// <summary>
    /// A connection that stays closed: this stand-in has no wire protocol, so Open() reports that no
    /// SQL Server server is reachable.
    /// </summary>
    public class SQLServerConnection : DbConnection
    {
        private string _connectionString = string.Empty;

        public SQLServerConnection()
        {
        }

        public SQLServerConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value ?? string.Empty;
        }

        public override string Database => new SQLServerConnectionStringBuilder(_connectionString).DatabaseTarget;

        public override string DataSource => new SQLServerConnectionStringBuilder(_connectionString).Target;

        public override string ServerVersion => throw new InvalidOperationException("The connection is not open.");

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            var target = DataSource;
            throw new SQLServerException(
                $"No SQL Server instance is reachable{(string.IsNullOrEmpty(target) ? string.Empty : $" at '{target}'")}: " +
                "this build carries a stand-in for the DataDirect Connect for ADO.NET SQL Server data provider, which cannot connect to a server.");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName) => throw new InvalidOperationException("The connection is not open.");

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new InvalidOperationException("The connection is not open.");

        protected override DbCommand CreateDbCommand() => new SQLServerCommand { Connection = this };
    }

    /// <summary>A transaction; none can begin, since no connection opens.</summary>
    public class SQLServerTransaction : DbTransaction
    {
        private readonly SQLServerConnection _connection;

        internal SQLServerTransaction(SQLServerConnection connection, IsolationLevel isolationLevel)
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
    public class SQLServerCommand : DbCommand
    {
        private readonly SQLServerParameterCollection _parameters = new SQLServerParameterCollection();

        public SQLServerCommand()
        {
        }

        public SQLServerCommand(string commandText, SQLServerConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>Rows bound per parameter (each parameter value then holds one array entry per row).</summary>
        public int ArrayBindCount { get; set; }

        /// <summary>One status per bound row, filled by an execution.</summary>
        public SQLServerRowStatus[] ArrayBindStatus { get; private set; }

        public override string CommandText { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new SQLServerParameterCollection Parameters => _parameters;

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

        protected override DbParameter CreateDbParameter() => new SQLServerParameter();

        private InvalidOperationException NotOpen(string method) =>
            new InvalidOperationException(Connection == null
                ? $"{method}: the Connection property has not been initialized."
                : $"{method} requires an open connection; the connection's current state is closed.");
    }

    /// <summary>A command parameter.</summary>
    public class SQLServerParameter : DbParameter
    {
        private string _parameterName = string.Empty;
        private string _sourceColumn = string.Empty;

        public SQLServerParameter()
        {
        }

        public SQLServerParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>The SQLServerDbType of the parameter.</summary>
        public SQLServerDbType SQLServerDbType { get; set; }

        /// <summary>Per-row status of an array-bound value (Null marks a row whose value is null).</summary>
        public SQLServerParameterStatus[] ArrayBindStatus { get; set; }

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
    public class SQLServerParameterCollection : DbParameterCollection
    {
        private readonly List<SQLServerParameter> _items = new List<SQLServerParameter>();

        public override int Count => _items.Count;

        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public new SQLServerParameter this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public SQLServerParameter Add(SQLServerParameter parameter)
        {
            _items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            _items.Add((SQLServerParameter)value);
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

        public override bool Contains(object value) => _items.Contains(value as SQLServerParameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => _items.GetEnumerator();

        public override int IndexOf(object value) => _items.IndexOf(value as SQLServerParameter);

        public override int IndexOf(string parameterName) =>
            _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => _items.Insert(index, (SQLServerParameter)value);

        public override void Remove(object value) => _items.Remove(value as SQLServerParameter);

        public override void RemoveAt(int index) => _items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));

        protected override DbParameter GetParameter(int index) => _items[index];

        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => _items[index] = (SQLServerParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (SQLServerParameter)value;
    }

    /// <summary>A data adapter over this library's commands.</summary>
    public class SQLServerDataAdapter : DbDataAdapter
    {
    }
}

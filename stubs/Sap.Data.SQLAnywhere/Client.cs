// Stand-in for the SAP SQL Anywhere .NET data provider (Sap.Data.SQLAnywhere) (namespace Sap.Data.SQLAnywhere), which no registry serves; written from the calls this
// product makes. It is not the vendor's code. It cannot reach a server: Open() throws SAException.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Sap.Data.SQLAnywhere
{
    /// <summary>The error this client library raises.</summary>
    public class SAException : DbException
    {
        public SAException(string message) : base(message)
        {
        }

        public SAException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Hands out this library's ADO.NET objects.</summary>
    public sealed class SAFactory : DbProviderFactory
    {
        public static readonly SAFactory Instance = new SAFactory();

        private SAFactory()
        {
        }

        public override DbConnection CreateConnection() => new SAConnection();

        public override DbCommand CreateCommand() => new SACommand();

        public override DbParameter CreateParameter() => new SAParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new SAConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => new SADataAdapter();
    }

    /// <summary>
    /// A connection that stays closed: this stand-in has no wire protocol, so Open() reports that no
    /// SQL Anywhere server is reachable.
    /// </summary>
    public class SAConnection : DbConnection
    {
        private string _connectionString = string.Empty;

        public SAConnection()
        {
        }

        public SAConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set => _connectionString = value ?? string.Empty;
        }

        public override string Database => new SAConnectionStringBuilder(_connectionString).DatabaseTarget;

        public override string DataSource => new SAConnectionStringBuilder(_connectionString).Target;

        public override string ServerVersion => throw new InvalidOperationException("The connection is not open.");

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            var target = DataSource;
            throw new SAException(
                $"No SQL Anywhere server is reachable{(string.IsNullOrEmpty(target) ? string.Empty : $" at '{target}'")}: " +
                "this build carries a stand-in for the SAP SQL Anywhere .NET data provider (Sap.Data.SQLAnywhere), which cannot connect to a server.");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName) => throw new InvalidOperationException("The connection is not open.");

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new InvalidOperationException("The connection is not open.");

        protected override DbCommand CreateDbCommand() => new SACommand { Connection = this };
    }

    /// <summary>A transaction; none can begin, since no connection opens.</summary>
    public class SATransaction : DbTransaction
    {
        private readonly SAConnection _connection;

        internal SATransaction(SAConnection connection, IsolationLevel isolationLevel)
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
    public class SACommand : DbCommand
    {
        private readonly SAParameterCollection _parameters = new SAParameterCollection();

        public SACommand()
        {
        }

        public SACommand(string commandText, SAConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        public new SAParameterCollection Parameters => _parameters;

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

        protected override DbParameter CreateDbParameter() => new SAParameter();

        private InvalidOperationException NotOpen(string method) =>
            new InvalidOperationException(Connection == null
                ? $"{method}: the Connection property has not been initialized."
                : $"{method} requires an open connection; the connection's current state is closed.");
    }

    /// <summary>A command parameter.</summary>
    public class SAParameter : DbParameter
    {
        private string _parameterName = string.Empty;
        private string _sourceColumn = string.Empty;

        public SAParameter()
        {
        }

        public SAParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>The SADbType of the parameter.</summary>
        public SADbType SADbType { get; set; }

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
    public class SAParameterCollection : DbParameterCollection
    {
        private readonly List<SAParameter> _items = new List<SAParameter>();

        public override int Count => _items.Count;

        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public new SAParameter this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public SAParameter Add(SAParameter parameter)
        {
            _items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            _items.Add((SAParameter)value);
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

        public override bool Contains(object value) => _items.Contains(value as SAParameter);

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => _items.GetEnumerator();

        public override int IndexOf(object value) => _items.IndexOf(value as SAParameter);

        public override int IndexOf(string parameterName) =>
            _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => _items.Insert(index, (SAParameter)value);

        public override void Remove(object value) => _items.Remove(value as SAParameter);

        public override void RemoveAt(int index) => _items.RemoveAt(index);

        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));

        protected override DbParameter GetParameter(int index) => _items[index];

        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => _items[index] = (SAParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (SAParameter)value;
    }

    /// <summary>A data adapter over this library's commands.</summary>
    public class SADataAdapter : DbDataAdapter
    {
    }
}

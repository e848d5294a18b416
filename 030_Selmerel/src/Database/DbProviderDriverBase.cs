namespace Selmerel.Database;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using Selmerel.Core;

/// <summary>
/// Abstract base for database drivers. It forwards the DbProviderFactory members to the wrapped
/// factory, so a driver can be passed anywhere a factory is expected. Provider creation and
/// connection-string building are left to derived drivers.
/// </summary>
public abstract class DbProviderDriverBase : DbProviderFactory, IDbProviderDriver
{
    IDbProvider _provider;

    /// <summary>
    /// Initializes a new instance of the <see cref="DbProviderDriverBase"/> class.
    /// </summary>
    /// <param name="list">The list.</param>
    /// <param name="factory">The factory.</param>
    protected DbProviderDriverBase(DbDataTypeList list, DbProviderFactory factory)
    {
        // The processor is built before the factory is stored. It gets its Provider later, from
        // the Provider getter.
        this.DataTypePrcessor = new DbDataTypeProcessor(list);
        this.Factory = factory;
        try
        {
            // Creating a throwaway connection is the only way shown to learn the concrete
            // connection type. If the factory throws here, the exception is swallowed and
            // ConnectionClass stays null, so callers must allow for a null type.
            this.ConnectionClass = Factory.CreateConnection().GetType();
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// Initializes a new instance with the data types listed in an XML resource embedded in this
    /// assembly, for example "Selmerel.Database.Drivers.Sybase.SybaseDataTypesDDTek.xml". Each
    /// DataType element gives Name, CoreDbType and ProviderType (a member name of
    /// <paramref name="providerEnumType"/>), and optionally MaxLength, CanConvertTo,
    /// LengthOrPrecision, Scale, MaxScale, NameFormat, IsLengthOrPrecisionSupported,
    /// IsScaleSupported, IsLengthRequired and Synonyms (comma separated), as DbDataTypeList.Add
    /// takes them.
    /// </summary>
    protected DbProviderDriverBase(string dataTypesResourceName, Type providerEnumType, DbProviderFactory factory)
        : this(LoadDataTypes(dataTypesResourceName, providerEnumType), factory)
    {
    }

    private static DbDataTypeList LoadDataTypes(string resourceName, Type providerEnumType)
    {
        using var stream = typeof(DbProviderDriverBase).Assembly.GetManifestResourceStream(resourceName)
            ?? throw new DbProviderException($"The data type list '{resourceName}' is not embedded in {typeof(DbProviderDriverBase).Assembly.GetName().Name}.");

        var list = new DbDataTypeList(providerEnumType);
        foreach (var element in System.Xml.Linq.XDocument.Load(stream).Root.Elements("DataType"))
        {
            string Text(string name) => (string)element.Attribute(name);
            bool? Flag(string name) => Text(name) is { Length: > 0 } value ? bool.Parse(value) : null;

            var synonyms = Text("Synonyms") is { Length: > 0 } names
                ? names.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                : Array.Empty<string>();

            var added = list.Add(
                Text("Name"),
                Enum.Parse<CoreDbType>(Text("CoreDbType")),
                Enum.Parse(providerEnumType, Text("ProviderType")),
                long.Parse(Text("MaxLength") ?? "0"),
                Flag("CanConvertTo") ?? true,
                int.Parse(Text("LengthOrPrecision") ?? "0"),
                int.Parse(Text("Scale") ?? "0"),
                Text("NameFormat"),
                Flag("IsLengthOrPrecisionSupported"),
                Flag("IsScaleSupported"),
                Flag("IsLengthRequired"),
                synonyms);

            if (Text("MaxScale") is { Length: > 0 } maxScale)
            {
                foreach (var dataType in added)
                {
                    dataType.MaxScale = int.Parse(maxScale);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Creates the provider.
    /// </summary>
    /// <returns></returns>
    public IDbProvider CreateProvider()
    {
        // Always builds a new provider. This neither reads nor replaces the cached instance behind
        // Provider.
        return CreateProviderImp();
    }

    /// <summary>
    /// Gets or sets the provider.
    /// </summary>
    public IDbProvider Provider
    {
        // Created lazily on first read. Setting null makes the next read create a fresh provider.
        get
        {
            if (_provider == null)
            {
                _provider = CreateProviderImp();
            }

            // Reassigned on every read, not only on creation. A provider supplied through the
            // setter therefore reaches the type processor on its next read.
            DataTypePrcessor.Provider = _provider;
            return _provider;
        }
        set {
            _provider = value;
        }
    }

    /// <summary>
    /// Gets or sets the host.
    /// </summary>
    /// <value>
    /// The host.
    /// </value>
    public IServerComponentHost Host { get; set; }

    /// <summary>
    /// Gets the factory.
    /// </summary>
    public DbProviderFactory Factory { get; }

    /// <summary>
    /// Gets the name of the database type.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public string GetDbTypeName(object value)
    {
        var val = DataTypePrcessor.DataTypes.Where(item => (int)item.ProviderEnumValue == 200).Select(item => item.Name).FirstOrDefault();
        return val;
    }

    /// <summary>
    /// Gets the connection class.
    /// </summary>
    public Type ConnectionClass { get; }

    /// <summary>
    /// Gets the data type prcessor.
    /// </summary>
    public IDatabaseTypePrcessor DataTypePrcessor { get; protected set;}

    /// <inheritdoc cref="DbProviderFactory.CreateCommand"/>
    public override DbCommand CreateCommand()
    {
        // The factory members below forward straight to the wrapped factory. Any null or exception
        // from it reaches the caller unchanged.
        return Factory.CreateCommand();
    }

    /// <inheritdoc cref="DbProviderFactory.CreateConnection"/>
    public override DbConnection CreateConnection()
    {
        return Factory.CreateConnection();
    }

    /// <inheritdoc cref="DbProviderFactory.CreateDataAdapter"/>

    public override DbDataAdapter CreateDataAdapter()
    {
        return Factory.CreateDataAdapter();
    }

    /// <inheritdoc cref="DbProviderFactory.CreateParameter"/>
    public override DbParameter CreateParameter()
    {
        return Factory.CreateParameter();
    }

    /// <summary>
    /// Gets the ODBC driver attributes for ODBC connection.
    /// </summary>
    /// <param name="odbcConnection">The ODBC connection.</param>
    /// <returns></returns>
    protected static OdbcDriverAttributes GetODBCDriverAttributesForODBCConnection(OdbcConnection odbcConnection)
    {
        // The table of known drivers is loaded again on every call; nothing is cached between
        // calls.
        OdbcDriverAttributesColl coll = new OdbcDriverAttributesColl();
        coll.DriverAttributesColl = OdbcDriverAttributesColl.GetDatabaseTypes();
        OdbcDriverAttributes attr = coll.GetOdbcDriverAttributesByDriverName(odbcConnection.Driver);
        //Fall back if not found
        if (attr == null)
        {
            // A default instance stands in for an unknown driver, so callers never receive null
            // from this method.
            attr = new OdbcDriverAttributes();
        }
        return attr;
    }

    /// <summary>
    /// Creates the parameter.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public virtual DbParameter CreateParameter(string parameterName, CoreDbType type)
    {
        // The parameter is nullable, input-only and marked as a null-mapped source column. Drivers
        // that need other defaults override this method.
        DbParameter par = CreateParameter();
        par.ParameterName = parameterName;
        par.DbType = type.GetDbType();
        par.IsNullable = true;
        par.SourceColumnNullMapping = true;
        par.Direction = ParameterDirection.Input;
        // Only the provider's own parameter class can carry the CoreDbType. Parameters from other
        // factories keep just the mapped DbType.
        if (par is DbParameterClient dbpar)
        {
            dbpar.CoreDbType = type;
        }
        return par;
    }

    /// <summary>
    /// Creates the image parameter.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="size">The size.</param>
    /// <returns></returns>
    public virtual IDataParameter CreateImageParameter(string parameterName, int size)
    {
        DbParameter par = CreateParameter();
        par.ParameterName = parameterName;
        // Only name and size are set. DbType and Value are left at the factory's defaults.
        par.Size = size;
        return par;
    }

    /// <summary>
    /// Creates the parameter.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="objValue">The object value.</param>
    /// <returns></returns>
    public virtual IDataParameter CreateParameter(string parameterName, object objValue)
    {
        DbParameter par = CreateParameter();
        par.ParameterName = parameterName;
        // Reading Provider here creates the provider if none exists yet. The value is always
        // converted as DataType.String, whatever its runtime type.
        par.Value = Provider.ProcessParamValue(objValue, DataType.String);
        return par;
    }

    /// <summary>
    /// Executes the bulk insert ex.
    /// </summary>
    /// <param name="records">The records.</param>
    /// <param name="options">The options.</param>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual RowStatus[] ExecuteBulkInsertEx(IEnumerator<object[]> records, BulkInsertOptions options, IDbConnection connection)
    {
        // The bulk and array-bind members below throw unless a derived driver overrides them.
        // Callers should only use them for drivers known to support that loading path.
        throw new NotImplementedException();
    }

    /// <summary>
    /// Executes the array bind command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="rowCount">The row count.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Executes the bulk copy command.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="transaction">The transaction.</param>
    /// <param name="options">The options.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Bulks the load using cloud storage.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="dbInfo">The database information.</param>
    /// <param name="transaction">The transaction.</param>
    /// <param name="storageProperties">The storage properties.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual void BulkLoadUsingCloudStorage(IDbConnection connection, DatabaseInfo dbInfo, IDbTransaction transaction, BulkLoadStagingAreaProperties storageProperties)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Escapes the string.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns></returns>
    public virtual string EscapeString(string str)
    {
        // Returned unchanged. Drivers whose SQL needs escaping override this.
        return str;
    }

    /// <summary>
    /// Creates the database.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual void CreateDatabase(params object[] values)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Creates the provider implemenation.
    /// </summary>
    /// <returns></returns>
    protected abstract IDbProvider CreateProviderImp();

    /// <summary>
    /// Gets the driver attributes.
    /// </summary>
    /// <param name="dbInfo">The database information.</param>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Creates the connection string builder ex.
    /// </summary>
    /// <returns></returns>
    protected abstract IConnectionStringBuilder CreateConnectionStringBuilderEx();

    /// <summary>
    /// Creates the connection string.
    /// </summary>
    /// <param name="dbInfo">The database information.</param>
    /// <returns></returns>
    public virtual string CreateConnectionString(DatabaseInfo dbInfo)
    {
        // A new builder is created per call, so no builder state carries over between DatabaseInfo
        // instances.
        return CreateConnectionStringBuilderEx().Build(dbInfo);
    }

    /// <summary>
    /// Builds the database information with connection string.
    /// </summary>
    /// <param name="dbInfo">The database information.</param>
    public virtual void BuildDatabaseInfoWithConnectionString(DatabaseInfo dbInfo)
    {
        ((ConnectionStringBuilder)CreateConnectionStringBuilderEx()).BuildDatabaseInfo(dbInfo);
    }

    /// <summary>
    /// Gets the driver attributes.
    /// </summary>
    /// <param name="dbInfo">The database information.</param>
    /// <returns></returns>
    protected static OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo)
    {
        // An explicit override wins and is returned as stored, without consulting the known-driver
        // table.
        if (dbInfo.OverrideDefaultOdbcDriverAttributes)
            return dbInfo.OdbcDriverAttributes;
        // The instance identifier is parsed as a connection string, and its "Driver" key selects
        // the attributes. An unknown or absent driver falls back to a default instance.
        var source = new ConnectionString(dbInfo.GetInstanceIdentifier());
        var collection = new OdbcDriverAttributesColl();
        collection.DriverAttributesColl = OdbcDriverAttributesColl.GetDatabaseTypes();
        return collection.GetOdbcDriverAttributes(source["Driver"]) ?? new OdbcDriverAttributes();
    }

    /// <summary>
    /// Gets the driver attributes by driver name.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    protected static OdbcDriverAttributes GetDriverAttributesByDriverName(IDbConnection connection)
    {
        // Non-ODBC connections get default attributes instead of an exception, so one call site
        // can serve every provider.
        if (connection is not OdbcConnection odbcConnection) return new OdbcDriverAttributes();
        var collection = new OdbcDriverAttributesColl();
        collection.DriverAttributesColl = OdbcDriverAttributesColl.GetDatabaseTypes();
        return collection.GetOdbcDriverAttributesByDriverName(odbcConnection.Driver) ?? new OdbcDriverAttributes();
    }

    /// <inheritdoc cref="DbProviderFactory"/>
    public override DbCommandBuilder CreateCommandBuilder()
    {
        return Factory.CreateCommandBuilder();
    }

    /// <summary>
    /// Creates the connection.
    /// </summary>
    /// <param name="dbInfo">The database information.</param>
    /// <returns></returns>
    public virtual IDbConnection CreateConnection(DatabaseInfo dbInfo)
    {
        // Goes through the lazily created Provider, not the factory. Connection setup from
        // DatabaseInfo is therefore the provider's job.
        return Provider.CreateConnection(dbInfo);
    }

    /// <inheritdoc cref="DbProviderFactory"/>
    public override DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
        return Factory.CreateConnectionStringBuilder();
    }

    /// <inheritdoc cref="DbProviderFactory"/>
    public override DbDataSourceEnumerator CreateDataSourceEnumerator()
    {
        return Factory.CreateDataSourceEnumerator();
    }

    /// <summary>
    /// Executes the bulk command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="rowCount">The row count.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual RowStatus[] ExecuteBulkCommand(IDbCommand command, int rowCount)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Executes the bulk command insert.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="transaction">The transaction.</param>
    /// <param name="options">The options.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public virtual void ExecuteBulkCommandInsert(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Gets the data reader from the bulk insert options.
    /// </summary>
    /// <param name="options"></param>
    /// <returns></returns>
    protected IDataReader GetDataReader(BulkInsertOptions options)
    {
        // Only reads the reader from the options; null is passed through unchanged.
        IDataReader reader = options.Reader;
        return reader;
    }

}

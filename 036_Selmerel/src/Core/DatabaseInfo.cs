/*
 * Holds the settings for one data source and the table it targets, and hands SQL generation, name
 * quoting, connection opening and checks to an IDbProvider. That provider is either pinned with
 * SetDbProvider or looked up from DataProvider on every call, which is why most methods begin with
 * GetProvider(). User and password are kept as plain and encrypted pairs, and each setter
 * refreshes its partner, so XML carries only the encrypted forms. Clone and the copy constructor
 * feed the comparison helpers, and the ShouldSerialize methods leave default values out of XML.
 * Static state shared by all instances samples how often the cloud repository check runs.
 */
using Selmerel.Core.Events;
using Selmerel.Core.Multitenancy;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts.Base;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;

namespace Selmerel.Core;

/// <summary>
/// Marked [Serializable], and serialized through XmlSerializer attributes and ShouldSerialize
/// methods. The provider reference is excluded from serialization, so a deserialized instance looks
/// its provider up from DataProvider.
/// </summary>
[Serializable]
public class DatabaseInfo : IVerifiable, ICloneable
{
    public const string DragDropName = "Selmerel.Core.DatabaseInfo";
    /// <summary>
    /// Not written to XML or JSON. The copy constructor copies the list reference, so a clone
    /// shares the same list with its source.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public List<DataProviderType> providerFilter { get; set; } = [];
    [XmlAttribute]
    public string Protocol { get; set; } = "http";
    public EncryptedString SecurityToken { get; set; } = new();
    public EncryptedString WebProxyUserId { get; set; } = new();
    public EncryptedString WebProxyPassword { get; set; } = new();
    public string RedirectUri { get; set; } = "http://localhost:8050/";
    [XmlAttribute]
    public string Policy { get; set; } = "MBI_SSL";
    [XmlAttribute]
    public string Partner { get; set; } = "crm.dynamics.com";
    /// <summary>
    /// Backing object for TNSNamesFilePath. Only the string path is serialized, and this object is
    /// rebuilt from it.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public FilePath TNSNamesFilePathResolved { get; set; } = new();
    [XmlAttribute]
    public int ConnectionTimeOut { get; set; } = 30;
    /// <summary>
    /// Backing object for FilePath. Its setter goes through SetPath, and its getter reads UncPath.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public FilePath FilePathResolved { get; set; } = new();
    /// <summary>
    /// Reached only through the NoSqlProvider property. NullProvider marks a data source with no
    /// NoSQL provider chosen.
    /// </summary>
    private NoSqlProviderType _NoSqlProvider = NoSqlProviderType.NullProvider;
    private const string localhost = "localhost";
    private string _EncryptedUser;
    /// <summary>
    /// Cache of the downloaded local copy of a cloud FilePath. LocalCopyPath fills it and checks it
    /// again on each read.
    /// </summary>
    private string _LocalCopyPath;
    /// <summary>
    /// Zero means not yet resolved. The Port getter replaces it with a default on first read.
    /// </summary>
    private int _Port;
    private string _User;
    private string _Schema = string.Empty;
    public BinaryDataFormat BinaryDataFormat { get; set; }

    public TenantIsolation Isolation { get; set; } = TenantIsolation.Database;

    [Required(AllowEmptyStrings = true)]
    public string DynamoDBAccessKey { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string DynamoDBSecretKey { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string DynamoDBARN { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string DynamoDBExternalID { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string RegionEndpoint { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string Keyspace { get; set; } = String.Empty;

    [Required(AllowEmptyStrings = true)]
    public string ReplicaServers { get; set; } = String.Empty;

    public int CursorTimeOut { get; set; } = 600;

    public int NumberOfRecordsToScan { get; set; } = 100;

    public string AuthenticationDatabase { get; set; } = "admin";

    /// <summary>
    /// Parameterless constructor, which XmlSerializer needs to build instances during
    /// deserialization.
    /// </summary>
    public DatabaseInfo()
    {
    }

    /// <summary>
    /// The order matters. SetDbProvider must run first because PopulateDetailsWithConnectionString
    /// calls GetProvider, which would otherwise look the provider up from a DataProvider that is
    /// still NullProvider and throw.
    /// </summary>
    public DatabaseInfo(IDbProvider dbProvider, string connectionString)
    {
        SetDbProvider(dbProvider);
        PopulateDetailsWithConnectionString(connectionString);
    }

    /// <summary>
    /// TableInfo already exists from its field initializer. The Database setter therefore also
    /// writes TableInfo.Database, and TableName goes into TableInfo.Name unless it is blank.
    /// </summary>
    public DatabaseInfo(string database, string table, string server)
    {
        Server = server;
        Database = database;
        TableName = table;
    }

    /// <summary>
    /// Copies through the public setters, so their side effects apply to the copy. User and
    /// Password are encrypted again. For Oracle, CommandTimeOut reads 0 and is stored as 0. Reading
    /// Port fixes the source's default port. An MSAccess Database is copied from FilePath. Only the
    /// provider field is copied, not the _providerSet flag, so the copy still looks its provider up
    /// by DataProvider. Reference members such as SecurityToken, ApiAuth and WebAuthentication are
    /// shared with the source. DeviceId, BinaryDataFormat, Host, WebProxyUserId and
    /// WebProxyPassword are not copied.
    /// </summary>
    public DatabaseInfo(DatabaseInfo info)
    {
        _provider = info._provider;

        Database = info.Database;
        AdditionalConnectionString = info.AdditionalConnectionString;
        ConnectionTimeOut = info.ConnectionTimeOut;
        CommandTimeOut = info.CommandTimeOut;
        Server = info.Server;
        DataSource = info.DataSource;
        Schema = info.Schema;
        User = info.User;
        Password = info.Password;
        TableName = info.TableName;
        TableSchema = info.TableSchema;
        UseWindowsAuthentication = info.UseWindowsAuthentication;
        // CreateNewTable was copied above, so setting DataProvider to ODBC here resets it to false
        // on the copy.
        DataProvider = info.DataProvider;
        FilePath = info.FilePath;
        IsAccessWorkgroup = info.IsAccessWorkgroup;
        IsRepository = info.IsRepository;
        IsAccessExclusive = info.IsAccessExclusive;
        AccessWorkgroupSecurityFile = info.AccessWorkgroupSecurityFile;
        CreateNewTable = info.CreateNewTable;
        Port = info.Port;
        Protocol = info.Protocol;
        Account = info.Account;
        Isolation = info.Isolation;
        TNSNamesFilePath = info.TNSNamesFilePath;
        NetService = info.NetService;
        OdbcDataSource = info.OdbcDataSource;
        OdbcConnectionInfoType = info.OdbcConnectionInfoType;
        ConnectionString = info.ConnectionString;
        OverrideDefaultOdbcDriverAttributes = info.OverrideDefaultOdbcDriverAttributes;
        OdbcDriverAttributes = info.OdbcDriverAttributes;
        WebProxy = info.WebProxy;
        ApiAuth = info.ApiAuth;
        SecurityToken = info.SecurityToken;
        UseSandbox = info.UseSandbox;
        RetrieveDeleted = info.RetrieveDeleted;
        ResetCache = info.ResetCache;
        providerFilter = info.providerFilter;
        Policy = info.Policy;
        Partner = info.Partner;
        FriendlyName = info.FriendlyName;
        IsOnPremise = info.IsOnPremise;
        AuthenticationProviderType = info.AuthenticationProviderType;
        AdoDbProviderName = info.AdoDbProviderName;
        IsReadOnly = info.IsReadOnly;
        JobId = info.JobId;
        DatabaseFileName = info.DatabaseFileName;
        StartLine = info.StartLine;
        EncryptionKey = info.EncryptionKey;
        HostName = info.HostName;
        SqlAnywhereAction = info.SqlAnywhereAction;
        SystemID = info.SystemID;
        SystemNumber = info.SystemNumber;
        Client = info.Client;
        IsErp = info.IsErp;
        DestinationName = info.DestinationName;
        UseS3ForStaging = info.UseS3ForStaging;
        S3ConsumerKey = info.S3ConsumerKey;
        S3ConsumerSecret = info.S3ConsumerSecret;
        S3Role = info.S3Role;
        S3Region = info.S3Region;
        S3Bucket = info.S3Bucket;
        UseSharedConnection = info.UseSharedConnection;
        SharedConnectionShareConnectionInstanceAmongDestinations = info.SharedConnectionShareConnectionInstanceAmongDestinations;
        SharedConnectionUseTransaction = info.SharedConnectionUseTransaction;
        SharedConnectionName = info.SharedConnectionName;
        Warehouse = info.Warehouse;
        Role = info.Role;
        StagingProvider = info.StagingProvider;

        AzureSasToken = info.AzureSasToken;
        AzureAccountName = info.AzureAccountName;
        AzureAccessKey = info.AzureAccessKey;
        AzureContainer = info.AzureContainer;

        DynamoDBAccessKey = info.DynamoDBAccessKey;
        DynamoDBSecretKey = info.DynamoDBSecretKey;
        DynamoDBARN = info.DynamoDBARN;
        DynamoDBExternalID = info.DynamoDBExternalID;
        RegionEndpoint = info.RegionEndpoint;

        WebAuthentication = info.WebAuthentication;
        FtpConnectInfo = info.FtpConnectInfo;
        RedirectUri = info.RedirectUri;
        AccessToken = info.AccessToken;
        ExpiresOn = info.ExpiresOn;
        ClientId = info.ClientId;
        ClientSecret = info.ClientSecret;
        ServiceJson = info.ServiceJson;

        IsNoSql = info.IsNoSql;
        UseSSL = info.UseSSL;
        IsAssumeRole = info.IsAssumeRole;
        DescriptorFilePath = info.DescriptorFilePath;
        UseCurrentDatabase = info.UseCurrentDatabase;
        IsReplicaEnabled = info.IsReplicaEnabled;
        UseTLS = info.UseTLS;
        AllowDiskUse = info.AllowDiskUse;
        ReplicaServers = info.ReplicaServers ?? string.Empty;
        ReadPreference = info.ReadPreference;
        AuthenticationDatabase = info.AuthenticationDatabase;
        CursorTimeOut = info.CursorTimeOut;
        NumberOfRecordsToScan = info.NumberOfRecordsToScan;
        Keyspace = info.Keyspace ?? string.Empty;
        NoSqlProvider = info.NoSqlProvider;
        AuthenticationType = info.AuthenticationType;

        Tenant = info.Tenant;

        // Replaces the TableInfo that the TableName and TableSchema assignments above filled in
        // with a copy made by the TableInfo copy constructor. The clone does not share its table
        // object with the source.
        if (info.TableInfo != null)
        {
            TableInfo = new TableInfo(info.TableInfo);
        }
    }

    public bool IsReadOnly { get; set; }

    [XmlIgnore]
    [JsonIgnore]
    public string Tenant { get; set; }


    /// <summary>
    /// The first read with no port set stores a default: the pinned provider's DefaultPort if there
    /// is one, else the value from ConnectInfoMethods for DataProvider. Once stored, the value
    /// stays, so changing DataProvider later keeps the old port. Setting 0 makes the next read
    /// resolve it again.
    /// </summary>
    [XmlAttribute]
    [Parameterize(186)]
    public int Port
    {
        get
        {
            if (_Port == 0)
                _Port = _provider?.DefaultPort ?? ConnectInfoMethods.GetDefaultPort(DataProvider);

            return _Port;
        }

        set { _Port = value; }
    }

    public string Account { get; set; }

    public string Warehouse { get; set; }

    public string Role { get; set; }

    /// <summary>
    /// Returns or sets the Database here as well, for the sake of code that uses this property while working with Oracle data sources
    /// not to break.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public string ServiceName { get => Database; set => Database = value; }

    public string S3ConsumerKey { get; set; }

    public string S3ConsumerSecret { get; set; }

    public string S3Role { get; set; }

    public string S3Region { get; set; }

    public bool UseSharedConnection { get; set; }

    public string SharedConnectionName { get; set; }

    public bool? SharedConnectionShareConnectionInstanceAmongDestinations { get; set; }

    public bool? SharedConnectionUseTransaction { get; set; }

    public string S3Bucket { get; set; }

    public bool UseS3ForStaging { get; set; }

    public StagingProviders StagingProvider { get; set; }

    public string AzureSasToken { get; set; }

    public string AzureContainer { get; set; }

    public string AzureAccessKey { get; set; }

    public string AzureAccountName { get; set; }

    private WebAuthentication _webAuthentication;
    /// <summary>
    /// Created lazily, so this getter never returns null. ShouldSerializeWebAuthentication reads
    /// the field directly to avoid creating one.
    /// </summary>
    public WebAuthentication WebAuthentication
    {
        get => _webAuthentication ??= new(); set => _webAuthentication = value;
    }

    public string ClientSecret { get; set; }

    public string ServiceJson { get; set; }

    private FtpConnectInfo _ftpConnectInfo;
    /// <summary>
    /// When no value has been set, each read builds a fresh default instance with an empty shared
    /// connection name and FTPS details, and does not store it. Changes made to that returned
    /// default are lost unless it is assigned back.
    /// </summary>
    [JsonIgnore]
    public FtpConnectInfo FtpConnectInfo
    {
        get
        {
            var result = _ftpConnectInfo;
            if (result is null)
            {
                result = new FtpConnectInfo();
                result.sharedConnectionName = string.Empty;
                result.Details = new FtpsProtocolDetails();
            }

            return result;
        }
        set => _ftpConnectInfo = value;
    }

    public string SystemID { get; set; }

    public string SystemNumber { get; set; }

    public string Client { get; set; }

    public string DestinationName { get; set; }

    public bool IsErp { get; set; }

    public string DatabaseFileName { get; set; }

    public string EncryptionKey { get; set; }

    public string StartLine { get; set; }

    public string HostName { get; set; }

    public SqlAnywhereActionEnums SqlAnywhereAction { get; set; }

    /// <summary>
    /// Gets or sets if Sandbox is to be used
    /// </summary>
    public bool UseSandbox { get; set; }

    /// <summary>
    /// True if will retrieve those deleted on base module
    /// </summary>
    public bool RetrieveDeleted { get; set; }

    /// <summary>
    /// True if you want to get fresh copy of fields from the server instead
    /// of the cached copy.
    /// </summary>
    public bool ResetCache { get; set; }

    /// <summary>
    /// Get or set the Web Proxy
    /// </summary>
    public string WebProxy { get; set; }

    /// <summary>
    /// Get or set the OAuthTokenParam
    /// </summary>
    public OAuthTokenParam ApiAuth { get; set; }

    /// <summary>
    /// Set by CreateAndOpenConnection(jobId) before the connection opens. The values 0 and -1 are
    /// not serialized.
    /// </summary>
    public long JobId { get; set; }

    /// <summary>
    /// Backing field for Database. The Database getter ignores it for MSAccess.
    /// </summary>
    private string _Database;
    [XmlAttribute]
    public string ClientId { get; set; }

    [XmlAttribute]
    public AuthenticationType AuthenticationType { get; set; }

    public string AccessToken { get; set; }

    public string ExpiresOn { get; set; }

    [XmlAttribute]
    public string FriendlyName { get; set; }

    [XmlAttribute]
    public string DeviceId { get; set; }

    [XmlAttribute]
    public string AuthenticationProviderType { get; set; }

    [XmlAttribute]
    public bool IsOnPremise { get; set; }

    [XmlAttribute]
    public bool IsRepository { get; set; }

    /// <summary>
    /// Stores the value inside TNSNamesFilePathResolved rather than in a field of its own.
    /// </summary>
    [XmlAttribute]
    public string TNSNamesFilePath
    {
        get => TNSNamesFilePathResolved.Path;
        set => TNSNamesFilePathResolved.Path = value;
    }

    /// <summary>
    /// Fetches the provider before storing the string, so an unset provider throws
    /// DbProviderException with ConnectionString left unchanged. The provider then parses
    /// ConnectionString into the other properties of this same instance.
    /// </summary>
    public void PopulateDetailsWithConnectionString(string connectionString)
    {
        var provider = GetProvider();
        ConnectionString = connectionString;
        provider.BuildDataBaseInfoWithConnectionString(this);
    }

    [XmlAttribute]
    public string DescriptorFilePath { get; set; }

    [XmlAttribute]
    public string NetService { get; set; }

    /// <summary>
    /// Oracle and OracleOci always report 0, whatever was assigned. CreateCommand passes that 0 to
    /// every command they create. The stored value comes back if DataProvider changes.
    /// </summary>
    [XmlAttribute]
    public int CommandTimeOut
    {
        get
        {
            if (DataProvider == DataProviderType.Oracle || DataProvider == DataProviderType.OracleOci)
                return 0;

            return _CommandTimeOut;
        }
        set => _CommandTimeOut = value;
    }

    [XmlAttribute]
    public string AccessWorkgroupSecurityFile { get; set; }

    /// <summary>
    /// Returns the resolved UNC form of the path, or null when that is blank. A value read back may
    /// therefore differ from the string that was assigned.
    /// </summary>
    [XmlAttribute]
    public string FilePath
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(FilePathResolved.UncPath))
                return FilePathResolved.UncPath;

            return null;
        }
        set => FilePathResolved.SetPath(value);
    }

    /// <summary>
    /// A local path is returned as it is. A cloud path is downloaded once and cached, and
    /// downloaded again only when the cached file is gone. An empty FilePath gives null. The setter
    /// changes FilePath, not the cache.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public string LocalCopyPath
    {
        get
        {
            if (string.IsNullOrEmpty(FilePath))
                return null;

            if (!CloudPath.IsCloudPath(FilePath))
                // Not a cloud path, so no need for a copy, just return the path.
                return FilePath;

            if (string.IsNullOrEmpty(_LocalCopyPath) || !Core.FilePath.FileExists(_LocalCopyPath))
                _LocalCopyPath = CloudPath.GetLocalCopy(FilePath);

            return _LocalCopyPath;
        }
        set => FilePath = value;
    }

    [XmlAttribute]
    public bool IsAccessWorkgroup { get; set; }

    [XmlAttribute]
    public bool CreateNewTable { get; set; }

    [XmlAttribute]
    public bool IsAccessExclusive { get; set; }
    private DataProviderType _DataProvider = DataProviderType.NullProvider;

    /// <summary>
    /// Switching to ODBC clears CreateNewTable. Setting CreateNewTable afterwards can still turn it
    /// back on.
    /// </summary>
    [XmlAttribute]
    [Parameterize(380, IsMasked = true)]
    public DataProviderType DataProvider
    {
        get => _DataProvider;
        set
        {
            _DataProvider = value;
            if (value == DataProviderType.ODBC)
            {
                CreateNewTable = false;
            }
        }
    }

    [XmlAttribute]
    public string DataSource { get; set; }

    [XmlAttribute]
    [Parameterize(404, IsMasked = true)]
    public string Server { get; set; }

    /// <summary>
    /// For MSAccess the database is the file, so the getter returns FilePath and the assigned name
    /// is only stored. The setter keeps TableInfo.Database in step with the new value.
    /// </summary>
    [XmlAttribute]
    [Parameterize(411, IsMasked = true)]
    public string Database
    {
        get => DataProvider == DataProviderType.MSAccess ? FilePath : _Database;

        set
        {
            _Database = value;
            if (TableInfo != null)
                TableInfo.Database = value;
        }
    }

    /// <summary>
    /// Access has no schemas, so the getter returns an empty string for MSAccess while keeping the
    /// stored value.
    /// </summary>
    [XmlAttribute]
    [Parameterize(432, IsMasked = true)]
    public string Schema
    {
        get => DataProvider != DataProviderType.MSAccess ? _Schema : string.Empty;
        set => _Schema = value;
    }

    /// <summary>
    /// Not serialized in plain form. Each assignment also fills _EncryptedUser, and null or empty
    /// gives an empty encrypted value.
    /// </summary>
    [JsonIgnore]
    [Parameterize(443, IsMasked = true)]
    [XmlIgnore]
    public string User
    {
        get => _User;
        set
        {
            _User = value;
            _EncryptedUser = !string.IsNullOrEmpty(value) ? Encrypt.DoEncrypt(value) : "";
        }
    }

    /// <summary>
    /// The persisted form of User. Assigning it, as XML deserialization does, decrypts into _User,
    /// and null or empty sets User to an empty string.
    /// </summary>
    [XmlAttribute]
    [Parameterize(456, IsMasked = true)]
    public string EncryptedUser
    {
        get => _EncryptedUser;
        set
        {
            _EncryptedUser = value;
            _User = !string.IsNullOrEmpty(value) ? Encrypt.Decrypt(value) : "";
        }
    }

    private string _Password;
    /// <summary>
    /// Like User: each assignment also re-encrypts into _EncryptedPassword, and only
    /// EncryptedPassword reaches XML.
    /// </summary>
    [JsonIgnore]
    [Parameterize(472, IsMasked = true)]
    [XmlIgnore]
    public string Password
    {
        get => _Password;
        set
        {
            _Password = value;
            _EncryptedPassword = !string.IsNullOrEmpty(value) ? Encrypt.DoEncrypt(value) : "";
        }
    }

    private string _EncryptedPassword;
    /// <summary>
    /// Assigning it decrypts into _Password, so a loaded instance has a usable Password.
    /// </summary>
    [XmlAttribute]
    [Parameterize(484, IsMasked = true)]
    public string EncryptedPassword
    {
        get => _EncryptedPassword;
        set
        {
            _EncryptedPassword = value;
            _Password = !string.IsNullOrEmpty(value) ? Encrypt.Decrypt(value) : "";
        }
    }

    /// <summary>
    /// The setter turns null into a new TableInfo, so this property never reads as null.
    /// </summary>
    private TableInfo _TableInfo = new();
    [JsonIgnore]
    [XmlIgnore]
    public TableInfo TableInfo { get => _TableInfo; set => _TableInfo = value ?? new TableInfo(); }

    private OdbcDriverAttributes _OdbcDriverAttributes;
    /// <summary>
    /// Non-ODBC providers always get null, even when a value was assigned. For ODBC a default
    /// object is created on first read and kept.
    /// </summary>
    public OdbcDriverAttributes OdbcDriverAttributes
    {
        get => DataProvider == DataProviderType.ODBC
            ? _OdbcDriverAttributes ??= new OdbcDriverAttributes()
            : null;
        set => _OdbcDriverAttributes = value;
    }

    public bool OverrideDefaultOdbcDriverAttributes { get; set; }

    /// <summary>
    /// A null or blank assignment is ignored, so the previous table name stays. The copy
    /// constructor and XML loading depend on this when the source had no name.
    /// </summary>
    [XmlAttribute]
    public string TableName
    {
        get => TableInfo?.Name;
        set
        {
            TableInfo ??= new TableInfo();
            if (!string.IsNullOrWhiteSpace(value))
                TableInfo.Name = value;
        }
    }

    /// <summary>
    /// Reads as empty for MSAccess, like Schema. Unlike TableName, a blank value is stored.
    /// </summary>
    [XmlAttribute]
    public string TableSchema
    {
        get => DataProvider != DataProviderType.MSAccess ? TableInfo?.Schema : string.Empty;
        set
        {
            TableInfo ??= new TableInfo();
            TableInfo.Schema = value;
        }
    }

    /// <summary>
    /// Joins schema and name with a dot and adds no quoting. For example, TableSchema "dbo" and
    /// TableName "Orders" give "dbo.Orders". With no schema or with MSAccess the result is just the
    /// name, or empty if there is no name. Quoted names come from BuildTableName instead.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public string FullTableName
    {
        get
        {
            return string.IsNullOrEmpty(TableSchema) || DataProvider == DataProviderType.MSAccess
                ? TableName ?? string.Empty
                : TableSchema + "." + TableName;
        }
    }
    public string AdditionalConnectionString { get; set; }

    [XmlAttribute]
    public bool UseWindowsAuthentication { get; set; }

    [XmlAttribute]
    public bool UseCurrentDatabase { get; set; }

    public string AdoDbProviderName { get; set; }

    // Not serializable.
    [JsonIgnore]
    [XmlIgnore]
    public IServerComponentHost Host { get; set; }

    /// <summary>
    /// True when no relational provider was chosen. NoSQL settings can still exist, so ToString and
    /// GetProperties check IsNoSql first.
    /// </summary>
    public bool IsNotSet => DataProvider == DataProviderType.NullProvider;

    /// <summary>
    /// Delegates to the copy constructor, so a clone shares the reference members listed there and
    /// looks its provider up again.
    /// </summary>
    public object Clone()
    {
        return new DatabaseInfo(this);
    }

    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
    }

    /// <summary>
    /// Returns an ISqlCodeGenerator instance responsible for code generation.
    /// </summary>
    public ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql)
    {
        return GetProvider().CreateSqlCodeGenerator(sql, this);
    }

    public string GenerateSql(SqlBase sql)
    {
        return GetProvider().CreateSqlCodeGenerator(sql, this).GenerateSql();
    }

    public string GenerateSql(SqlBase sql, IHasDynamicPushdownInfo info)
    {
        return GetProvider().CreateSqlCodeGenerator(sql, this).GenerateSql(info);
    }

    private int _CommandTimeOut = 90;

    /// <summary>
    /// Stores jobId on this instance before opening, so the provider can read JobId while it builds
    /// the connection.
    /// </summary>
    public IDbConnection CreateAndOpenConnection(long jobId, HostConnectionUsage usage = HostConnectionUsage.None)
    {
        JobId = jobId;
        return GetProvider().CreateAndOpenConnection(this, Host, usage);
    }

    public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.None)
    {
        return GetProvider().CreateAndOpenConnection(this, Host, usage);
    }

    /// <summary>
    /// Applies CommandTimeOut, which is 0 for Oracle. A null connection or transaction is assigned
    /// as it is, and the caller attaches one before executing.
    /// </summary>
    public IDbCommand CreateCommand(string commandText, IDbConnection connection = null, IDbTransaction transaction = null)
    {
        var newCommand = GetProvider().CreateCommand(commandText);
        newCommand.CommandTimeout = CommandTimeOut;
        newCommand.Connection = connection;
        newCommand.Transaction = transaction;
        return newCommand;
    }

    /// <summary>
    /// Compares server names as plain text, ignoring case, with no DNS lookup. Database names are
    /// compared with ==, which is case-sensitive.
    /// </summary>
    public bool IsSameDatabase(DatabaseInfo info)
    {
        return IsSameServer(Server, info.Server, false) && Database == info.Database;
    }

    public bool IsSameDatabase(DatabaseInfo info, bool resolveServerNames)
    {
        return IsSameServer(Server, info.Server, resolveServerNames) && Database == info.Database;
    }

    /// <summary>
    /// Two nulls match. One null or empty name, or two empty names, never match. Without
    /// resolution, "SRV1" and "srv1" match. With resolution, each name's host part is looked up in
    /// DNS and the canonical host names are compared exactly. A DNS SocketException becomes a
    /// DbProviderException.
    /// </summary>
    public bool IsSameServer(string serverA, string serverB, bool resolveServerPaths)
    {
        if (serverA == null && serverB == null)
            return true;

        if (string.IsNullOrEmpty(serverA) || string.IsNullOrEmpty(serverB))
            return false;

        if (!resolveServerPaths)
            return serverA.Equals(serverB, JaldaLinContext.Comparers.CaseInsensitiveStringComparison);

        try
        {
            // Resolve names like "HOST\INSTANCE" and "LOCALHOST\INSTANCE" to check whether the DBs are on the same server.
            var dnsEntryA = GetHostEntry(serverA);
            var dnsEntryB = GetHostEntry(serverB);
            return dnsEntryA.HostName.Equals(dnsEntryB.HostName);
        }
        catch (SocketException exception)
        {
            throw new DbProviderException(Localizable.Messages.CouldNotEstablishAConnectionWithTheServer.Text, exception);
        }
    }

    /// <summary>
    /// Drops any instance part after a backslash and maps "." to localhost. For example,
    /// "SRV01\SQLEXPRESS" looks up "SRV01", and ".\SQLEXPRESS" looks up "localhost".
    /// </summary>
    private IPHostEntry GetHostEntry(string server)
    {
        var separatorIndex = server.IndexOf(@"\", JaldaLinContext.Comparers.CaseSensitiveStringComparison);
        var hostName = separatorIndex < 0 ? server : server.Substring(0, separatorIndex);
        if (hostName == ".")
            hostName = localhost;

        return Dns.GetHostEntry(hostName);
    }

    /// <summary>
    /// A missing table schema falls back to the user name, as the default schema. So schema "" with
    /// user "sales" matches schema "sales" on the same server and database when the table names are
    /// equal.
    /// </summary>
    public bool IsSameTable(DatabaseInfo info)
    {
        var schemaA = string.IsNullOrEmpty(TableSchema) ? User : TableSchema;
        var schemaB = string.IsNullOrEmpty(info.TableSchema) ? info.User : info.TableSchema;
        return IsSameDatabase(info) && schemaA == schemaB && TableName == info.TableName;
    }

    /// <summary>
    /// After this call, the given provider wins over lookup by DataProvider for the life of this
    /// instance. The flag is not serialized and is not carried by the copy constructor.
    /// </summary>
    public void SetDbProvider(IDbProvider provider)
    {
        _provider = provider;
        _providerSet = true;
    }

    /// <summary>
    /// Excluded from binary serialization. It holds live provider behaviour, not settings.
    /// </summary>
    [NonSerialized()]
    private IDbProvider _provider;
    private bool _providerSet;

    /// <summary>
    /// Returns the pinned provider, or the registered provider for DataProvider. It throws
    /// DbProviderException when the result is an empty null provider, which is what an unset
    /// DataProvider gives.
    /// </summary>
    public IDbProvider GetProvider()
    {
        var ret = _providerSet ? _provider : JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(DataProvider);
        if (ret is INullDbProvider { IsEmpty: true })
            throw new DbProviderException(Localizable.Messages.DatabaseInfoNotSet.Text);

        return ret;
    }

    /// <summary>
    /// Same lookup as GetProvider, but reports the outcome instead of throwing.
    /// </summary>
    public bool IsProviderSet()
    {
        var provider = _providerSet ? _provider : JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(DataProvider);
        return provider is not INullDbProvider { IsEmpty: true };
    }

    /// <summary>
    /// Concatenates the upper-cased ToString text, the plain password, the security token, the web
    /// authentication fields and the NoSQL fields, with no separators. The result contains secrets,
    /// so it suits comparisons and keys, not display.
    /// </summary>
    public string GetInstanceIdentifier()
    {
        return ToString().ToUpper() + Password + SecurityToken?.Value + GetWebAuthenticationIdentifier() + GetNoSqlInstanceIdentifier();
    }

    private string GetWebAuthenticationIdentifier()
    {
        // WebAuthentication is created on demand by its getter, so the concatenation always runs.
        // Null token fields add nothing.
        return WebAuthentication == null ? string.Empty
            : WebAuthentication.AuthenticationMethod + WebAuthentication.FilePath + WebAuthentication.AccessToken + WebAuthentication.RefreshToken;
    }

    /// <summary>
    /// Cheap checks run first: the identifier strings, then password and token. If neither side has
    /// a pinned provider, that is enough. If only one side has one, they differ. If both do,
    /// relational settings go to the provider's AreDbInfoEqual, and NoSQL settings go to
    /// AreNoSqlValuesEqual.
    /// </summary>
    public bool AreValuesEqual(DatabaseInfo info)
    {
        bool equal = GetInstanceIdentifier() == info.GetInstanceIdentifier();

        if (!equal)
            return false;

        if (Password != info.Password || SecurityToken?.Value != info.SecurityToken?.Value)
            return false;

        if (!_providerSet && !info._providerSet)
            return true;

        if (!_providerSet || !info._providerSet)
            return false;

        if (!IsNoSql && !GetProvider().AreDbInfoEqual(this, info))
            return false;

        if (IsNoSql && !AreNoSqlValuesEqual(info))
            return false;

        return true;
    }

    public string BuildColumnName(string columnName)
    {
        return GetProvider().BuildColumnName(columnName);
    }

    public string BuildColumnName(string tableName, string columnName)
    {
        return GetProvider().BuildColumnName(tableName, columnName);
    }

    public string BuildFullColumnName(string schemaName, string tableName, string columnName)
    {
        return GetProvider().BuildFullColumnName(this, schemaName, tableName, columnName);
    }
    public string BuildFullColumnName(string columnName)
    {
        return GetProvider().BuildFullColumnName(this, TableSchema, TableName, columnName);
    }

    public string BuildFullColumnName(string tableName, string columnName)
    {
        return GetProvider().BuildFullColumnName(this, TableSchema, tableName, columnName);
    }

    public string BuildTableName(string schema, string tableName)
    {
        return GetProvider().BuildTableName(schema, tableName);
    }

    public string BuildTableName(string tableName)
    {
        return GetProvider().BuildTableName(tableName);
    }

    public string BuildTableName()
    {
        return GetProvider().BuildTableName(TableSchema, TableName);
    }

    /// <summary>
    /// Only CPException is turned into false. Any other exception from the provider, including a
    /// missing provider from GetProvider, is thrown to the caller.
    /// </summary>
    public bool IsValid(bool checkForDatabase = false)
    {
        try
        {
            GetProvider().VerifyDatabaseInfo(this, checkForDatabase);
            return true;
        }
        catch (CPException)
        {
            return false;
        }
    }

    /// <summary>
    /// The case-insensitive path builds its own text instead of asking the provider. This lets two
    /// settings that differ only in server or user casing produce the same string.
    /// </summary>
    public string GetDetailWithTableName(bool includeFullName = true, bool caseInsensitive = false)
    {
        var detail = caseInsensitive
            ? GetCaseInsensitiveDetailWithTableName()
            : GetDetail(includeDatabase: true);

        return detail + GetTableInfo(includeFullName);
    }

    /// <summary>
    /// Lower-cases the server and user but keeps the database casing. Null server or user values
    /// appear as empty text.
    /// </summary>
    private string GetCaseInsensitiveDetailWithTableName()
    {
        return GetProvider().Name + ":  " + Server?.ToLower() +
            Strings.DB + Database + Strings.User1 + User?.ToLower() + ".";
    }

    /// <summary>
    /// Returns empty text when the table has no name. Otherwise the full or schema-qualified name
    /// is placed into the localized table format string.
    /// </summary>
    public string GetTableInfo(bool includeFullName)
    {
        if (TableInfo == null)
            return null;

        var name = includeFullName ? TableInfo.FullName : TableInfo.SchemaTableName;
        return TableInfo != null && !string.IsNullOrEmpty(TableInfo.Name)
            ? string.Format(Strings.TableP0, name)
            : string.Empty;
    }

    /// <summary>
    /// Unlike IsValid, this keeps the reason: a DbProviderException becomes a verification error in
    /// the context. Other exceptions are thrown to the caller.
    /// </summary>
    public void Verify(VerificationContext context, bool checkForDatabase)
    {
        try
        {
            GetProvider().VerifyDatabaseInfo(this, checkForDatabase);
        }
        catch (DbProviderException exception)
        {
            context.Messages.Add(new VerificationError(exception.Message) { ErrorInfo = new ErrorInfo(exception) });
        }
    }

    /// <summary>
    /// A null result means the connection opened. When no provider is set, the error text is
    /// ToString's "not set" message and nothing is opened. Any exception from creating, opening or
    /// checking is caught and prefixed with the localized message. The connection is disposed when
    /// the method returns.
    /// </summary>
    public ErrorInfo GetConnectionError(string databaseName = null)
    {
        if (IsNotSet)
            return new ErrorInfo(ToString());

        var name = databaseName == null ? "" : $" {databaseName}";
        try
        {
            using var conn = GetProvider().CreateConnection(this);
            conn.Open();

            // In cloud deployments, the repository check runs only on the calls that
            // ShouldValidate lets through for this schema, not every time.
            if (JaldaLinContext.IsCloudDeployment && !string.IsNullOrEmpty(Schema) && ShouldValidate(Schema))
                ValidateRepo(conn);

            return null;
        }
        catch (Exception ex)
        {
            return new ErrorInfo(ex) { Message = string.Format(Localizable.Messages.ErrorConnectingToP0.Text, name) + ex.Message };
        }
    }

    private void ValidateRepo(IDbConnection conn)
    {
        var cloudRepo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var isCloudRepo = Server == cloudRepo.Server && Database == cloudRepo.Database && Schema == cloudRepo.Schema;

        // OBJECT_ID and QUOTENAME are SQL Server's: a PostgreSQL repository's table is looked up by its provider.
        if (!isCloudRepo && DataProvider == DataProviderType.PostgreSql)
        {
            if (!GetProvider().DoesTableExist(this, new TableInfo("ScheduledTask", Schema)))
                throw new DbProviderException($"Table {Schema}.ScheduledTask not found");
            return;
        }

        var query = !isCloudRepo
            ? $"SELECT 1 WHERE OBJECT_ID(QUOTENAME(@s) + '.ScheduledTask', 'U') IS NOT NULL"
            : $"SELECT schema_name FROM INFORMATION_SCHEMA.SCHEMATA WHERE schema_name = @s";

        using var command = conn.CreateCommand();
        command.CommandText = query;

        var parameter = command.CreateParameter();
        parameter.ParameterName = "@s";
        parameter.Value = Schema;
        command.Parameters.Add(parameter);

        // Both queries return no row when the object is missing, so a null scalar means failure.
        var scalar = command.ExecuteScalar();
        if (scalar is null)
            throw new DbProviderException(
                isCloudRepo ? string.Format(Localizable.Messages.SchemaP0NotFound.Text, Schema) :
                $"Table {Schema}.ScheduledTask not found");
    }

    /// <summary>
    /// Static, so it is shared by every instance and thread, and keyed by schema name. Nothing in
    /// this class removes entries.
    /// </summary>
    private static readonly ConcurrentDictionary<string, int> _schemaCounters = new();
    /// <summary>
    /// AddOrUpdate makes the count increase atomically. The check runs on the 1st call for a schema
    /// and then on every 100th. For example, calls 1, 100 and 200 return true, while calls 2 to 99
    /// return false.
    /// </summary>
    private static bool ShouldValidate(string schema)
    {
        var count = _schemaCounters.AddOrUpdate(
            schema,
            _ => 1,
            (_, old) => old + 1);

        return count == 1 || count % 100 == 0;
    }

    /// <summary>
    /// Compares the provider-built connection strings of two clones, ignoring case. When this
    /// provider supports cross-database joins, both database names are blanked first, so two
    /// databases on one server count as the same instance. For example, server A with database X
    /// matches server A with database Y. If both connection strings are null, the result is true.
    /// </summary>
    public bool IsDatabaseInstanceSame(DatabaseInfo other)
    {
        if (other == null)
            return false;

        var isCrossDbSupported = GetProvider().SupportsCrossDatabaseJoins;
        var thisInfo = (DatabaseInfo)Clone();
        var otherInfo = (DatabaseInfo)other.Clone();

        if (isCrossDbSupported)
            thisInfo.Database = otherInfo.Database = string.Empty;

        var thisProvider = GetProvider();
        var otherProvider = other.GetProvider();

        return thisProvider.GetConnectionString(thisInfo)?.ToLower() == otherProvider.GetConnectionString(otherInfo)?.ToLower();
    }

    /// <summary>
    /// The provider decides the wording. This throws through GetProvider when no provider is set.
    /// </summary>
    public string GetDetail(bool includeDatabase = true)
    {
        return GetProvider().GetDetail(this, includeDatabase);
    }

    /// <summary>
    /// NoSQL settings use their own format. An unset provider gives a short localized message.
    /// Otherwise it lists provider, schema, server and database, and the user unless Windows
    /// authentication or the Adm provider is in use. With Windows authentication, a network-user
    /// label appears instead of the name.
    /// </summary>
    public override string ToString()
    {
        if (IsNoSql)
            return ToStringNoSql();

        var result = new StringBuilder();
        if (!IsNotSet || IsNoSql)
        {
            result.AppendFormat(Strings.DataBaseInfo_Provider + ":{0}; ", IsNoSql ? NoSqlProvider : DataProvider);
            result.AppendFormat("Schema:{0}; ", Schema);
            result.AppendFormat(Strings.DataBaseInfo_Server + ":{0}; ", Server);
            result.AppendFormat(Strings.DataBaseInfo_Database + ":{0}; ", Database);
            if (User != null && !UseWindowsAuthentication && DataProvider != DataProviderType.Adm)
            {
                result.AppendFormat(Strings.DataBaseInfo_User + ":{0};", User);
            }
            if (UseWindowsAuthentication)
            {
                result.AppendFormat(Strings.DataBaseInfo_User + ":{0};", Strings.DataBaseInfo_NetworkUser);
            }
        }
        else
        {
            result.AppendFormat(Localizable.Messages.DatabaseInfoNotSetShort.Text);
        }
        return result.ToString();
    }

    /// <summary>
    /// Returns null when the provider does not implement IAdmDbProvider.
    /// </summary>
    public IDataModelInfo GetModelInfo()
    {
        return (GetProvider() as IAdmDbProvider)?.GetDataModelInfo(this);
    }

    /// <summary>
    /// For example, server "SRV" and database "Sales" give "SRV/Sales". With no server, it gives
    /// just "Sales".
    /// </summary>
    public string GetTitleConnectionInfo(bool caseInsensitive = false)
    {
        var serverPart = string.IsNullOrEmpty(Server)
            ? ""
            : (caseInsensitive ? Server.ToLower() : Server) + "/";

        return serverPart + Database;
    }

    // Utility to dynamically build a Connect Info object using meta data.
    public MetaObject BuildParameterInfoMetaObject(string name)
    {
        // Each element is named after the enum value's text and typed as a string, whatever the
        // property's real type.
        var metaObject = new MetaObject() { Name = name };

        var properties = GetProperties();
        if (properties.Length == 0)
            return metaObject;

        foreach (var property in properties)
            metaObject.AddElement(property.ToString(), DataType.String);

        return metaObject;
    }

    /// <summary>
    /// ERP takes precedence over NoSQL, and NoSQL over the relational provider. An unset relational
    /// provider gives an empty list rather than an exception.
    /// </summary>
    private ConnectInfoPropertyTypes[] GetProperties()
    {
        if (IsErp)
            return GetErpParameterableProperties();
        if (IsNoSql)
            return GetNoSqlParameterableProperties();
        if (!IsNotSet)
            return GetProvider().ParameterableProperties;

        return Array.Empty<ConnectInfoPropertyTypes>();
    }

    public ConnectInfoPropertyTypes[] GetErpParameterableProperties()
    {
        return new[] {
            ConnectInfoPropertyTypes.Server,
            ConnectInfoPropertyTypes.SystemNumber,
            ConnectInfoPropertyTypes.User,
            ConnectInfoPropertyTypes.Password,
            ConnectInfoPropertyTypes.Client
        };
    }

    public string OdbcDataSource { get; set; }
    public OdbcConnectionInfoType OdbcConnectionInfoType { get; set; }

    public string ConnectionString { get; set; }

    #region ShouldSerialize methods
    public bool ShouldSerializeAccessToken()
    {
        return !string.IsNullOrWhiteSpace(AccessToken);
    }

    public bool ShouldSerializeAccessWorkgroupSecurityFile()
    {
        return !string.IsNullOrWhiteSpace(AccessWorkgroupSecurityFile);
    }

    public bool ShouldSerializeAccount()
    {
        return !string.IsNullOrWhiteSpace(Account);
    }

    public bool ShouldSerializeAdditionalConnectionString()
    {
        return !string.IsNullOrWhiteSpace(AdditionalConnectionString);
    }

    public bool ShouldSerializeAdoDbProviderName()
    {
        return !string.IsNullOrWhiteSpace(AdoDbProviderName);
    }

    public bool ShouldSerializeAllowDiskUse()
    {
        return AllowDiskUse;
    }

    public bool ShouldSerializeApiAuth()
    {
        return ApiAuth != null;
    }

    public bool ShouldSerializeAuthenticationDatabase()
    {
        return AuthenticationDatabase != "admin";
    }

    public bool ShouldSerializeAuthenticationProviderType()
    {
        return AuthenticationProviderType != null;
    }

    public bool ShouldSerializeAuthenticationType()
    {
        return AuthenticationType != default;
    }

    public bool ShouldSerializeAzureAccessKey()
    {
        return !string.IsNullOrWhiteSpace(AzureAccessKey);
    }

    public bool ShouldSerializeAzureAccountName()
    {
        return !string.IsNullOrWhiteSpace(AzureAccountName);
    }

    public bool ShouldSerializeAzureContainer()
    {
        return !string.IsNullOrWhiteSpace(AzureContainer);
    }

    public bool ShouldSerializeAzureSasToken()
    {
        return !string.IsNullOrWhiteSpace(AzureSasToken);
    }
    public bool ShouldSerializeBinaryDataFormat()
    {
        return BinaryDataFormat != default;
    }
    public bool ShouldSerializeClient()
    {
        return !string.IsNullOrWhiteSpace(Client);
    }

    public bool ShouldSerializeClientId()
    {
        return !string.IsNullOrWhiteSpace(ClientId);
    }

    public bool ShouldSerializeClientSecret()
    {
        return !string.IsNullOrWhiteSpace(ClientSecret);
    }

    /// <summary>
    /// For Oracle the property reads 0, so 0 is written for those providers.
    /// </summary>
    public bool ShouldSerializeCommandTimeOut()
    {
        return CommandTimeOut != 90;
    }

    public bool ShouldSerializeConnectionString()
    {
        return !string.IsNullOrWhiteSpace(ConnectionString);
    }

    public bool ShouldSerializeConnectionTimeOut()
    {
        return ConnectionTimeOut != 15;
    }

    public bool ShouldSerializeCreateNewTable()
    {
        return CreateNewTable;
    }

    public bool ShouldSerializeCursorTimeOut()
    {
        return CursorTimeOut != 600;
    }

    public bool ShouldSerializeDataProvider()
    {
        return DataProvider != DataProviderType.NullProvider;
    }

    public bool ShouldSerializeDataSource()
    {
        return !string.IsNullOrWhiteSpace(DataSource);
    }

    public bool ShouldSerializeDatabase()
    {
        return !string.IsNullOrWhiteSpace(Database);
    }

    public bool ShouldSerializeDatabaseFileName()
    {
        return !string.IsNullOrWhiteSpace(DatabaseFileName);
    }

    public bool ShouldSerializeDescriptorFilePath()
    {
        return !string.IsNullOrWhiteSpace(DescriptorFilePath);
    }

    public bool ShouldSerializeDestinationName()
    {
        return !string.IsNullOrWhiteSpace(DestinationName);
    }

    public bool ShouldSerializeDeviceId()
    {
        return !string.IsNullOrWhiteSpace(DeviceId);
    }

    public bool ShouldSerializeDynamoDBARN()
    {
        return !string.IsNullOrEmpty(DynamoDBARN);
    }

    public bool ShouldSerializeDynamoDBAccessKey()
    {
        return !string.IsNullOrWhiteSpace(DynamoDBAccessKey);
    }

    public bool ShouldSerializeDynamoDBExternalID()
    {
        return !string.IsNullOrWhiteSpace(DynamoDBExternalID);
    }

    public bool ShouldSerializeDynamoDBSecretKey()
    {
        return !string.IsNullOrWhiteSpace(DynamoDBSecretKey);
    }

    public bool ShouldSerializeEncryptedPassword()
    {
        return !string.IsNullOrWhiteSpace(EncryptedPassword);
    }

    public bool ShouldSerializeEncryptedUser()
    {
        return !string.IsNullOrWhiteSpace(EncryptedUser);
    }

    public bool ShouldSerializeEncryptionKey()
    {
        return !string.IsNullOrWhiteSpace(EncryptionKey);
    }

    public bool ShouldSerializeExpiresOn()
    {
        return !string.IsNullOrWhiteSpace(ExpiresOn);
    }

    public bool ShouldSerializeFilePath()
    {
        return !string.IsNullOrWhiteSpace(FilePath);
    }

    public bool ShouldSerializeFriendlyName()
    {
        return !string.IsNullOrWhiteSpace(FriendlyName);
    }

    public bool ShouldSerializeFtpConnectInfo()
    {
        // Checks the field, not the property, so reading it does not build a throwaway default.
        return _ftpConnectInfo is not null && _ftpConnectInfo.HasNonDefaultValues();
    }

    public bool ShouldSerializeHost()
    {
        return Host != null;
    }

    public bool ShouldSerializeHostName()
    {
        return !string.IsNullOrWhiteSpace(HostName);
    }

    public bool ShouldSerializeIsAccessExclusive()
    {
        return IsAccessExclusive;
    }

    public bool ShouldSerializeIsAccessWorkgroup()
    {
        return IsAccessWorkgroup;
    }

    public bool ShouldSerializeIsErp()
    {
        return IsErp;
    }

    public bool ShouldSerializeIsNoSql()
    {
        return IsNoSql;
    }

    public bool ShouldSerializeIsNotSet()
    {
        return IsNotSet;
    }

    public bool ShouldSerializeIsOnPremise()
    {
        return IsOnPremise;
    }

    public bool ShouldSerializeIsReadOnly()
    {
        return IsReadOnly;
    }

    public bool ShouldSerializeIsReplicaEnabled()
    {
        return IsReplicaEnabled;
    }

    /// <summary>
    /// The values 0 and -1 both count as having no job.
    /// </summary>
    public bool ShouldSerializeJobId()
    {
        return JobId != 0 && JobId != -1;
    }

    public bool ShouldSerializeKeyspace()
    {
        return !string.IsNullOrWhiteSpace(Keyspace);
    }

    public bool ShouldSerializeLocalCopyPath()
    {
        return LocalCopyPath != null;
    }

    public bool ShouldSerializeNetService()
    {
        return NetService != null;
    }

    public bool ShouldSerializeNoSqlProvider()
    {
        return NoSqlProvider != NoSqlProviderType.NullProvider;
    }

    public bool ShouldSerializeNumberOfRecordsToScan()
    {
        return NumberOfRecordsToScan != 100;
    }

    public bool ShouldSerializeOdbcConnectionInfoType()
    {
        return OdbcConnectionInfoType != default;
    }

    public bool ShouldSerializeOdbcDataSource()
    {
        return !string.IsNullOrWhiteSpace(OdbcDataSource);
    }

    public bool ShouldSerializeOdbcDriverAttributes()
    {
        return _OdbcDriverAttributes != null;
    }

    public bool ShouldSerializeOverrideDefaultOdbcDriverAttributes()
    {
        return OverrideDefaultOdbcDriverAttributes;
    }

    public bool ShouldSerializePartner()
    {
        return Partner != "crm.dynamics.com";
    }

    public bool ShouldSerializePassword()
    {
        return Password != null;
    }

    public bool ShouldSerializePolicy()
    {
        return Policy != "MBI_SSL";
    }

    /// <summary>
    /// Reading Port resolves the default port first, so the value is written whenever the
    /// provider's default is not zero.
    /// </summary>
    public bool ShouldSerializePort()
    {
        return Port != 0;
    }

    public bool ShouldSerializeProtocol()
    {
        return Protocol != "http";
    }

    public bool ShouldSerializeReadPreference()
    {
        return ReadPreference != default;
    }

    public bool ShouldSerializeRedirectUri()
    {
        return RedirectUri != "http://localhost:8050/";
    }

    public bool ShouldSerializeRegionEndpoint()
    {
        return !string.IsNullOrWhiteSpace(RegionEndpoint);
    }

    public bool ShouldSerializeReplicaServers()
    {
        return !string.IsNullOrWhiteSpace(ReplicaServers);
    }

    public bool ShouldSerializeResetCache()
    {
        return ResetCache;
    }

    public bool ShouldSerializeRetrieveDeleted()
    {
        return RetrieveDeleted;
    }

    public bool ShouldSerializeRole()
    {
        return !string.IsNullOrWhiteSpace(Role);
    }

    public bool ShouldSerializeS3Bucket()
    {
        return !string.IsNullOrWhiteSpace(S3Bucket);
    }

    public bool ShouldSerializeS3ConsumerKey()
    {
        return !string.IsNullOrWhiteSpace(S3ConsumerKey);
    }

    public bool ShouldSerializeS3ConsumerSecret()
    {
        return !string.IsNullOrWhiteSpace(S3ConsumerSecret);
    }

    public bool ShouldSerializeS3Region()
    {
        return !string.IsNullOrWhiteSpace(S3Region);
    }

    public bool ShouldSerializeS3Role()
    {
        return !string.IsNullOrWhiteSpace(S3Role);
    }

    public bool ShouldSerializeSchema()
    {
        return !string.IsNullOrWhiteSpace(Schema);
    }

    public bool ShouldSerializeSecurityToken()
    {
        return !string.IsNullOrWhiteSpace(SecurityToken?.Value);
    }

    public bool ShouldSerializeServer()
    {
        return !string.IsNullOrWhiteSpace(Server);
    }

    public bool ShouldSerializeServiceJson()
    {
        return !string.IsNullOrWhiteSpace(ServiceJson);
    }

    public bool ShouldSerializeSharedConnectionName()
    {
        return !string.IsNullOrWhiteSpace(SharedConnectionName);
    }

    public bool ShouldSerializeSharedConnectionShareConnectionInstanceAmongDestinations()
    {
        return SharedConnectionShareConnectionInstanceAmongDestinations ?? false;
    }

    public bool ShouldSerializeSharedConnectionUseTransaction()
    {
        return SharedConnectionUseTransaction ?? false;
    }

    public bool ShouldSerializeSqlAnywhereAction()
    {
        return SqlAnywhereAction != default;
    }

    public bool ShouldSerializeStagingProvider()
    {
        return StagingProvider != default;
    }

    public bool ShouldSerializeStartLine()
    {
        return !string.IsNullOrWhiteSpace(StartLine);
    }

    public bool ShouldSerializeSystemID()
    {
        return !string.IsNullOrWhiteSpace(SystemID);
    }

    public bool ShouldSerializeSystemNumber()
    {
        return !string.IsNullOrWhiteSpace(SystemNumber);
    }

    public bool ShouldSerializeTNSNamesFilePath()
    {
        return !string.IsNullOrWhiteSpace(TNSNamesFilePath);
    }

    public bool ShouldSerializeTableInfo()
    {
        return TableInfo != null;
    }

    public bool ShouldSerializeTableName()
    {
        return !string.IsNullOrWhiteSpace(TableName);
    }

    public bool ShouldSerializeTableSchema()
    {
        return !string.IsNullOrWhiteSpace(TableSchema);
    }

    public bool ShouldSerializeUseCurrentDatabase()
    {
        return UseCurrentDatabase;
    }

    public bool ShouldSerializeUseS3ForStaging()
    {
        return UseS3ForStaging;
    }

    public bool ShouldSerializeUseSandbox()
    {
        return UseSandbox;
    }

    public bool ShouldSerializeUseSharedConnection()
    {
        return UseSharedConnection;
    }

    public bool ShouldSerializeUseTLS()
    {
        return UseTLS;
    }

    public bool ShouldSerializeUseWindowsAuthentication()
    {
        return UseWindowsAuthentication;
    }

    public bool ShouldSerializeUser()
    {
        return User != null;
    }

    public bool ShouldSerializeWarehouse()
    {
        return Warehouse != null;
    }

    public bool ShouldSerializeWebAuthentication()
    {
        // Reads the field to avoid the getter's lazy creation.
        return _webAuthentication != null && _webAuthentication.HasNonDefaultValues();
    }

    public bool ShouldSerializeWebProxy()
    {
        return !string.IsNullOrWhiteSpace(WebProxy);
    }

    public bool ShouldSerializeWebProxyPassword()
    {
        // These members start as non-null objects, so only their inner Value decides whether they
        // are written.
        return WebProxyPassword.Value != null;
    }

    public bool ShouldSerializeWebProxyUserId()
    {
        return WebProxyUserId.Value != null;
    }

    public bool ShouldSerializeproviderFilter()
    {
        return providerFilter.Count != 0;
    }

    public bool ShouldSerializeUseSSL()
    {
        return UseSSL;
    }

    public bool ShouldSerializeIsAssumeRole()
    {
        return IsAssumeRole;
    }
    #endregion

    public NoSqlProviderType NoSqlProvider { get => _NoSqlProvider; set => _NoSqlProvider = value; }
    public bool IsAssumeRole { get; set; }
    public bool IsNoSql { get; set; }
    public bool IsReplicaEnabled { get; set; }
    public bool AllowDiskUse { get; set; }
    public bool UseTLS { get; set; }
    public bool UseSSL { get; set; }
    public MongoReadPreferenceMode ReadPreference { get; set; }

    /// <summary>
    /// Concatenates the values with no separators. Enum and bool values add their names, such as
    /// "True".
    /// </summary>
    private string GetNoSqlInstanceIdentifier()
    {
        return NoSqlProvider.ToString() + AuthenticationDatabase +
            ReadPreference + IsReplicaEnabled + UseTLS + ReplicaServers + Keyspace;
    }

    /// <summary>
    /// Keyspace is not compared here. It does take part in the identifier string that
    /// AreValuesEqual compares first.
    /// </summary>
    private bool AreNoSqlValuesEqual(DatabaseInfo info)
    {
        if (AuthenticationDatabase != info.AuthenticationDatabase ||
            ReadPreference != info.ReadPreference ||
            IsReplicaEnabled != info.IsReplicaEnabled ||
            UseTLS != info.UseTLS ||
            ReplicaServers != info.ReplicaServers ||
            Server != info.Server)
            return false;

        return true;
    }

    /// <summary>
    /// Only MongoDb, Cassandra and DynamoDb have property lists. Any other NoSQL provider gives an
    /// empty array.
    /// </summary>
    public ConnectInfoPropertyTypes[] GetNoSqlParameterableProperties()
    {
        ConnectInfoPropertyTypes[] properties = Array.Empty<ConnectInfoPropertyTypes>();

        switch (NoSqlProvider)
        {
            case NoSqlProviderType.MongoDb:
                properties = MongoDbConnectInfoProperties();
                break;
            case NoSqlProviderType.Cassandra:
                properties = CassandraConnectInfoProperties();
                break;
            case NoSqlProviderType.DynamoDb:
                properties = DynamoDbConnectInfoProperties();
                break;
            default:
                break;
        }
        return properties;
    }

    /// <summary>
    /// Virtual, so derived settings can change the NoSQL display. Unlike ToString, the user is
    /// shown whenever it is not null.
    /// </summary>
    public virtual string ToStringNoSql()
    {
        var result = new StringBuilder();
        result.AppendFormat(Strings.DataBaseInfo_Provider + ":{0}; ", NoSqlProvider);
        result.AppendFormat(Strings.DataBaseInfo_Server + ":{0}; ", Server);

        result.Append(GetDatabaseString());

        if (User != null)
            result.AppendFormat(Strings.DataBaseInfo_User + ":{0};", User);

        return result.ToString();
    }

    /// <summary>
    /// The doubled braces leave a literal {0} in the interpolated result, which string.Format then
    /// fills. Cassandra shows the Keyspace, and every other provider shows the Database.
    /// </summary>
    private string GetDatabaseString()
    {
        if (NoSqlProvider == NoSqlProviderType.Cassandra)
            return string.Format($"{Strings.DataBaseInfo_Keyspace}:{{0}}; ", Keyspace);

        return string.Format($"{Strings.DataBaseInfo_Database}:{{0}}; ", Database);
    }

    private static ConnectInfoPropertyTypes[] MongoDbConnectInfoProperties()
    {
        return new[]
        {
            ConnectInfoPropertyTypes.Server,
            ConnectInfoPropertyTypes.ReplicaServers,
            ConnectInfoPropertyTypes.Database,
            ConnectInfoPropertyTypes.User,
            ConnectInfoPropertyTypes.Password,
            ConnectInfoPropertyTypes.IsReplicaEnabled,
            ConnectInfoPropertyTypes.UseTLS,
            ConnectInfoPropertyTypes.AuthenticationDatabase,
            ConnectInfoPropertyTypes.Port,
        };
    }

    private static ConnectInfoPropertyTypes[] CassandraConnectInfoProperties()
    {
        return new[]
        {
            ConnectInfoPropertyTypes.Server,
            ConnectInfoPropertyTypes.Keyspace,
            ConnectInfoPropertyTypes.User,
            ConnectInfoPropertyTypes.Password,
            ConnectInfoPropertyTypes.Port,
        };
    }

    private static ConnectInfoPropertyTypes[] DynamoDbConnectInfoProperties()
    {
        return new[]
        {
            ConnectInfoPropertyTypes.DynamoDBAccessKey,
            ConnectInfoPropertyTypes.DynamoDBSecretKey,
            ConnectInfoPropertyTypes.DynamoDBARN,
            ConnectInfoPropertyTypes.DynamoDBExternalID,
            ConnectInfoPropertyTypes.IsAssumeRole,
            ConnectInfoPropertyTypes.RegionEndpoint,
        };
    }

    /// <summary>
    /// Static, so a single counter is shared by every instance. It is constructed with a one-minute
    /// span.
    /// </summary>
    public static AutoResetCounter ConnectionFailuresPerMinute { get; } = new(TimeSpan.FromMinutes(1));
}

/*
 * Converts connection settings between ConnectInfo, which is a provider type plus a list of typed
 * string properties, and DatabaseInfo, which has one member per setting. GetConnectInfo reads a
 * fixed set of DatabaseInfo members and turns each into a string entry through the AddProperty
 * overloads. GetDbInfo and ApplyParamProperties go the other way: they filter out blank entries
 * and hand each remaining one to the switch-based AddProperty, which parses the text back into the
 * matching member. GetDefaultPort is a separate lookup from provider type to a port number.
 */
namespace Selmerel.Core
{
    public class ConnectInfo
    {
        public DataProviderType DataProvider { get; set; }
        /// <summary>
        /// Initialized to an empty list, so a new instance can be added to or enumerated without a
        /// null check.
        /// </summary>
        public NamedObjectList<ConnectinfoProperty> Properties { get; set; } = new NamedObjectList<ConnectinfoProperty>();
        private OdbcDriverAttributes OdbcDriverAttributes { get; set; }
    }

    /// <summary>
    /// Extension methods for both directions of the conversion, plus the port lookup. All state
    /// lives in the instances passed in.
    /// </summary>
    public static class ConnectInfoMethods
    {
        /// <summary>
        /// Converts ConnectInfo instance to DatabaseInfo
        /// </summary>
        /// <param name="connectInfo">ConnectInfo instance to convert</param>
        /// <returns>Converted DatabaseInfo instance for use that uses deprecated classes</returns>
        public static DatabaseInfo GetDbInfo(this ConnectInfo connectInfo)
        {
            // Starts from a fresh DatabaseInfo and copies only DataProvider unconditionally. Any
            // member without a matching non-blank entry keeps the DatabaseInfo default.
            DatabaseInfo dbInfo = new DatabaseInfo() { DataProvider = connectInfo.DataProvider };

            // Entries whose Value is null, empty or whitespace are skipped before parsing. For
            // example, a Port entry of "  " never reaches Convert.ToInt32, and Port stays at its
            // default. Entries are applied in list order, so when two entries share a PropertyType
            // the later one wins.
            foreach (var item in connectInfo.Properties.Where(item => !string.IsNullOrWhiteSpace(item.Value)))
                AddProperty(item, dbInfo);

            return dbInfo;
        }

        /// <summary>
        /// Applies properties of ConnectInfo instance to passed in DatabaseInfo instance
        /// </summary>
        /// <param name="connectInfo">ConnectInfo instance to apply</param>
        /// <param name="dbInfo">DatabaseInfo instance to which to apply the properties</param>
        public static void ApplyParamProperties(this ConnectInfo connectInfo, DatabaseInfo dbInfo)
        {
            // The provider is resolved from dbInfo, not from connectInfo.DataProvider, so dbInfo
            // must already carry the intended provider. The provider's ParameterableProperties
            // decides which property types may be overwritten.
            IDbProvider provider = dbInfo.GetProvider();

            // Unlike GetDbInfo, this writes into an existing instance. Members whose type is not
            // parameterable, or whose entry is blank, keep whatever value dbInfo already had.
            foreach (var item in connectInfo.Properties.Where(item => provider.ParameterableProperties.Contains(item.PropertyType) && !string.IsNullOrWhiteSpace(item.Value)))
                AddProperty(item, dbInfo);
        }

        /// <summary>
        /// Converts DatabaseInfo instance to ConnectInfo instance
        /// </summary>
        /// <param name="dbInfo">DatabaseInfo instance to convert</param>
        /// <returns>Converted ConnectInfo instance containing all the properties represented in DatabaseInfo instance</returns>
        public static ConnectInfo GetConnectInfo(this DatabaseInfo dbInfo)
        {
            // The Properties list is filled in the fixed order of the calls below, with one entry
            // for each call that is not skipped.
            ConnectInfo connectInfo = new ConnectInfo { DataProvider = dbInfo.DataProvider };

            // The compile-time type of each member picks the overload. A bool argument goes to the
            // bool overload and always yields an entry. Anything else is boxed to object and
            // dropped only when null. A boxed value type is never null, so it always yields an
            // entry.
            AddProperty(dbInfo.User, connectInfo, ConnectInfoPropertyTypes.User);
            AddProperty(dbInfo.Password, connectInfo, ConnectInfoPropertyTypes.Password);
            AddProperty(dbInfo.Server, connectInfo, ConnectInfoPropertyTypes.Server);
            AddProperty(dbInfo.Account, connectInfo, ConnectInfoPropertyTypes.Account);
            AddProperty(dbInfo.Port, connectInfo, ConnectInfoPropertyTypes.Port);
            AddProperty(dbInfo.Database, connectInfo, ConnectInfoPropertyTypes.Database);
            AddProperty(dbInfo.RetrieveDeleted, connectInfo, ConnectInfoPropertyTypes.RetrieveDeleted);
            AddProperty(dbInfo.WebProxy, connectInfo, ConnectInfoPropertyTypes.WebProxy);
            AddProperty(dbInfo.FilePath, connectInfo, ConnectInfoPropertyTypes.FilePath);
            // The member and type names differ here: UseWindowsAuthentication is stored under
            // UseIntegratedAuthentication, and the switch below maps that type back to the same
            // member.
            AddProperty(dbInfo.UseWindowsAuthentication, connectInfo, ConnectInfoPropertyTypes.UseIntegratedAuthentication);
            AddProperty(dbInfo.ConnectionTimeOut, connectInfo, ConnectInfoPropertyTypes.ConnectionTimeout);
            AddProperty(dbInfo.CommandTimeOut, connectInfo, ConnectInfoPropertyTypes.CommandTimeout);
            AddProperty(dbInfo.ConnectionString, connectInfo, ConnectInfoPropertyTypes.ConnectionString);
            AddProperty(dbInfo.AdditionalConnectionString, connectInfo, ConnectInfoPropertyTypes.AdditionalConnectionString);
            AddProperty(dbInfo.Protocol, connectInfo, ConnectInfoPropertyTypes.Protocol);
            AddProperty(dbInfo.SecurityToken, connectInfo, ConnectInfoPropertyTypes.SecurityToken);
            AddProperty(dbInfo.NetService, connectInfo, ConnectInfoPropertyTypes.NetService);
            AddProperty(dbInfo.TNSNamesFilePath, connectInfo, ConnectInfoPropertyTypes.TNSNamesFilePath);
            AddProperty(dbInfo.OdbcDataSource, connectInfo, ConnectInfoPropertyTypes.OdbcDataSource);
            AddProperty(dbInfo.Policy, connectInfo, ConnectInfoPropertyTypes.Policy);
            AddProperty(dbInfo.UseSandbox, connectInfo, ConnectInfoPropertyTypes.UseSandbox);
            AddProperty(dbInfo.IsOnPremise, connectInfo, ConnectInfoPropertyTypes.IsOnPremise);
            AddProperty(dbInfo.ServiceName, connectInfo, ConnectInfoPropertyTypes.ServiceName);
            AddProperty(dbInfo.Schema, connectInfo, ConnectInfoPropertyTypes.Schema);
            // This value goes through the object overload, and its ToString text is what
            // Enum.Parse reads back in the OdbcConnectionType case.
            AddProperty(dbInfo.OdbcConnectionInfoType, connectInfo, ConnectInfoPropertyTypes.OdbcConnectionType);
            AddProperty(dbInfo.UseS3ForStaging, connectInfo, ConnectInfoPropertyTypes.UseS3ForStaging);
            AddProperty(dbInfo.Warehouse, connectInfo, ConnectInfoPropertyTypes.Warehouse);
            AddProperty(dbInfo.Role, connectInfo, ConnectInfoPropertyTypes.Role);
            AddProperty(dbInfo.Client, connectInfo, ConnectInfoPropertyTypes.Client);
            AddProperty(dbInfo.SystemID, connectInfo, ConnectInfoPropertyTypes.SystemID);
            AddProperty(dbInfo.SystemNumber, connectInfo, ConnectInfoPropertyTypes.SystemNumber);
            AddProperty(dbInfo.IsReplicaEnabled, connectInfo, ConnectInfoPropertyTypes.IsReplicaEnabled);
            AddProperty(dbInfo.UseTLS, connectInfo, ConnectInfoPropertyTypes.UseTLS);
            AddProperty(dbInfo.UseSSL, connectInfo, ConnectInfoPropertyTypes.UseSSL);
            AddProperty(dbInfo.Keyspace, connectInfo, ConnectInfoPropertyTypes.Keyspace);
            AddProperty(dbInfo.AuthenticationDatabase, connectInfo, ConnectInfoPropertyTypes.AuthenticationDatabase);
            AddProperty(dbInfo.CursorTimeOut, connectInfo, ConnectInfoPropertyTypes.CursorTimeOut);
            AddProperty(dbInfo.ReplicaServers, connectInfo, ConnectInfoPropertyTypes.ReplicaServers);
            AddProperty(dbInfo.NumberOfRecordsToScan, connectInfo, ConnectInfoPropertyTypes.NumberOfRecordsToScan);

            return connectInfo;
        }

        /// <summary>
        /// Converts the specified value and adds it as a ConnectInfoProperty instance to the specified ConnectInfo instance using the specified property type
        /// </summary>
        /// <param name="value">Value to use while creating ConnectInfoProperty instance </param>
        /// <param name="connectInfo">ConnectInfo instance to which to add the newly created ConnectInfoProperty instance</param>
        /// <param name="propertyType">ConnectInfoPropertyType to use while creating the ConnectInfoProperty instance</param>
        private static void AddProperty(object value, ConnectInfo connectInfo, ConnectInfoPropertyTypes propertyType)
        {
            // Only a null reference stops the entry. An empty string still becomes an entry with
            // an empty Value, which GetDbInfo later filters out.
            if (value == null)
                return;

            // Value is stored through ToString() and Name is not set, so entries created here
            // carry a null Name.
            connectInfo.Properties.Add(new ConnectinfoProperty()
            {
                PropertyType = propertyType,
                Value = value.ToString()
            });
        }

        /// <summary>
        /// Converts the specified value and adds it as a ConnectInfoProperty instance to the specified ConnectInfo instance using the specified property type
        /// </summary>
        /// <param name="value">Value to use while creating ConnectInfoProperty instance </param>
        /// <param name="connectInfo">ConnectInfo instance to which to add the newly created ConnectInfoProperty instance</param>
        /// <param name="propertyType">ConnectInfoPropertyType to use while creating the ConnectInfoProperty instance</param>
        private static void AddProperty(bool value, ConnectInfo connectInfo, ConnectInfoPropertyTypes propertyType)
        {
            // bool.ToString() gives "True" or "False", so a false flag is still recorded as an
            // entry.
            connectInfo.Properties.Add(new ConnectinfoProperty()
            {
                PropertyType = propertyType,
                Value = value.ToString()
            });
        }

        /// <summary>
        /// Applies a property to destination DatabaseInfo instance based on the property type of the property
        /// </summary>
        /// <param name="property">ConnectInfoProperty instance to apply</param>
        /// <param name="dbInfo">DatabaseInfo instance to apply the property to</param>
        private static void AddProperty(ConnectinfoProperty property, DatabaseInfo dbInfo)
        {
            // Each case writes exactly one DatabaseInfo member. Text members are copied as is,
            // numeric members go through Convert.ToInt32, and boolean members go through
            // ValueConverter.ConvertBoolean. A parse failure propagates to the caller and stops
            // the loop partway, leaving the members already processed set.
            switch (property.PropertyType)
            {
                case ConnectInfoPropertyTypes.User:
                    dbInfo.User = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Password:
                    dbInfo.Password = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Server:
                    dbInfo.Server = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Account:
                    dbInfo.Account = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Port:
                    // Empty text gives 0; otherwise Convert.ToInt32 parses it. For example, "5432"
                    // becomes 5432, "abc" throws FormatException, and a value beyond the Int32
                    // range throws OverflowException.
                    dbInfo.Port = string.IsNullOrEmpty(property.Value) ? 0 : Convert.ToInt32(property.Value);
                    break;
                case ConnectInfoPropertyTypes.Database:
                    dbInfo.Database = property.Value;
                    break;
                case ConnectInfoPropertyTypes.RetrieveDeleted:
                    // The && short-circuits, so ConvertBoolean is never called on empty text, and
                    // empty text means false.
                    dbInfo.RetrieveDeleted = !string.IsNullOrEmpty(property.Value) && ValueConverter.ConvertBoolean(property.Value);
                    break;
                case ConnectInfoPropertyTypes.WebProxy:
                    dbInfo.WebProxy = property.Value;
                    break;
                case ConnectInfoPropertyTypes.FilePath:
                    dbInfo.FilePath = property.Value;
                    break;
                case ConnectInfoPropertyTypes.UseIntegratedAuthentication:
                    dbInfo.UseWindowsAuthentication = !string.IsNullOrEmpty(property.Value) && ValueConverter.ConvertBoolean(property.Value);
                    break;
                case ConnectInfoPropertyTypes.ConnectionTimeout:
                    // Same rule as Port: empty gives 0, otherwise the text must parse as an Int32.
                    dbInfo.ConnectionTimeOut = string.IsNullOrEmpty(property.Value) ? 0 : Convert.ToInt32(property.Value);
                    break;
                case ConnectInfoPropertyTypes.CommandTimeout:
                    dbInfo.CommandTimeOut = string.IsNullOrEmpty(property.Value) ? 0 : Convert.ToInt32(property.Value);
                    break;
                case ConnectInfoPropertyTypes.ConnectionString:
                    dbInfo.ConnectionString = property.Value;
                    break;
                case ConnectInfoPropertyTypes.AdditionalConnectionString:
                    dbInfo.AdditionalConnectionString = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Protocol:
                    dbInfo.Protocol = property.Value;
                    break;
                case ConnectInfoPropertyTypes.SecurityToken:
                    // The text is placed in the Value of a new EncryptedString rather than
                    // assigned to the member directly.
                    dbInfo.SecurityToken = new EncryptedString { Value = property.Value };
                    break;
                case ConnectInfoPropertyTypes.NetService:
                    dbInfo.NetService = property.Value;
                    break;
                case ConnectInfoPropertyTypes.TNSNamesFilePath:
                    dbInfo.TNSNamesFilePath = property.Value;
                    break;
                case ConnectInfoPropertyTypes.OdbcDataSource:
                    dbInfo.OdbcDataSource = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Policy:
                    dbInfo.Policy = property.Value;
                    break;
                case ConnectInfoPropertyTypes.UseSandbox:
                    dbInfo.UseSandbox = !string.IsNullOrEmpty(property.Value) && ValueConverter.ConvertBoolean(property.Value);
                    break;
                case ConnectInfoPropertyTypes.IsOnPremise:
                    dbInfo.IsOnPremise = !string.IsNullOrEmpty(property.Value) && ValueConverter.ConvertBoolean(property.Value);
                    break;
                case ConnectInfoPropertyTypes.ServiceName:
                    dbInfo.ServiceName = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Schema:
                    dbInfo.Schema = property.Value;
                    break;
                case ConnectInfoPropertyTypes.OdbcConnectionType:
                    // Empty text leaves the member untouched. Enum.Parse matches the member name
                    // case-sensitively or accepts a numeric string, and throws ArgumentException
                    // for an unknown name.
                    if (!string.IsNullOrEmpty(property.Value))
                        dbInfo.OdbcConnectionInfoType = (OdbcConnectionInfoType)Enum.Parse(typeof(OdbcConnectionInfoType), property.Value);
                    break;
                case ConnectInfoPropertyTypes.UseS3ForStaging:
                    dbInfo.UseS3ForStaging = !string.IsNullOrEmpty(property.Value) && ValueConverter.ConvertBoolean(property.Value);
                    break;
                case ConnectInfoPropertyTypes.Warehouse:
                    dbInfo.Warehouse = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Role:
                    dbInfo.Role = property.Value;
                    break;
                case ConnectInfoPropertyTypes.Client:
                    dbInfo.Client = property.Value;
                    break;
                case ConnectInfoPropertyTypes.SystemID:
                    dbInfo.SystemID = property.Value;
                    break;
                case ConnectInfoPropertyTypes.SystemNumber:
                    dbInfo.SystemNumber = property.Value;
                    break;
                default:
                    // Any property type without a case here, such as Keyspace or UseTLS, throws
                    // CPException with a localized message naming that type.
                    throw new CPException(String.Format(Selmerel.Localization.Localizable.Messages.InvalidConnectionPropertyTypeP0.Text, property.PropertyType));
            }
        }

        /// <summary>
        /// Gets the default port for the specified DataProviderType
        /// </summary>
        public static int GetDefaultPort(DataProviderType dataProviderType)
        {
            // Providers not listed fall through to 0. Several providers share a port: SqlServer,
            // AzureSql, AzureSynapse and both SqlServerCe entries all give 1433, and DB2 and
            // DB2IBM both give 50000.
            return dataProviderType switch
            {
                DataProviderType.SqlServer => 1433,
                DataProviderType.AzureSql => 1433,
                DataProviderType.AzureSynapse => 1433,
                DataProviderType.SqlServerCe => 1433,
                DataProviderType.SqlServerCe4 => 1433,
                DataProviderType.DB2 => 50000,
                DataProviderType.DB2IBM => 50000,
                DataProviderType.AmazonAuroraMySql => 3306,
                DataProviderType.MySql => 3306,
                DataProviderType.Teradata => 3306,
                DataProviderType.MariaDb => 3306,
                DataProviderType.Netezza => 5480,
                DataProviderType.Oracle => 1521,
                DataProviderType.OracleODPNet => 1521,
                DataProviderType.OracleODPNetManaged => 1521,
                DataProviderType.PostgreSql => 5432,
                DataProviderType.AmazonAuroraPostgreSql => 5432,
                DataProviderType.Sybase => 5000,
                DataProviderType.SapHana => 30015,
                DataProviderType.Vertica => 5433,
                DataProviderType.Redshift => 5439,
                DataProviderType.GoogleBigQuery => 3306,
                _ => 0
            };
        }
    }

    /// <summary>
    /// One typed connection setting stored as text. Name satisfies INamed, but the conversion code
    /// above never assigns it.
    /// </summary>
    public class ConnectinfoProperty : INamed
    {
        public ConnectInfoPropertyTypes PropertyType { get; set; }

        public string Value { get; set; }

        public string Name { get; set; }
    }
}

/*
 * Stores connection settings by name, with fallback defaults. SetValue writes into a per-instance
 * dictionary. GetValue reads that dictionary first, then a static table of defaults shared by
 * every bag, and returns null if neither has the name. Keys use the default case-sensitive
 * comparer, so "port" and "Port" are separate entries and only "Port" has a default.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core
{
    public class DbInfoPropertyBag
    {
        /// <summary>
        /// Per-instance overrides. A name stays here once it is set, even when it is set to null,
        /// so a null value hides the default instead of restoring it.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// This table is static and shared. Reference-type defaults such as FtpConnectInfo,
        /// TableInfo, WebAuthentication and the providerFilter list are single instances, so every
        /// bag without its own value returns the same object, and a change made to that object is
        /// seen by all such bags.
        /// </summary>
        private static readonly Dictionary<string, object> _defaultValues = new Dictionary<string, object>()
        {
            { "EncryptedUser", null},
            { "EncryptedPassword", null},
            { "Database" , null },
            { "DatabaseFileName" , null },
            { "DescriptorFilePath" , null },
            { "Host" , null },
            { "Schema" , string.Empty },
            { "Password" , null },
            { "DataSource" , null },
            { "Server" , null },
            { "User" , null },
            { "NetService" , null },
            { "TNSNamesFilePath" , null },
            { "DataProvider" , DataProviderType.NullProvider },
            { "LocalCopyPath" , null },
            { "ServiceJson" , null },
            { "IsAccessWorkgroup" , false },
            { "AccessWorkgroupSecurityFile" , null },
            { "FriendlyName" , null },
            { "FtpConnectInfo" , new FtpConnectInfo() },
            { "WebProxy" , null },
            { "WebProxyUserId" , new EncryptedString()},
            { "WebProxyPassword" , new EncryptedString()},
            { "HostName" , null },
            { "IsNoSql" , false },
            { "IsErp" , false },
            { "NoSqlProvider" , null },
            { "CommandTimeOut" , 90 },
            { "ConnectionTimeOut" , 15 },
            { "FilePath" , null },
            { "SystemID" , null },
            { "SystemNumber" , null },
            { "ClientId" , null },
            { "ClientSecret" , null },
            { "StagingProvider" , StagingProviders.None },
            { "S3Bucket" , null },
            { "S3Region" , null },
            { "S3ConsumerKey" , null },
            { "S3ConsumerSecret" , null },
            { "IsAccessExclusive" , false },
            { "ReadPreference" , null },
            { "ConnectionString" , null },
            { "AdoDbProviderName" , null },
            { "IsNotSet" , false },
            { "JobId" , 0 },
            { "BinaryDataFormat" , BinaryDataFormat.Base64 },
            { "UseSandbox" , false },
            { "UseWindowsAuthentication" , false },
            { "UseCurrentDatabase" , false },
            { "ExpiresOn" , null },
            { "AdditionalConnectionString" , null },
            { "RegionEndpoint" , null },
            {"DynamoDBAccessKey", null},
            {"DynamoDBSecretKey", null},
            {"DynamoDBARN", null},
            {"DynamoDBExternalID", null},
            {"DestinationName", null},
            {"SharedConnectionName", null},
            {"UseSharedConnection", false},
            {"SharedConnectionUseTransaction", null},
            {"SharedConnectionShareConnectionInstanceAmongDestinations", null},
            {"Keyspace", null},
            {"ReplicaServers", null},
            {"TableInfo", new TableInfo()},
            {"TableSchema", null},
            {"TableName", null},
            {"IsReplicaEnabled", false},
            {"ResetCache", false},
            {"Partner", "crm.dynamics.com"},
            {"RedirectUri", "http://localhost:8050/"},
            {"Policy", "MBI_SSL"},
            {"WebAuthentication", new WebAuthentication()},
            {"ApiAuth", null },
            {"UseTLS", false},
            {"UseS3ForStaging", false },
            {"Port", 0},
            {"Protocol", "http" },
            {"CursorTimeOut", 0},
            {"SqlAnywhereAction", SqlAnywhereActionEnums.Connect_to_a_Running_DB_This_Computer  },
            {"providerFilter", new List<DataProviderType>() },
            {"AzureAccountName", null },
            {"AzureAccessKey", null },
            {"AzureSasToken", null},
            {"AzureContainer", null},
            {"S3Role", null },
            {"Account", null },
            {"Client", null },
            {"Warehouse", null },
            {"Role", null },
            {"AccessToken", null },
            {"SecurityToken", null },
            {"StartLine", null},
            {"EncryptionKey", null },
            {"RetrieveDeleted", false },
            {"AllowDiskUse",false},
            {"NumberOfRecordsToScan", 0},
            {"IsOnPremise", false},
            {"OdbcConnectionInfoType", OdbcConnectionInfoType.DSN},
            {"OdbcDataSource", null},
            {"OdbcDriverAttributes", null},
            {"DeviceId", null},
            {"AuthenticationType", AuthenticationType.SqlServerAuth},
            {"AuthenticationProviderType", null},
            {"AuthenticationDatabase", null },
            {"OverrideDefaultOdbcDriverAttributes", false},
            {"CreateNewTable", false},
            {"IsReadOnly", false}
        };

        public void SetValue(string name, object value)
        {
            // Indexer assignment adds or replaces, so setting a name twice keeps the last value; a
            // null name throws ArgumentNullException.
            _properties[name] = value;
        }

        public object GetValue(string name)
        {
            // Lookup order is instance value, then default, then null. For example, on a new bag
            // CommandTimeOut gives 90; after SetValue("CommandTimeOut", 30) it gives 30; an
            // unlisted name gives null.
            if (!_properties.TryGetValue(name, out var value))
            {
                return _defaultValues.TryGetValue(name, out var defaultValue) ? defaultValue : null;
            }

            return value;
        }

        public T GetValue<T>(string name)
        {
            // This is a plain unboxing cast with no conversion: a null result read as a value type
            // T throws NullReferenceException, and a stored int read as long throws
            // InvalidCastException.
            return (T)GetValue(name);
        }
    }
}

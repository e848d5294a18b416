/*
 * Defines configuration records for tenant infrastructure and the persisted cloud resource rows.
 * The connection-string configs accept either an encrypted or a plain value: they try decryption
 * through EncryptedString and keep the plain text when a CPException is thrown. CloudResource
 * stores its file connection settings as XML in Data and parses them lazily. CloudResourceNames
 * derives one storage account and container name from a tenant name.
 */
using Selmerel.Events.ErrorEvents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Selmerel.Core.Multitenancy
{
    public record PythonServerConfig(string port, string ipAddress)
    {
        /// <summary>
        /// Redeclares the positional parameters as settable properties, seeded from the constructor
        /// arguments.
        /// </summary>
        public string port { get; set; } = port;
        public string ipAddress { get; set; } = ipAddress;
    }

    public record FilePathSubstitution(bool Substitute, string OriginalPath, string SubstitutionPath, string Container, string StorageAccountName, string AccessKey, string ResourceGroupName)
    {
        /// <summary>
        /// Defaults to no substitution, with every string empty rather than null.
        /// </summary>
        public FilePathSubstitution()
            : this(false, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty) { }
    }
    
    public record AzureApplicationInsightsConfig
    {
        private readonly string _connectionString;

        public string ConnectionString
        {
            get
            {
                // Reads as an empty string when the value was never initialized.
                return _connectionString ?? string.Empty;
            }
            init
            {
                try
                {
                    // Assigning the input to E and then reading Value gives the stored text when
                    // EncryptedString accepts the input.
                    _connectionString = new EncryptedString { E = value }.Value;
                }
                catch (CPException)
                {
                    // A plain, non-encrypted value is kept as given.
                    _connectionString = value;
                }
            }
        }
    }

    public record RedisConfig
    {
        private readonly EncryptedString _connectionString;
        public RedisConfig() { }

        public string ConnectionString
        {
            get
            {
                // Null until ConnectionString is initialized, unlike the Application Insights
                // config, which returns an empty string.
                return _connectionString?.Value;
            }
            init
            {
                var encryptedString = new EncryptedString();
                try
                {
                    encryptedString.E = value;
                }
                catch (CPException)
                {
                    //when a non-encrypted string is set, we don't want to throw an exception
                    //instead, we set the value directly
                    encryptedString.Value = value ?? string.Empty;
                }
                // The EncryptedString object itself is kept, so the getter reads its Value on each
                // access.
                _connectionString = encryptedString;
            }
        }

        /// <summary>
        /// Opens a throwaway connection to test reachability, and the using declaration disposes it
        /// before returning. Any exception is raised as a HandledExceptionEvent and reported as
        /// false instead of propagating.
        /// </summary>
        public bool VerifyConnection()
        {
            try
            {
                using ConnectionMultiplexer connection = ConnectionMultiplexer.Connect(ConnectionString);
                return connection.IsConnected;
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                return false;
            }
        }
    }

    public record ElasticPoolConfig(string ResourceGroupName, string ServerName, int MaxDbSizeGb, string PoolName = null);

    public record AiProxyConfig(
    bool Enabled,
    int Port,
    int TimeoutSeconds,
    Dictionary<string, string> ServiceUrls)
    {
        /// <summary>
        /// Default proxy settings: enabled, port 9093, a 300-second timeout and a URL map keyed by
        /// provider name.
        /// </summary>
        public AiProxyConfig()
            : this(
                Enabled: true,
                Port: 9093,
                TimeoutSeconds: 300,
                ServiceUrls: new Dictionary<string, string>
                {
                    ["openai"] = "https://api.openai.com",
                    ["anthropic"] = "https://api.anthropic.com",
                    ["azure-openai"] = "https://your-resource.openai.azure.com"
                })
        { }
    }

    [PersistableTable]
    public class CloudResource : PersistableTableBase
    {
        [PersistableColumn]
        public CloudResourceType ResourceType { get; set; }
        public string Data { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
        public Guid? OrganizationId { get; set; }
        public string ResourceGroupName { get; set; }

        private FtpConnectInfo _fileConnectInfo;

        [PersistableColumnIgnore]
        public FtpConnectInfo FileConnectInfo
        {
            get
            {
                // A value already parsed or assigned through the setter is returned without
                // reading Data again, so later changes to Data are not picked up.
                if (_fileConnectInfo != null)
                {
                    return _fileConnectInfo;
                }

                // Empty or null Data yields null without caching anything.
                if (string.IsNullOrEmpty(Data)) return _fileConnectInfo;

                try
                {
                    _fileConnectInfo = XmlConverter.XmlToClassObject<FtpConnectInfo>(Data);
                }
                catch (Exception)
                {
                    // Unparsable XML yields null and nothing is cached, so the next read parses
                    // Data again.
                    return null;
                }

                return _fileConnectInfo;
            }
            set { _fileConnectInfo = value; }
        }
    }

    public class AzureResourceGroup : ICloudResourceGroup
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public bool IsDefault { get; set; }
    }

    [PersistableTable("CloudResource")]
    public class CloudResourceFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public CloudResourceType? ResourceType { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid? OrganizationId { get; set; }
    }

    public class CloudResourceNames
    {
        public const string DefaultFolderName = "defaultuploads";

        public string ResourceGroupName { get; init; }
        public string StorageAccountName { get; }
        public string ContainerName { get; }
        public string Location { get; init; }

        public CloudResourceNames(string tenantName)
        {
            // Both names share one derived value.
            StorageAccountName = ContainerName = ToUniqueStorageAccountName(tenantName);
        }

        private static string ToUniqueStorageAccountName(string tenantName)
        {
            // Example: "Acme Corp" becomes "acmecorp" after lowercasing and stripping, then gets
            // "z" and six hex digits appended, giving a 15-character name. A null tenantName
            // throws at this call.
            string baseName = tenantName.ToLowerInvariant();
            baseName = Regex.Replace(baseName, "[^a-z0-9]", "");
            using var sha = System.Security.Cryptography.SHA256.Create();
            // The hash is taken over the original name, not the stripped one. Names that strip to
            // the same base therefore still get different suffixes, and case differences change
            // the suffix too.
            byte[] hashBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(tenantName));
            string hashString = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant().Substring(0, 6);
            // Six hash characters plus the "z" separator leave 17 characters for the base, so the
            // result never exceeds 24 characters.
            int maxBaseNameLength = 24 - hashString.Length - 1;
            if (baseName.Length > maxBaseNameLength)
            {
                baseName = baseName.Substring(0, maxBaseNameLength);
            }
            return baseName + "z" + hashString;
        }
    }
}

/*
 * Holds the application's settings as an immutable record in which some properties transform their
 * input when initialized. Settings that carry secrets (the SendGrid key, the three Entra ID
 * configs and the file-path substitution access key) pass through EncryptedString during init, so
 * their getters return decrypted values; when decryption throws the caught exception, the value is
 * stored as given. Initializing ConnectionEnvironment also writes the static server-wide
 * environment on JaldaLinContext, so every record initialized in the process shares that side
 * effect and the last one wins.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.Events;
using static Selmerel.Core.ConnectionEnvironment;


namespace Selmerel.Core.Multitenancy
{
    /// <summary>
    /// Properties declared in the body below replace the positional properties of the same name, so
    /// their own backing fields and init accessors decide what is stored and returned.
    /// </summary>
    public record AppConfig(ConnectionEnvironment ConnectionEnvironment, string DebugTenantName, string KeyVaultUri, bool RunAsService, bool Https, RabbitMqConfig RabbitMqConfig, string AcsConnectionString, RedisConfig RedisConfig, AzureServiceBusConfig AzureServiceBusConfig, MassTransitTransport QueueTransport, FilePathSubstitution FilePathSubstitution, RepoDbInfo RepoDbInfo, int QueueConcurrentMessageLimit, int QueuePrefetchCount, EventVerbosity EventVerbosity, bool RunMonolithServerInTransferService, bool IsCloudDeployment, string AzureAvdQueueConnectionString, bool UseAzureAuthentication, EntraIdConfig AzureEntraIdConfig, EntraIdConfig AzureB2CEntraIdConfig, EntraIdConfig AzureEntraServiceConfig, PaymentConfig PaymentConfig, PrometheusConfiguration PrometheusConfig, string SendGridApiKey, string CloudPortalUrl, List<AzureResourceGroup> AzureResourceGroups, bool IsCurrentlyRunningOnCloud, bool EnableAuthLogs, AzureKeyVaultSecretNames AzureKeyVaultSecretNames, string GitBookSiteId, AzureEmailConfig AzureEmailConfig, AzureApplicationInsightsConfig AzureApplicationInsightsConfig, string EnvironmentName, bool IsQaOrDebug, PythonServerConfig PythonServerConfigInput, ElasticPoolConfig ElasticPoolConfig, string LatestClientVersion, string MinimumClientVersion, string ClientUpdateUrl, Selmerel.DataContracts.Chat.BotConfig Bot, AiProxyConfig AiProxyConfig)
    {
        /// <summary>
        /// Empty config (every setting at its default), for desktop clients and tools that read no
        /// configuration.
        /// </summary>
        public AppConfig() : this(default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default, default)
        {
        }

        /// <summary>
        /// The database connection environment for a tenant's server instance.
        /// Setting it also updates the server-wide connection environment.
        /// </summary>
        public ConnectionEnvironment ConnectionEnvironment
        {
            get => _connectionEnvironment;
            init
            {
                _connectionEnvironment = value;
                // Writes a static, process-wide value, so each AppConfig that initializes this
                // property overwrites whatever an earlier instance set.
                JaldaLinContext.ServerConnectionEnvironment = _connectionEnvironment;
            }
        }

        /// <summary>
        /// Gets the SendGrid API key, decrypted from the configured value.
        /// </summary>
        public string SendGridApiKey
        {
            get
            {
                // The field stays null when no key was initialized, so the getter then returns
                // null instead of throwing.
                return _sendGridApiKey?.Value;
            }
            init
            {
                try
                {
                    // The configured text goes into E, and the getter reads it back through Value,
                    // which gives the decrypted key.
                    _sendGridApiKey = new EncryptedString { E = value };
                }
                catch (CPException ex)
                {
                    if(_sendGridApiKey != null)
                        _sendGridApiKey.Value = value;
                }
            }
        }
        private readonly EncryptedString _sendGridApiKey;

        private readonly EntraIdConfig _azureEntraIdConfig;

        private readonly EntraIdConfig _azureB2CEntraIdConfig;

        private readonly EntraIdConfig _azureEntraServiceConfig;

        /// <summary>
        /// Gets the Azure Entra ID configuration, with its client secret decrypted.
        /// </summary>
        public EntraIdConfig AzureEntraIdConfig
        {
            get { return _azureEntraIdConfig; }
            init
            {
                try
                {
                    // The secret is replaced on the passed object itself, so the caller's
                    // EntraIdConfig instance also ends up holding the plain secret; a null section
                    // is stored as null.
                    if(value != null)
                        value.ClientSecret = new EncryptedString { E = value.ClientSecret }.Value;

                    _azureEntraIdConfig = value;
                }
                catch (CPException ex)
                {
                    // The exception comes before ClientSecret is reassigned, so the config is kept
                    // with its secret exactly as configured.
                    _azureEntraIdConfig = value;
                }
            }
        }

        /// <summary>
        /// Gets the App config value for Azure B2C, with its client secret decrypted.
        /// </summary>
        public EntraIdConfig AzureB2CEntraIdConfig
        {
            get { return _azureB2CEntraIdConfig; }
            init
            {
                try
                {
                    if(value != null)
                        value.ClientSecret = new EncryptedString { E = value.ClientSecret }.Value;

                    _azureB2CEntraIdConfig = value;
                }
                catch (CPException ex)
                {
                    _azureB2CEntraIdConfig = value;
                }
            }
        }


        /// <summary>
        /// Follows the same decrypt-in-place steps as the two Entra configs above, with its own
        /// backing field.
        /// </summary>
        public EntraIdConfig AzureEntraServiceConfig
        {
            get { return _azureEntraServiceConfig; }
            init
            {
                try
                {
                    if(value != null)
                        value.ClientSecret = new EncryptedString { E = value.ClientSecret }.Value;

                    _azureEntraServiceConfig = value;
                }
                catch (CPException ex)
                {
                    _azureEntraServiceConfig = value;
                }
            }
        }

        private readonly FilePathSubstitution _filePathSubstitution;

        public FilePathSubstitution FilePathSubstitution
        {
            get
            {
                // Null when the settings hold no FilePathSubstitution section: no blob storage is
                // configured.
                return _filePathSubstitution;
            }
            init
            {
                try
                {
                    if(value != null)
                    {
                        // 'with' builds a copy, so unlike the Entra configs the caller's
                        // FilePathSubstitution keeps its original AccessKey and only the stored
                        // copy holds the decrypted one.
                        value = value with
                        {
                            AccessKey = new EncryptedString
                            {
                                E = value.AccessKey
                            }.Value
                        };
                    }

                    _filePathSubstitution = value;
                }
                catch (Exception ex)
                {
                    // Any exception is caught here, not only CPException; value is reassigned only
                    // after the copy succeeds, so the input is stored unchanged.
                    _filePathSubstitution = value;
                }
            }
        }

        /// <summary>
        /// Chooses per-database isolation outside the cloud and per-schema isolation in the cloud,
        /// reading the static JaldaLinContext flag at call time instead of this record's
        /// IsCloudDeployment.
        /// </summary>
        private static TenantIsolation GetDefaultTenantIsolation()
        {
            return !JaldaLinContext.IsCloudDeployment ?
                TenantIsolation.Database :
                TenantIsolation.Schema;
        }

        /// <summary>
        /// The getter returns Local until the init accessor runs, and in that case
        /// JaldaLinContext's server environment is left untouched.
        /// </summary>
        private readonly ConnectionEnvironment _connectionEnvironment = Local;
    }
}

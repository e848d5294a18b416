/*
 * Static helpers that read named sections of an IConfiguration and build typed settings: database
 * info, certificate settings, file-share connect info, RabbitMQ settings and Entra ID settings.
 * The methods share no state and need no call order. Values are read by key, so a missing key
 * gives null, and text that names an enum is turned into that enum through EnumProcessor by
 * matching descriptions.
 */
using Selmerel.Core;
using Microsoft.Extensions.Configuration;
using System;
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.Localization;

namespace Selmerel.DataContracts.Server
{
    /// <summary>
    /// Utilities for loading configuration settings from IConfiguration . 
    /// </summary>
    public class ConfigLoader
    {
        /// <summary>
        /// Key names inside the DatabaseInfo section; STR_Password is also reused as the key in the
        /// CertificateSettings and RabbitMqConfig sections.
        /// </summary>
        private const string STR_Server = "Server";
        private const string STR_Database = "Database";
        private const string STR_Username = "User";
        private const string STR_Password = "Password";

        /// <summary>
        /// Names of top-level sections passed to GetSection.
        /// </summary>
        private const string STR_DatabaseSettings = "DatabaseInfo";
        private const string STR_WorkerInfo = "WorkerInfo";
        private const string STR_WorkerTenantLimit = "WorkerTenantLimit";
        /// <summary>
        /// Used both as the section name and as the key inside it, so the value is read from
        /// "AuthenticationMethod:AuthenticationMethod".
        /// </summary>
        private const string STR_AuthenticationMethod = "AuthenticationMethod";
        private const string STR_WebAuthentication = "WebAuthentication";
        
        private const string STR_FtpConnectInfo = "FtpConnectInfo";
        private const string STR_RabbitMqConfig = "RabbitMqConfig";
        private const string STR_AzureEntraIdConfig = "AzureEntraId";

        /// <summary>
        /// Loads the DatabaseInfo object with server, database, user and password information from the configuration.
        /// </summary>
        /// <returns></returns>
        public static DatabaseInfo LoadDatabaseInfo(IConfiguration config)
        {
            // Each lookup re-fetches the DatabaseInfo section; a key that is absent leaves that
            // DatabaseInfo property null.
            var server = config.GetSection(STR_DatabaseSettings)[STR_Server];
            var database = config.GetSection(STR_DatabaseSettings)[STR_Database];
            var user = config.GetSection(STR_DatabaseSettings)[STR_Username];
            var password = config.GetSection(STR_DatabaseSettings)[STR_Password];
            var dataProvider = config.GetSection(STR_DatabaseSettings)["DataProvider"];

            var schema = config.GetSection(STR_DatabaseSettings)["Schema"];
            var additionalConnString = config.GetSection(STR_DatabaseSettings)["AdditionalConnectionString"];

            // The DataProvider text is matched against the descriptions of DataProviderType
            // members; what a missing or unmatched value yields is decided by
            // EnumProcessor.GetValueForDescription.
            var dbType = (DataProviderType)(EnumProcessor.GetValueForDescription(typeof(DataProviderType), dataProvider));

            var connectString = new DatabaseInfo()
            {
                Server = server,
                User = user,
                Password = password,
                Database = database,
                DataProvider = dbType,
                Schema = schema,
                AdditionalConnectionString = additionalConnString
            };

            return connectString;
        }

        public static Selmerel.Core.Multitenancy.CertificateSettings LoadCertificateSettings(IConfiguration config)
        {
            // Reads FileName and Password from the CertificateSettings section and passes both to
            // the constructor.
            var certificateSettingsSection = config.GetSection("CertificateSettings");
            var fileName = certificateSettingsSection["FileName"];
            var password = certificateSettingsSection[STR_Password];
            return new Selmerel.Core.Multitenancy.CertificateSettings(fileName, password);
        }
        
        public static FtpConnectInfo LoadCloudStorageConnectInfo(IConfiguration config)
        {
            // Port is checked first: an absent or non-numeric value such as "21a" throws a plain
            // Exception with a localized message before any other key is read.
            if(!int.TryParse(config.GetSection(STR_FtpConnectInfo)["Port"], out int port))
            {
                throw new Exception(Localizable.Strings.PleaseEnterAValidPort);
            }
            // The consumer key and secret come from the WebAuthentication section, not from
            // FtpConnectInfo.
            var consumerKey = config.GetSection(STR_WebAuthentication)["ConsumerKey"];
            var consumerSecret = config.GetSection(STR_WebAuthentication)["ConsumerSecret"];

            var protocol = config.GetSection(STR_FtpConnectInfo)["Protocol"];
            var authenticationType = config.GetSection(STR_AuthenticationMethod)[STR_AuthenticationMethod];

            var authenticationMethod = (AuthenticationMethod)EnumProcessor.
                GetValueForDescription(typeof(AuthenticationMethod), authenticationType);

            var protocolType = (FtpProtocol)EnumProcessor.
                GetValueForDescription(typeof(FtpProtocol), protocol);

            // ProviderType is set to AzureFileShare whatever the configuration says, and the key
            // and secret are each wrapped in an EncryptedString through its Value property.
            var ftpConnectInfo = new FtpConnectInfo
            {
                Authentication = new WebAuthentication
                {
                    ConsumerKey = new EncryptedString { Value = consumerKey },
                    ConsumerSecret = new EncryptedString { Value = consumerSecret },
                    AuthenticationMethod = authenticationMethod
                },
                Protocol = protocolType,
                Port = port,
                ProviderType = FSProviderType.AzureFileShare
            };
            return ftpConnectInfo;
        }
        
        public static RabbitMqConfig LoadRabbitMqConfig(IConfiguration config)
        {
            // Host, UserName and Password are taken from RabbitMqConfig and copied as-is, with no
            // checks.
            var host = config.GetSection(STR_RabbitMqConfig)["Host"];
            var userName = config.GetSection(STR_RabbitMqConfig)["UserName"];
            var password = config.GetSection(STR_RabbitMqConfig)[STR_Password];

            return new RabbitMqConfig
            {
                Host = host,
                UserName = userName,
                Password = password
            };
        }
        public static EntraIdConfig LoadEntraIdConfig(IConfiguration config)
        {
            // The AzureEntraId section supplies seven keys, copied unchanged; any that are missing
            // stay null.
            var section = config.GetSection(STR_AzureEntraIdConfig);
                    
            return new EntraIdConfig
            {
                ClientId = section["ClientId"],
                ClientSecret = section["ClientSecret"],
                TenantId = section["TenantId"],
                RedirectUrl = section["RedirectUrl"],
                Issuer = section["Issuer"],
                Audience = section["Audience"],
                Authority = section["Authority"]
            };
        }
    }
}

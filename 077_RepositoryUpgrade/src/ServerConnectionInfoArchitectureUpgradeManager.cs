/*
 * Converts server connection settings into a newer file layout. The public entry point takes a
 * DatabaseInfo and has a ServerDatabaseInfoPersister save it as ServerDbInfo.xml, in the directory
 * that FilePath.GetDirectoryName yields for the given path. ServerConnectPropertiesObsolete
 * describes the older settings document. Its XmlRoot binds the element named
 * ServerConnectProperties to this class, and its initializers give every new instance its starting
 * values.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RepositoryUpgrade
{
    /// <summary>
    /// Holds no state. Each call builds its own persister and destination path, so calls do not
    /// depend on each other or on their order.
    /// </summary>
    public static class ServerConnectionInfoArchitectureUpgradeManager
    {
        /// <summary>
        /// Only forwards to CreateServerDbInfoFile. The filePath argument supplies a directory, not
        /// the name of the file that is written.
        /// </summary>
        public static void CreateServerConnectionInfoFiles(DatabaseInfo dbInfo, string filePath)
        {
            CreateServerDbInfoFile(dbInfo, filePath);
        }

        private static void CreateServerDbInfoFile(DatabaseInfo dbInfo, string filePath)
        {
            var persister = new ServerDatabaseInfoPersister();
            // The target keeps the directory derived from filePath but always gets the fixed name
            // ServerDbInfo.xml. Repeated calls for the same path therefore aim at the same file.
            var destination = FilePath.Combine(FilePath.GetDirectoryName(filePath, true), "ServerDbInfo.xml");
            persister.SaveToFile(dbInfo, destination);
        }

        private static void CreateServerConnectPropertiesGeneralFile(string filePath)
        {
            var serverConnectPropertiesObsolete = DeserializeServerConnectPropertiesObsolete(filePath);

            if (serverConnectPropertiesObsolete == null)
            {
                throw new Exception("Old server connect properties could not be deserialized.");
            }

            var serverConnectPropertiesGeneral = BuildServerConnectPropertiesGeneral(serverConnectPropertiesObsolete);
            var persister = new ServerConnectPropertiesGeneralPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            var destination = FilePath.Combine(FilePath.GetDirectoryName(filePath, true), "ServerConnectPropertiesGeneral.xml");
            persister.SaveToDb(serverConnectPropertiesGeneral);
        }

        private static void CreateServerAdminConfigFile(string filePath)
        {
            if (XmlConverter.XmlFileToClassObject(filePath, typeof(ServerConnectProperties)) is not ServerConnectProperties serverAdminConfig)
            {
                throw new Exception("Old server connect properties could not be deserialized.");
            }

            var persister = new ServerConnectPropertiesPersister();
            var destination = FilePath.Combine(FilePath.GetDirectoryName(filePath, true), "ServerAdminConfig.xml");
            persister.SaveToFile(serverAdminConfig, destination);
        }

        private static ServerConnectPropertiesGeneral BuildServerConnectPropertiesGeneral(ServerConnectPropertiesObsolete obsoleteProperties)
        {
            return new ServerConnectPropertiesGeneral
            {
                Port = obsoleteProperties.Port,
                TempFileDirectory = obsoleteProperties.TempFileDirectory,
                RExeDirectory = obsoleteProperties.RExeDirectory,
                PyExeDirectory = obsoleteProperties.PyExeDirectory,
                PlotsRecordLimit = obsoleteProperties.PlotsRecordLimit,
                EnableLegacyFeatures = obsoleteProperties.EnableLegacyFeatures,
                SQLLoaderPath = obsoleteProperties.SQLLoaderPath,
                CompressResponse = obsoleteProperties.CompressResponse,
                AzureSqlCachePath = obsoleteProperties.AzureSqlCachePath,
                StartPythonServer = obsoleteProperties.StartPythonServer,
            };
        }

        private static ServerConnectPropertiesObsolete? DeserializeServerConnectPropertiesObsolete(string serverAdminConfigFilePath)
        {
            return XmlConverter.XmlFileToClassObject(serverAdminConfigFilePath, typeof(ServerConnectPropertiesObsolete)) as ServerConnectPropertiesObsolete;
        }
    }

    /// <summary>
    /// The XmlRoot attribute lets XML whose root element is ServerConnectProperties deserialize
    /// into this type rather than into a class of that name.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "ServerConnectProperties")]
    public class ServerConnectPropertiesObsolete
    {
        public DatabaseInfo ServerDbInfo
        {
            get { return _ServerDbInfo; }
            set { _ServerDbInfo = value; }
        }

        /// <summary>
        /// A new instance starts with an empty DatabaseInfo whose provider is SQL Server, not with
        /// null.
        /// </summary>
        private Selmerel.Core.DatabaseInfo _ServerDbInfo = new DatabaseInfo { DataProvider = DataProviderType.SqlServer };

        public int Port { get => _Port; set => _Port = value; }
        /// <summary>
        /// The port starts at 9264 until a value is assigned.
        /// </summary>
        private int _Port = 9264;


        /// <summary>
        /// The default profile name is read from the localized string resources when the instance
        /// is constructed, so it can differ between cultures.
        /// </summary>
        private string _serverProfile = Selmerel.Localization.Localizable.Strings.DefaultServerProfileName;

        public string ServerProfile
        {
            get { return _serverProfile; }
            set { _serverProfile = value; }
        }

        public FilePath TempFileDirectory { get => _TempFileDirectory; set => _TempFileDirectory = value; }
        private FilePath _TempFileDirectory = new FilePath();

        public FilePath RExeDirectory { get => _RExeDirectory; set => _RExeDirectory = value; }
        private FilePath _RExeDirectory = new FilePath();

        public FilePath PyExeDirectory { get => _PyExeDirectory; set => _PyExeDirectory = value; }
        private FilePath _PyExeDirectory = new FilePath();
        
        /// <summary>
        /// Package has no initializer and stays null until it is assigned.
        /// </summary>
        public string Package { get; set; }

        public List<string> Features { get => _Features; set => _Features = value; }
        private List<string> _Features = new List<string>();
        /// <summary>
        /// ConfigParameters is a public field rather than a property. XmlSerializer still includes
        /// public fields.
        /// </summary>
        public ServerConfigParameters ConfigParameters = new ServerConfigParameters();
        public ServerDiagnosticOptions DiagnosticOptions { get; set; } = new ServerDiagnosticOptions();

        /// <summary>
        /// PlotsRecordLimit starts at 50000, CompressResponse at true, and EnableLegacyFeatures and
        /// StartPythonServer at false.
        /// </summary>
        public int PlotsRecordLimit { get; set; } = 50000;
        public bool EnableLegacyFeatures { get; set; }
        public FilePath SQLLoaderPath { get; set; } = new FilePath();
        public bool CompressResponse { get; set; } = true;
        /// <summary>
        /// The starting directory depends on Environment.UserInteractive. An interactive session
        /// uses Common.GetInitDirectory(), and any other session uses
        /// Common.GetCommonInitDirectory(). This is a public field, not a property.
        /// </summary>
        [Parameterize(AstVersion.V9_2_0_3621, IsMasked = true)]
        public string AzureSqlCachePath = Environment.UserInteractive ? Common.GetInitDirectory() : Common.GetCommonInitDirectory();

        public bool StartPythonServer { get; set; }
    }
}

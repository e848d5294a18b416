/*
 * Serializable records of shared connections deployed from .sact files. The abstract base holds
 * the name, authorization flag, source path, active flag and deployment id. Its XmlInclude list
 * names every concrete subclass, so XmlSerializer can handle references typed as the base. Each
 * subclass wraps one connection-info type and reports its ServerSharedConnectionType.
 * ConnectionWithDeployedName returns the object XmlConverter gives back for Connection, with its
 * shared connection name set to DisplayName. SharedConnectionDisplayObject is a flat row of the
 * same fields for display.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.DataContracts
{
    [Serializable]
    [XmlInclude(typeof(ServerSharedCloudConnectionInfo))]
    [XmlInclude(typeof(ServerSharedRestConnectionInfo))]
    [XmlInclude(typeof(ServerSharedDbConnectionInfo))]
    [XmlInclude(typeof(NullSharedConnectionInfo))]
    [XmlInclude(typeof(ServerSharedEmailConnectionInfo))]
    [XmlInclude(typeof(ServerSharedLLMConnectionInfo))]
    public abstract class ServerSharedConnectionInfo
    {
        /// <summary>
        /// The base returns the enum's default value and each subclass overrides it. Being
        /// get-only, it is not written by XmlSerializer.
        /// </summary>
        public virtual ServerSharedConnectionType ServerSharedConnectionType { get; }

        public string Name { get; set; }

        /// <summary>
        /// Always equals Name. It is the value stamped onto ConnectionWithDeployedName results.
        /// </summary>
        public string DisplayName => Name;

        public bool IsAuthorizationApplied { get; set; }

        /// <summary>
        /// The shared connection file (.sact) the connection was deployed from.
        /// </summary>
        public FilePath SactFilePath { get; set; }

        public bool IsActive { get; set; }

        public long DeploymentId { get; set; }

        /// <summary>
        /// Applies the deployed-artifact prefix to a raw name, using a handler built with a null
        /// argument.
        /// </summary>
        public static string GetSharedConnectionDisplayName(string connectionName)
        {
            return new ResourceCatalogPathHandler(null).AppendArtifactWithDeployedPrefix(connectionName);
        }
    }

    /// <summary>
    /// Stands in where no connection applies, reporting the None type and carrying no connection.
    /// </summary>
    public class NullSharedConnectionInfo : ServerSharedConnectionInfo
    {
        public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.None;
    }

    [Serializable]
    public class ServerSharedCloudConnectionInfo : ServerSharedConnectionInfo
    {
        [XmlIgnore]
        private FtpConnectInfo _Connection;

        /// <summary>
        /// The public property is what XmlSerializer writes for this type.
        /// </summary>
        public FtpConnectInfo Connection
        {
            get { return _Connection; }
            set { _Connection = value; }
        }

		[XmlIgnore]
        public FtpConnectInfo ConnectionWithDeployedName
        {			 
            get
            {
                var connection = XmlConverter.CloneWithXmlSerialization(Connection);
                connection.sharedConnectionName = DisplayName;
                return connection;
            }
        }

        public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.CloudFile;
    }

    [Serializable]
    public class ServerSharedDbConnectionInfo : ServerSharedConnectionInfo
    {
        [XmlIgnore]
        private DatabaseInfo _Connection;

        public DatabaseInfo Connection
        {
            get { return _Connection; }
            set { _Connection = value; }
        }

		[XmlIgnore]
        public DatabaseInfo ConnectionWithDeployedName
        {
            get
            {
                var connection = XmlConverter.CloneWithXmlSerialization(Connection);
                connection.SharedConnectionName = DisplayName;
                return connection;
            }
        }

        /// <summary>
        /// The Database type is the one consumers use to pick this subclass from a base-typed list.
        /// </summary>
        public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.Database;
    }

    [Serializable]
    public class ServerSharedEmailConnectionInfo : ServerSharedConnectionInfo
    {
        private EmailConnectInfo _Connection;

        public EmailConnectInfo Connection
        {
            get { return _Connection; }
            set { _Connection = value; }
        }

		[XmlIgnore]
        public EmailConnectInfo ConnectionWithDeployedName
        {
			get
			{
				var connection = XmlConverter.CloneWithXmlSerialization(Connection);
				connection.sharedConnectionName = DisplayName;
				return connection;
			}
		}

		public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.Email;
    }

    [Serializable]
    public class ServerSharedRestConnectionInfo : ServerSharedConnectionInfo
    {
        private RestApiConnectInfo _Connection;

        public RestApiConnectInfo Connection
        {
            get { return _Connection; }
            set { _Connection = value; }
        }

		[XmlIgnore]
        public RestApiConnectInfo ConnectionWithDeployedName
        {
            // Like the other subclasses, it sets the name on what CloneWithXmlSerialization
            // returns, not on Connection directly.
            get
            {
                var connection = XmlConverter.CloneWithXmlSerialization(Connection);
                connection.SharedConnectionName = DisplayName;
                return connection;
            }
        }

        public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.RestApi;
    }

    [Serializable]
    public class ServerSharedLLMConnectionInfo : ServerSharedConnectionInfo
    {
        private LLMConnectInfo _Connection;

        public LLMConnectInfo Connection
        {
            get { return _Connection; }
            set { _Connection = value; }
        }

        [XmlIgnore]
        public LLMConnectInfo ConnectionWithDeployedName
        {
			get
			{
				// The LLM variant follows the same steps as the other four subclasses.
				var connection = XmlConverter.CloneWithXmlSerialization(Connection);
				connection.SharedConnectionName = DisplayName;
				return connection;
			}
        }

        public override ServerSharedConnectionType ServerSharedConnectionType => ServerSharedConnectionType.LLM;
    }

    /// <summary>
    /// Holds no connection object, only the base fields renamed for display plus a VerifiedStatus
    /// text.
    /// </summary>
    public class SharedConnectionDisplayObject
    {
        public FilePath SactPath { get; set; }

        public string SharedConnectionName { get; set; }

        public ServerSharedConnectionType ServerSharedConnectionType { get; set; }

        public string VerifiedStatus { get; set; }

        public bool IsAuthorizationApplied { get; set; }

        public bool IsActive { get; set; }

        public long DeploymentId { get; set; }
    }
}

/*
 * Holds per-protocol connection settings for remote file transfer as an XML-serializable class
 * hierarchy. The abstract base keeps the proxy and logging settings shared by all protocols.
 * Subclasses add their own fields, a copy constructor chained to the base one, a Clone that calls
 * that constructor, and an optional default port override. The XmlInclude attributes let
 * XmlSerializer write and read any of the five subclasses through a base-typed reference.
 * HasNonDefaultValues compares settings against the values set in the constructors, while IsSameAs
 * compares only proxy settings and CanListFiles.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
	#region Base

	[Serializable()]
	[XmlInclude(typeof(FtpsProtocolDetails))]
	[XmlInclude(typeof(SftpProtocolDetails))]
	[XmlInclude(typeof(ScpProtocolDetails))]
	[XmlInclude(typeof(HdfsProtocolDetails))]
	[XmlInclude(typeof(SmbProtocolDetails))]
	public abstract class RemoteFileProtocolDetails : ICloneable
	{
		public abstract object Clone();

		/// <summary>
		/// These defaults are the reference values that HasNonDefaultValues checks against.
		/// UseProxy, ProxyAddress and ProxyType are left at their type defaults.
		/// </summary>
		protected RemoteFileProtocolDetails()
		{
			ProxyLoginName = new EncryptedString();
			ProxyPassword = new EncryptedString();
			ProxyPort = 8080;
			LogLevel = LoggingLevel.Off;
			DisableSftp4 = false;
		}

		/// <summary>
		/// Returns true as soon as any checked setting differs from the constructor defaults; for
		/// example, ProxyPort 2121 gives true. UseProxy, ProxyAddress and ProxyType are not part of
		/// this check, so turning on a proxy while keeping port 8080 and no login still gives
		/// false.
		/// </summary>
		public virtual bool HasNonDefaultValues()
		{
			return LogLevel != LoggingLevel.Off || DisableSftp4 || ProxyPort != 8080 || !string.IsNullOrWhiteSpace(ProxyLoginName.Value) || !string.IsNullOrWhiteSpace(ProxyPassword.Value);
		}

		/// <summary>
		/// The proxy credentials are assigned directly here, whereas the SFTP copy constructor
		/// clones its passphrase through CloneWithXmlSerialization.
		/// </summary>
		protected RemoteFileProtocolDetails(RemoteFileProtocolDetails other)
		{
			UseProxy = other.UseProxy;
			ProxyAddress = other.ProxyAddress;
			ProxyPort = other.ProxyPort;
			ProxyLoginName = other.ProxyLoginName;
			ProxyPassword = other.ProxyPassword;
			ProxyType = other.ProxyType;
			LogLevel = other.LogLevel;
			DisableSftp4 = other.DisableSftp4;
		}

		[Parameterize(40)]
		public bool UseProxy { get; set; }

		[Parameterize(43)]
		public string ProxyAddress { get; set; }

		[Parameterize(46)]
		public int ProxyPort { get; set; }

		[Parameterize(49)]
		public ProxyType ProxyType { get; set; }

		[Parameterize(52)]
		public LoggingLevel LogLevel { get; set; }

		[Parameterize(55)]
		public bool DisableSftp4 { get; set; }

		//Encrypted properties
		public EncryptedString ProxyLoginName { get; set; }

		public EncryptedString ProxyPassword { get; set; }

		public virtual bool CanListFiles => true;

		/// <summary>
		/// FTPS does not override this and gets 21, while SFTP and SCP return 22.
		/// </summary>
		public virtual int GetDefaultPort() => 21;

		/// <summary>
		/// The encrypted strings are compared by their Value text. LogLevel, DisableSftp4 and all
		/// subclass fields are ignored, so two instances of different protocol types with equal
		/// proxy settings count as the same.
		/// </summary>
		public bool IsSameAs(RemoteFileProtocolDetails other)
		{
			return other.CanListFiles				== CanListFiles
				&& other.ProxyAddress				== ProxyAddress
				&& other.ProxyLoginName.Value		== ProxyLoginName.Value
				&& other.ProxyPassword.Value		== ProxyPassword.Value
				&& other.ProxyPort					== ProxyPort
				&& other.ProxyType					== ProxyType
				&& other.UseProxy					== UseProxy;
		}
	}

	#endregion


	#region FTPS

	[Serializable]
	public class FtpsProtocolDetails : RemoteFileProtocolDetails
	{
		/// <summary>
		/// Passive mode is the FTPS default, which is why HasNonDefaultValues reports a difference
		/// only when PassiveMode is false.
		/// </summary>
		public FtpsProtocolDetails()
        {
			PassiveMode = true;
        }

		/// <summary>
		/// Copies every FTPS-specific field on top of the base fields, so Clone yields an instance
		/// with the same settings.
		/// </summary>
		public FtpsProtocolDetails(FtpsProtocolDetails other) : base(other)
		{
			PassiveMode = other.PassiveMode;
			SecurityType = other.SecurityType;
			AllowTls1 = other.AllowTls1;
			AllowSsl3 = other.AllowSsl3;
			ClearCommandChannel = other.ClearCommandChannel;
			AllowedSuites = other.AllowedSuites;
			ClientCertificate = other.ClientCertificate;
			AcceptIfCertificateNotAuthenticated = other.AcceptIfCertificateNotAuthenticated;
			KeepSessionAliveDuringTransfer = other.KeepSessionAliveDuringTransfer;
			SessionKeepAliveInterval = other.SessionKeepAliveInterval;
			DirectoryChangeRequired = other.DirectoryChangeRequired;
			SecureConnection = other.SecureConnection;
		}

        /// <summary>
        /// 30 is the default value that HasNonDefaultValues tests for.
        /// </summary>
        public int SessionKeepAliveInterval { get; set; } = 30;

		/// <summary>
		/// Extends the base check: SecurityType and AllowedSuites count as default only at 0, and
		/// ClientCertificate only when null.
		/// </summary>
		public override bool HasNonDefaultValues()
		{
			// DirectoryChangeRequired and SecureConnection are not compared here.
			return base.HasNonDefaultValues()
				|| !PassiveMode
				|| SecurityType != 0
				|| AllowTls1
				|| AllowSsl3
				|| ClearCommandChannel
				|| AllowedSuites != 0
				|| ClientCertificate != null
				|| AcceptIfCertificateNotAuthenticated
				|| KeepSessionAliveDuringTransfer
				|| SessionKeepAliveInterval != 30;
		}

		public bool PassiveMode { get; set; }

		public FtpsSecurityType SecurityType { get; set; }

		public bool AllowTls1 { get; set; }

		public bool AllowSsl3 { get; set; }

		public FtpsAllowedSuites AllowedSuites { get; set; }

		public bool ClearCommandChannel { get; set; }

		public bool DirectoryChangeRequired { get; set; }

		public FilePath ClientCertificate { get; set; }

		public bool AcceptIfCertificateNotAuthenticated { get; set; }

		public bool SecureConnection { get; set; }

		public bool KeepSessionAliveDuringTransfer { get; set; }

		public override object Clone()
		{
			return new FtpsProtocolDetails(this);
		}
	}

	#endregion


	#region SFTP

	[Serializable()]
	public class SftpProtocolDetails : RemoteFileProtocolDetails
	{
		/// <summary>
		/// Starts both authentication properties as empty objects instead of null.
		/// </summary>
		public SftpProtocolDetails()
		{
			AuthenticationFile = new FilePath();
			AuthenticationFilePassphrase = new EncryptedString();
		}

		public SftpProtocolDetails(SftpProtocolDetails other) : base(other)
		{
			AuthenticationFile = other.AuthenticationFile;
			// Only the passphrase goes through CloneWithXmlSerialization; AuthenticationFile and
			// AuthenticationType are assigned as they are.
			AuthenticationFilePassphrase = other.AuthenticationFilePassphrase.CloneWithXmlSerialization(false);
			AuthenticationType = other.AuthenticationType;
		}

		[Parameterize(162)]
		public FilePath AuthenticationFile { get; set; }

		public SftpAuthType AuthenticationType { get; set; }

		[Parameterize(166)]
		public EncryptedString AuthenticationFilePassphrase { get; set; }

		public override object Clone()
		{
			return new SftpProtocolDetails(this);
		}

		public override int GetDefaultPort() => 22;
	}

	#endregion


	#region SCP

	[Serializable()]
	public class ScpProtocolDetails : RemoteFileProtocolDetails
	{
		/// <summary>
		/// PrivateKey starts out null here, unlike the SFTP authentication file.
		/// </summary>
		public ScpProtocolDetails()
		{
		}

		public ScpProtocolDetails(ScpProtocolDetails other) : base(other)
		{
			PrivateKey = other.PrivateKey;
		}

		public FilePath PrivateKey { get; set; }

		public override bool CanListFiles
		{
			get { return true; }
		}

		public override object Clone()
		{
			return new ScpProtocolDetails(this);
		}

		public override int GetDefaultPort() => 22;
	}

	#endregion


	#region SMB

	[Serializable()]
	public class SmbProtocolDetails : RemoteFileProtocolDetails
	{
		public SmbProtocolDetails()
		{
		}

		public SmbProtocolDetails(SmbProtocolDetails other) : base(other)
		{
			PrivateKey = other.PrivateKey;
		}

		public FilePath PrivateKey { get; set; }

		public override bool CanListFiles
		{
			get { return true; }
		}

		public override object Clone()
		{
			return new SmbProtocolDetails(this);
		}

		public override int GetDefaultPort() => 8137;
	}

	#endregion

	#region HDFS

	[Serializable()]
	public class HdfsProtocolDetails : RemoteFileProtocolDetails
	{
		public HdfsProtocolDetails()
		{
		}

		/// <summary>
		/// HDFS adds no fields of its own, so copying the base settings is the whole copy.
		/// </summary>
		public HdfsProtocolDetails(HdfsProtocolDetails other)
			: base(other)
		{
		}

		public override bool CanListFiles
		{
			get { return true; }
		}

		public override object Clone()
		{
			return new HdfsProtocolDetails(this);
		}

		public override int GetDefaultPort() => 8888;
	}

	#endregion
}

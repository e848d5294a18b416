/*
 * Describes a file-store location made of connection info, a container and a path, and opens its
 * IFSConnection lazily on first use. It disposes the connection on Dispose and, for
 * FSConnectionBox, closes the session on finalization.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public class CloudConnection : DisposableBase
{
	[ParameterContainer(41)] public FtpConnectInfo WebInfo { get; set; } = new();
	private IFSConnection _Connection = null;

	public CloudConnection()
	{
		Container = String.Empty;
	}

	/// <summary>
	/// Does not chain to the parameterless constructor, so a null source leaves Container null.
	/// WebInfo is copied before SharedConnectionName because that setter writes into WebInfo.
	/// </summary>
	public CloudConnection(CloudConnection other)
	{
		if (other == null)
		{
			return;
		}

		WebInfo = new FtpConnectInfo(other.WebInfo);
		SharingConnection = other.SharingConnection;
		SharedConnectionName = other.SharedConnectionName;
		Container = other.Container;
		FilePath = other.FilePath;

	}

	/// <summary>
	/// Each read of Local or Server builds a new instance.
	/// </summary>
	public static CloudConnection Local =>
		new CloudConnection
		{
			SharedConnectionName = "Local",
			WebInfo = new() { ProviderType = FSProviderType.Local }
		};

	public static CloudConnection Server =>
		new CloudConnection
		{
			SharedConnectionName = "SERVER",
			WebInfo = new() { ProviderType = FSProviderType.TransferServer }
		};

	[XmlIgnore]
	public IFSConnection Connection
	{
		// Creates the connection on first read; if the provider yields null, the next read tries
		// again.
		get => _Connection ?? (_Connection = CreateConnection());
		set => _Connection = value;
	}

	public bool SharingConnection { get; set; }

	public string SharedConnectionName
	{
		get => WebInfo?.sharedConnectionName;
		set
		{
			if (WebInfo != null)
			{
				WebInfo.sharedConnectionName = value;
			}
		}
	}

	public string Container { get; set; }
	public string FilePath { get; set; }

	public string FullPath => Container + "/" + FilePath;

	public string FormattedPath => $"{WebInfo.ProviderType}://{FullPath}";

	private IFSConnection CreateConnection()
	{
		try
		{
			_Connection = WebInfo.GetProvider()?.CreateConnection(WebInfo);
		}
		catch (Exception ex)
		{
			// Provider failures surface as a CPException that wraps the original exception.
			throw new CPException(Localizable.Messages.ConnectionCouldNotBeEstablished.Text, ex);
		}

		return _Connection;
	}

	public IFSProvider GetProvider()
	{
		return WebInfo.GetProvider();
	}

	~CloudConnection()
	{
		if (_Connection is FSConnectionBox legacyConnection)
		{
			legacyConnection.CloseSession();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposing)
		{
			return;
		}

		_Connection?.Dispose();
		base.Dispose(true);
	}
}

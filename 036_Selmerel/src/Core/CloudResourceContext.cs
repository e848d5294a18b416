/*
 * Supplies file connection settings holding the cloud storage connection from a transfer server
 * proxy, built on first read unless an initializer supplied them.
 */
using System.Xml.Serialization;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Core;

/// <summary>
/// Provides the resource context taken from the connect info.
/// </summary>
public class CloudResourceContext: IFileContext, IHasServerComponentHost
{
	public CloudResourceContext(ITransferServerProxy proxy)
	{
		_proxy = proxy;
	}

	private ITransferServerProxy _proxy;

	/// <summary>
	/// The server component host.
	/// </summary>
	[XmlIgnore]
	public IServerComponentHost Host { get; set; }

	private FileConnectionInfos _fileConnectionInfos;

	public virtual FileConnectionInfos FileConnectionInfos
	{
		// The result is stored even when it is empty, so a failed lookup or a null proxy is not
		// retried on later reads.
		get => _fileConnectionInfos ?? (_fileConnectionInfos = GetFileConnections());
		init => _fileConnectionInfos = value;
	}

	private FileConnectionInfos GetFileConnections()
	{
		var connections = new FileConnectionInfos();

		try
		{
			// A null proxy falls back to the null connect info, which leaves the collection empty.
			var connectInfo = _proxy?.GetCloudStorageConnection() ?? new NullFtpConnectInfo();
			if (connectInfo is not NullFtpConnectInfo)
			{
				connections.Add("CloudStorage", connectInfo);
			}
		}
		catch (ServiceException ex)
		{
			JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
		}

		return connections;
	}
}

using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Represents the definition of a Shared <see cref="FtpConnectInfo"/>.
	/// </summary>
	[FlowTemplateName("SharedWebConnection")]
	public class DataflowItemDataSharedWebConnection : DataflowItemDataBase, ICreatesServerSharedConnectionInfo,
		IHasCatalogArtifactType, ISharedResource
	{
		public ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.CloudFile;

		/// <summary>
		/// The web services connect info of the current shared web connection.
		/// </summary>
		[ParameterContainer(12, ParameterLabel = "CloudConnectInfo")]
		public FtpConnectInfo WebInfo { get; set; } = new FtpConnectInfo();

		public CatalogArtifactType ArtifactType => CatalogArtifactType.CloudConnection;

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

		/// <summary>
		/// Creates and returns an instance of <see cref="ServerSharedConnectionInfo"/>.
		/// Used for sharing connection among servers and clients.
		/// </summary>
		/// <param name="isAuthorizationApplied"></param>
		/// <returns></returns>
		public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
		{
			// As with the email connection, the name is set on a clone, and the returned info
			// holds that clone.
			var ftpConnectInfo = WebInfo.CloneWithXmlSerialization();

			DisplayName = ftpConnectInfo.sharedConnectionName = Name;

			return new ServerSharedCloudConnectionInfo
			{
				Name = Name,
				Connection = ftpConnectInfo,
				IsAuthorizationApplied = isAuthorizationApplied
			};
		}

		/// <summary>
		/// Checks if the <see cref="PrivateKey"/> can be replaced with the given S3 credentials.
		/// </summary>
		/// <returns>True when <see cref="WebInfo"/> provider type is S3 or SFTP.</returns>
		public bool CanReplaceKeySecret()
		{
			// Only S3 and SFTP providers pass; all other provider types return false.
			return WebInfo.ProviderType is FSProviderType.AmazonS3 or FSProviderType.SSHFtp;
		}
	}
}

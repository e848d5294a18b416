using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Represents the definition of a Shared <see cref="EmailConnectInfo"/>.
	/// </summary>
	[FlowTemplateName("SharedEmailConnection")]
	public class DataflowItemDataSharedEmailConnection : DataflowItemDataBase, ICreatesServerSharedConnectionInfo,
		IHasCatalogArtifactType, ISharedResource
	{

		[ParameterContainer(11)]
		public EmailConnectInfo EmailConnectInfo { get; set; } = new EmailConnectInfo();

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

		public ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.Email;

		public CatalogArtifactType ArtifactType => CatalogArtifactType.EmailConnection;

		/// <summary>
		/// Creates and returns an instance of <see cref="ServerSharedConnectionInfo"/>.
		/// Used for sharing connection among servers and clients.
		/// </summary>
		/// <param name="isAuthorizationApplied"></param>
		/// <returns></returns>
		public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
		{
			// The clone gets the shared name, and the returned info holds that clone.
			var emailConnectInfo = EmailConnectInfo.CloneWithXmlSerialization();

			// Also sets this item's display name to Name.
			DisplayName = emailConnectInfo.sharedConnectionName = Name;

			return new ServerSharedEmailConnectionInfo
			{
				Name = Name,
				Connection = emailConnectInfo,
				IsAuthorizationApplied = isAuthorizationApplied
			};
		}

	}
}

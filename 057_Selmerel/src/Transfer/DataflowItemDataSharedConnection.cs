using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Represents the definition of a SQL Connection as shared resource.
	/// </summary>
	[FlowTemplateName("SharedConnection")]
	public class DataflowItemDataSharedConnection : DataflowItemDataBase, IHasDbInfo, ICreatesProcessor,
		ICreatesServerSharedConnectionInfo, IHasCatalogArtifactType, ISharedResource
	{

		/// <summary>
		/// The Database connection info of the current shared connection.
		/// </summary>
		[XmlIgnore]
		[ParameterContainer(44, ParameterLabel = "DbInfo")]
		public SqlConnectInfo ConnectInfo { get => new SqlConnectInfo(DbInfo); set { } }
		

		/// <summary>
		/// Specifies whether the flow should be rolled back in case of an error.
		/// </summary>
		public bool RollbackOnError { get; set; } = true;

		/// <summary>
		/// Specifies the isolation level during the ETL where we should the data should be rolled back.
		/// </summary>
		public IsolationLevel IsolationLevel { get; set; } = IsolationLevel.Unspecified;
		
		/// <summary>
		/// Specifies whether the flow should use any configured transaction for writing to a destination configured on this jet.
		/// </summary>
		public bool UseTransaction { get; set; }
		

		/// <summary>
		/// Shared database connections are listed in the catalog as plain connections.
		/// </summary>
		public CatalogArtifactType ArtifactType => CatalogArtifactType.DatabaseConnection;

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

		public ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.Database;

		/// <summary>
		/// Marks the connection instance to be shared among recursive destinations.
		/// </summary>
		public bool ShareConnectionInstanceAmongDestinations { get; set; }

		/// <summary>
		/// Creates and returns an instance of <see cref="SharedConnection"/> 
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public IProcessor CreateProcessor(DataflowRuntimeContext context) => new SharedConnection(this, context);

		/// <summary>
		/// Creates and returns an instance of <see cref="ServerSharedConnectionInfo"/>.
		/// Used for sharing connection among servers and clients.
		/// </summary>
		/// <param name="isAuthorizationApplied"></param>
		/// <returns></returns>
		public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
		{
			// This clone carries the shared name and is returned as the info's connection.
			var dbInfo = DbInfo.CloneWithXmlSerialization();
			// Sets both the clone's shared name and this item's display name to Name.
			DisplayName = dbInfo.SharedConnectionName = Name;

			return new ServerSharedDbConnectionInfo
			{
				Name = Name,
				Connection = dbInfo,
				IsAuthorizationApplied = isAuthorizationApplied
			};
		}

		/// <summary>
		/// Starts as an empty DatabaseInfo, so ConnectInfo and CreateSharedConnectionInfo have a
		/// value before any settings are loaded.
		/// </summary>
		public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();
	}
}

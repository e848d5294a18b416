using System.CodeDom.Compiler;
using System.ServiceModel;


namespace Selmerel.Core
{
	#region ============================[ UriTemplates ]=======================================

	/// <summary>
	/// "ProjectCatalog"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateProjectCatalog
	{
		#region Constants

		/// <summary>Represents the literal <c>"ProjectCatalog"</c> in UriTemplate class <c>TUriTemplateProjectCatalog</c>.</summary>
		public const string TProjectCatalogBaseUriServer = "ProjectCatalog";

		/// <summary>Represents the literal <c>"api/ProjectCatalog"</c> in UriTemplate class <c>TUriTemplateProjectCatalog</c>.</summary>
		public const string TProjectCatalogBaseUri = "api/ProjectCatalog";
		
		/// <summary>Represents the literal <c>"GetAllCatalogs"</c> in UriTemplate class <c>TUriTemplateProjectCatalog</c>.</summary>
		public const string TGetAllCatalogs = "GetAllCatalogs";

		/// <summary>Represents the literal <c>"GetAllTools"</c> in UriTemplate class <c>TUriTemplateProjectCatalog</c>.</summary>
		public const string TGetAllTools = "GetAllTools";

		/// <summary>Represents the literal <c>"GetToolByArtifactPath"</c> in UriTemplate class <c>TUriTemplateProjectCatalog</c>.</summary>
		public const string TGetToolByArtifactPath = "GetToolByArtifactPath";

		#endregion ---------- Constants ----------
	}


	/// <summary>
	/// "api/ResourceCatalogArtifact"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateResourceCatalogArtifact
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/ResourceCatalogArtifact"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TResourceCatalogArtifactBaseUri = "api/ResourceCatalogArtifact";

		/// <summary>Represents the literal <c>"Deployments/{id}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetDeploymentItems = "Deployments/{id}";

		/// <summary>Represents the literal <c>"AllArtifacts"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetAllArtifacts = "AllArtifacts";
		
		/// <summary>Represents the literal <c>"AllArtifactsDataSourceBrowser"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetAllArtifactsDataSourceBrowser = "AllArtifactsDataSourceBrowser";

		/// <summary>Represents the literal <c>"SearchArtifacts"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TArtifactsBySearch = "SearchArtifacts";

		/// <summary>Represents the literal <c>"Artifacts/{id}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifactById = "Artifacts/{id}";

		/// <summary>Represents the literal <c>"Artifacts/Path/{path}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifactByPath = "Artifacts/Path/{path}";

		/// <summary>Represents the literal <c>"ArtifactsXml/Path/{path}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifactXml = "ArtifactsXml/Path/{path}";

		/// <summary>Represents the literal <c>"Layout/{id}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetLayoutFields = "Layout/{id}";

		/// <summary>Represents the literal <c>"Artifacts/type"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifactByType = "Artifacts/type";

		/// <summary>Represents the literal <c>"Artifacts"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TSaveArtifacts = "Artifacts";

		/// <summary>Represents the literal <c>"DeployToLandlord"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TDeployArtifactToLandlord = "DeployToLandlord";

		/// <summary>Represents the literal <c>"Artifacts/{path}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TDeleteArtifactByPath = "Artifacts/{path}";

		/// <summary>Represents the literal <c>"Artifacts/Artifact"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TUpdateArtifact = "Artifacts/Artifact";

		/// <summary>Represents the literal <c>"Artifacts/Artifact/title"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TUpdateArtifactTitle = "Artifacts/Artifact/title";

		/// <summary>Represents the literal <c>"StartDataflow/{*path}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TStartDataflow = "StartDataflow/{*path}";

		/// <summary>Represents the literal <c>"StartWorkflow/{*path}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TStartWorkflow = "StartWorkflow/{*path}";

		/// <summary>Represents the literal <c>"GetArtifacts"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifacts = "GetArtifacts";

		/// <summary>Represents the literal <c>"GetArtifactDeployment"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifact</c>.</summary>
		public const string TGetArtifactDeployment = "GetArtifactDeployment";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "api/AccessManagement"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateResourceCatalogArtifactRequests
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/AccessManagement"</c> in UriTemplate class <c>TUriTemplateResourceCatalogArtifactRequests</c>.</summary>
		public const string TResourceCatalogArtifactRequestsBaseUri = "api/AccessManagement";
		/// <summary>
		/// Route segments in this class are lower-case and have no path placeholders, so any
		/// request identifiers must travel in the query string or the request body.
		/// </summary>
		public const string TGetAllRequests = "getallrequests";
		public const string TGetAllReceivedRequests = "getallreceivedrequests";
		public const string TGetAllSendRequests = "getallsendrequests";
		public const string TAddNewRequest = "addnewrequest";
		public const string TApproveRequests = "approverequests";
		public const string TDenyRequests = "denyrequests";
		public const string TCancelRequests = "cancelrequests";
		/// <summary>
		/// The constant name speaks of a status lookup by id, but the route itself takes no id
		/// segment.
		/// </summary>
		public const string TGetRequestedArtifactStatusFromId = "getstatus";
		public const string TExpireCurrentRequest = "expire";
		public const string TGetRequestLogs = "logs";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// Groups the glossary routes. Each segment below is appended to
	/// TResourceCatalogGlossaryBaseUri.
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateResourceCatalogGlossary
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/ResourceCatalogGlossary"</c> in UriTemplate class <c>TUriTemplateResourceCatalogGlossary</c>.</summary>
		public const string TResourceCatalogGlossaryBaseUri = "api/ResourceCatalogGlossary";
		
		/// <summary>Represents the literal <c>"AddGlossary/{id}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogGlossary</c>.</summary>
		public const string TAddGlossaryToCatalog = "AddGlossary/{id}";

        /// <summary>Represents the literal <c>"ArtifactGlossary/{artifactId}"</c> in UriTemplate class <c>TUriTemplateResourceCatalogGlossary</c>.</summary>
        public const string TGetArtifactGlossary = "ArtifactGlossary/{artifactId}";

		/// <summary>Represents the literal <c>"RemoveGlossary"</c> in UriTemplate class <c>TUriTemplateResourceCatalogGlossary</c>.</summary>
		public const string TRemoveArtifactGlossary = "RemoveGlossary";

        #endregion ---------- Constants ----------
	}


	/// <summary>
	/// "SharedConnection"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateSharedConnection
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/SharedConnection"</c> in UriTemplate class <c>TUriTemplateSharedConnection</c>.</summary>
		public const string TSharedConnectionBaseUri = "api/SharedConnection";
		/// <summary>Represents the literal <c>"DbConnectionList"</c> in UriTemplate class <c>TUriTemplateSharedConnection</c>.</summary>
		public const string TGetDbConnectionList = "DbConnectionList";

		/// <summary>Represents the literal <c>"CloudConnectionList"</c> in UriTemplate class <c>TUriTemplateSharedConnection</c>.</summary>
		public const string TGetCloudConnectionList = "CloudConnectionList";

		/// <summary>Represents the literal <c>"EmailConnectionList"</c> in UriTemplate class <c>TUriTemplateSharedConnection</c>.</summary>
		public const string TGetEmailConnectionList = "EmailConnectionList";

		/// <summary>
		/// Each connection kind has its own list segment. The single-item routes below add
		/// "/{name}" to the matching list segment.
		/// </summary>
		public const string TGetRestApiConnectionList = "RestApiConnectionList";

		public const string TGetLLMConnectionList = "LLMConnectionList";

		public const string TGetNoSqlConnectionList = "NoSqlConnectionList";

		/// <summary>
		/// Same prefix as TGetDbConnectionList, with one extra segment that selects a single shared
		/// connection by name.
		/// </summary>
		public const string TGetDbConnection = "DbConnectionList/{name}";

		public const string TGetCloudConnection = "CloudConnectionList/{name}";

		public const string TGetRestApiConnection = "RestApiConnectionList/{name}";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// This class has no UriTemplateClass attribute and no base route constant, unlike the other
	/// template classes here.
	/// </summary>
	public static class TUriTemplateUserClients
	{
		#region Constants

		/// <summary>
		/// TGetClientUsers and TGetClientUser have the same shape, "apiproduct/{x}". A router
		/// matching by template alone cannot tell a role name from an email address, so the HTTP
		/// method or route order must separate them.
		/// </summary>
		public const string TGetClientUsers = "apiproduct/{roleName}";

		/// <summary>
		/// The literal "invite" also fits the "apiproduct/{roleName}" and
		/// "apiproduct/{emailAddress}" shapes, so literal-first matching is what keeps it
		/// reachable.
		/// </summary>
		public const string TInviteClient = "apiproduct/invite";

		public const string TGetClientUser = "apiproduct/{emailAddress}";

		public const string TUpdateClientUser = "apiproduct";
		
		public const string TRequestAPIProduct = "requestapiproduct";

		public const string TGetAllClientRolePermissions = "getclientRolepermissions";

		public const string TGetClientPermissions = "getclientpermissions/{Id}";

		/// <summary>
		/// Shares the "requestapiproduct" prefix with TRequestAPIProduct and adds an id segment for
		/// one request.
		/// </summary>
		public const string TDeleteRequestPermission = "requestapiproduct/{Id}";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "UserRole"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateUserRole
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/UserRole"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TUserRoleBaseUri = "api/UserRole";
		/// <summary>Represents the literal <c>"MyOwnedGroups"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TGetMyOwnedGroupsUri = "MyOwnedGroups";

		/// <summary>Represents the literal <c>"GetAllUsers"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TGetAllUsersUri = "GetAllUsers";

		/// <summary>Represents the literal <c>"AllGroups"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TGetAllGroupsUri = "AllGroups";

		/// <summary>Represents the literal <c>"SaveGroup"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TSaveGroupsUri = "SaveGroup";

		/// <summary>Represents the literal <c>"DeleteGroup"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TDeleteGroupUri = "DeleteGroup";

		/// <summary>
		/// Appended to TUserRoleBaseUri, as are all segments in this class.
		/// </summary>
		public const string TAddUserInGroup = "AddUserInGroup";

		/// <summary>Represents the literal <c>"AllUsers"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TGetAllRoleUsersUri = "AllUsers";

		/// <summary>
		/// "{id}" selects the group whose users are returned.
		/// </summary>
		public const string TGetGroupUsers = "Users/{id}";

		/// <summary>Represents the literal <c>"ResourceCatalog/{type}/{groupId}"</c> in UriTemplate class <c>TUriTemplateUserRole</c>.</summary>
		public const string TGetResourceCatalogBasedOnTypeUri = "ResourceCatalog/{type}/{groupId}";

		/// <summary>
		/// TGetRestApiList, TGetResourceCatalogList and TGroupPermittedResources all end in a
		/// "{groupId}" segment that scopes the result to one group.
		/// </summary>
		public const string TGetRestApiList = "GetRestApiList/{groupId}";

		public const string TGetResourceCatalogList = "GetResourceCatalogList/{groupId}";

		public const string TSaveCommandsPermission = "SaveCommandsPermission";

		/// <summary>
		/// The route literal is the member name itself, "TDeletePermission". Callers and handlers
		/// must both use this constant rather than a hand-typed segment.
		/// </summary>
		public const string TDeletePermission = "TDeletePermission";

		public const string TModifyUserAccess = "ModifyUserAccess";

		public const string TGroupPermittedResources = "GroupPermittedResources/{groupId}";

		/// <summary>
		/// These two routes take no path placeholders, so the user name travels outside the path.
		/// </summary>
		public const string TGetUserByName = "GetUserByName";
		public const string TUserExist = "UserExist";
		public const string TGetAllArtifactsByOwner = "GetAllArtifactsByOwner/{owner}";

		/// <summary>
		/// "{id}" selects the resource whose users are returned.
		/// </summary>
		public const string TGetResourceUsers = "ResourceUsers/{id}";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "api/VectorDb"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateVectorDatabase
	{
		#region Constants
		/// <summary>
		/// Base route for the vector database segments below. Several of those segments carry an
		/// access token and provider values as path segments.
		/// </summary>
		public const string TVectorDbBaseUri = "api/VectorDb";

		/// <summary>Represents the literal <c>"GetIndexes/{AccessToken}/{ProviderType}/{Enviroment}"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TGetIndexes = "GetIndexes/{AccessToken}/{ProviderType}/{Enviroment}";

		/// <summary>Represents the literal <c>"GetEmbeddings/{AccessToken}/{EmbeddingProviderType}"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TGetEmbeddings = "GetEmbeddings/{AccessToken}/{EmbeddingProviderType}";

		/// <summary>Represents the literal <c>"GetModelDimension/{AccessToken}/{EmbeddingProviderType}/{ModelName}"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TGetModelDimesion = "GetModelDimension/{AccessToken}/{EmbeddingProviderType}/{ModelName}";

		/// <summary>Represents the literal <c>"describeIndex"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TDescribeIndex = "describeIndex";

		/// <summary>Represents the literal <c>"VectorDbTestConnection/{AccessToken}/{ProviderType}/{Enviroment}"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TVectorDbTestConnection = "VectorDbTestConnection/{AccessToken}/{ProviderType}/{Enviroment}";

		/// <summary>Represents the literal <c>"VectorDbTestConnection/{AccessToken}/{EmbeddingProviderType}"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TVectorEmbeddingsTestConnection = "VectorDbTestConnection/{AccessToken}/{EmbeddingProviderType}";
		
		/// <summary>Represents the literal <c>"LoadVectorDbInfo"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TLoadVectorDbInfo = "LoadVectorDbInfo";

		/// <summary>Represents the literal <c>"SaveVectorDbInfo"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TSaveVectorDbInfo = "SaveVectorDbInfo";

		/// <summary>Represents the literal <c>"CreateVectorDbSchema"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TCreateVectorDbSchema = "CreateVectorDbSchema";

		/// <summary>Represents the literal <c>"UpgradeVectorDbSchema"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TUpgradeVectorDbSchema = "UpgradeVectorDbSchema";

		/// <summary>Represents the literal <c>"UpdateTemplateEmbeddings"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TUpdateTemplateEmbeddings = "UpdateTemplateEmbeddings";

		/// <summary>Represents the literal <c>"IsVectorDbConfigured"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TIsVectorDbConfigured = "IsVectorDbConfigured";

		/// <summary>Represents the literal <c>"CountOfTablesVectorInDb"</c> in UriTemplate class <c>TUriTemplateVectorDatabase</c>.</summary>
		public const string TGetCountOfTablesInVectorDb = "CountOfTablesVectorInDb";
		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "voice"
	/// </summary>
	[UriTemplateClass]
	public static class TUriTemplateVoice
	{
		#region Constants

		/// <summary>Represents the literal <c>"voice"</c> in UriTemplate class <c>TUriTemplateVoice</c>.</summary>
		public const string TVoiceBaseUri = "voice";

		/// <summary>Represents the literal <c>"incomingCall"</c> in UriTemplate class <c>TUriTemplateVoice</c>.</summary>
		public const string TIncomingCall = "incomingCall";

		/// <summary>Represents the literal <c>"callbacks"</c> in UriTemplate class <c>TUriTemplateVoice</c>.</summary>
		public const string TCallbacks = "callbacks";

		/// <summary>Represents the literal <c>"ws"</c> in UriTemplate class <c>TUriTemplateVoice</c>.</summary>
		public const string TWebsocket = "ws";

		#endregion ---------- Constants ----------
	}
    /// <summary>
    /// "api/Event"
    /// </summary>
    [UriTemplateClass]
    public static class TUriTemplatesEvent
    {
        /// <summary>
        /// Base route for event writes. TWriteEvent is appended to it, giving "api/Event/write".
        /// </summary>
        public const string TEventApiBaseUrl = "api/Event";
        public const string TWriteEvent = "write";
    }
    #endregion ============================[ UriTemplates ]=======================================
}

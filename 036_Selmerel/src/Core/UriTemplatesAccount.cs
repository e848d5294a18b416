using System.CodeDom.Compiler;
using System.ServiceModel;

namespace Selmerel.Core
{
	/// <summary>
	/// Account routes. Segments are appended to TAccountBaseUri, except TTokenTest, which starts
	/// with "/".
	/// </summary>
	[UriTemplateClass]
    public static class UriTemplatesAccount
	{
		#region Constants

		/// <summary>Represents the literal <c>"/tokentest"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TTokenTest = "/tokentest";
		/// <summary>Represents the literal <c>"api/account"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TAccountBaseUri = "api/account";

		/// <summary>Represents the literal <c>"Login"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TLogin = "Login";
		
		/// <summary>Represents the literal <c>"SendVerificationEmail"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TSendVerificationEmail = "SendVerificationEmail";

        /// <summary>Represents the literal <c>"GetTenantStatus"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TGetTenantStatus = "GetTenantStatus";

        /// <summary>Represents the literal <c>"LoginActiveDirectoryUser"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TLoginActiveDirectoryUser = "LoginActiveDirectoryUser";

        /// <summary>Represents the literal <c>"GoogleLogin"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TGoogleLogin = "GoogleLogin";

		/// <summary>Represents the literal <c>"User"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TUser = "User";

		/// <summary>Represents the literal <c>"Users"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TUsers = "Users";

		/// <summary>Represents the literal <c>"GoogleLoginCallback"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TGoogleLoginCallback = "GoogleLoginCallback";

        /// <summary>Represents the literal <c>"ForgotPassword"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TForgotPassword = "ForgotPassword";
		 
		/// <summary>Represents the literal <c>"ForgotPasswordClient"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TForgotPasswordClient = "ForgotPasswordClient";

		/// <summary>Represents the literal <c>"ActivationEmail"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TActivationEmail = "ActivationEmail";

		/// <summary>Represents the literal <c>"VerifyPasswordResetToken"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TVerifyPasswordResetToken = "VerifyPasswordResetToken";
        
		/// <summary>Represents the literal <c>"ChangeEmailTokenRequest"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TChangeEmailTokenRequest = "ChangeEmailTokenRequest";

		/// <summary>Represents the literal <c>"VerifyChangeEmailToken"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TVerifyChangeEmailToken = "VerifyChangeEmailToken";
		
		/// <summary>Represents the literal <c>"ChangeEmail"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TChangeEmail = "ChangeEmail";

        /// <summary>Represents the literal <c>"ResetPassword"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
        public const string TResetPassword = "ResetPassword";
		
		/// <summary>Represents the literal <c>"ChangePassword"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TChangePassword = "ChangePassword";

		/// <summary>Represents the literal <c>"ResetClientPassword"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TResetClientPassword = "ResetClientPassword";

		/// <summary>Represents the literal <c>"ConfirmEmail"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TConfirmEmail = "ConfirmEmail";

		/// <summary>Represents the literal <c>"Register"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TRegister = "Register";

		/// <summary>Represents the literal <c>"SaveProfile"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TSaveProfile = "SaveProfile";

		/// <summary>Represents the literal <c>"GetProfile"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TGetProfile = "GetProfile";

		/// <summary>Represents the literal <c>"Verify"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TVerify = "Verify";

		/// <summary>
		/// Appended to TAccountBaseUri like the other account segments.
		/// </summary>
		public const string TOrganizationAndTenantStatus = "OrganizationAndTenantStatus";

		/// <summary>Represents the literal <c>"RegisterClient"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TRegisterClient = "RegisterClient";

		/// <summary>Represents the literal <c>"RegisterActiveDirectoryUser"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TRegisterActiveDirectoryUser = "RegisterActiveDirectoryUser";


		//
		// UriTemplates for instance
		//
		public const string TLogout = "Logout";

		/// <summary>Represents the literal <c>"AccessDenied"</c> in UriTemplate class <c>UriTemplatesAccount</c>.</summary>
		public const string TAccessDenied = "AccessDenied";

		/// <summary>
		/// "userId" here is a literal segment, not a "{userId}" placeholder, so it is not bound to
		/// a variable.
		/// </summary>
		public const string TGetUserInfo = "UserInfo/userId";

		/// <summary>
		/// Same prefix as TGetUserInfo, without the extra segment.
		/// </summary>
		public const string TGetUsersInfo = "UserInfo";

		/// <summary>
		/// "{role}" carries the role name to add.
		/// </summary>
		public const string TAddRole = "AddRole/{role}";

		/// <summary>
		/// Two placeholders: the user to change, then "{enabled}", the lockout state to set.
		/// </summary>
		public const string TSetUserLockout = "SetUserLockout/{userId}/{enabled}";

		/// <summary>
		/// "{userId}" selects the user to delete.
		/// </summary>
		public const string TDeleteUser = "DeleteUser/{userId}";

		public const string TGenerateAccessToken = "GenerateAccessToken";

		/// <summary>
		/// Lists tokens for "{userId}". TGetAccessToken instead takes a single token "{id}".
		/// </summary>
		public const string TGetAccessTokens = "GetAccessTokens/{userId}";

		public const string TGetAccessToken = "GetAccessToken/{id}";

		public const string TSaveAccessToken = "SaveAccessToken";

		/// <summary>
		/// "{accessTokenId}" selects the token to delete.
		/// </summary>
		public const string TDeleteAccessToken = "DeleteAccessToken/{accessTokenId}";

		public const string TAuthenticateAzureUser = "AuthenticateAzureUser";

		public const string TCheckUserExists = "CheckUserExists";

		public const string TCreateOrganization = "CreateOrganization";
		#endregion ---------- Constants ----------
	}

      	#region ============================[ UriTemplates ]=======================================

	/// <summary>
	/// "api/admin"
	/// </summary>
	public static class UriTemplatesAdmAdmin
	{
	    #region Constants

		/// <summary>Represents the literal <c>"Db/{databaseName}/Entity/{entityName}/PauseCaching"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TPauseCaching = "Db/{databaseName}/Entity/{entityName}/PauseCaching";

		/// <summary>Represents the literal <c>"Db/{databaseName}/Entity/{entityName}/ResumeCaching"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TResumeCaching = "Db/{databaseName}/Entity/{entityName}/ResumeCaching";

		/// <summary>Represents the literal <c>"Db/{databaseName}/GetVirtualDatabaseInfo"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TGetVirtualDatabaseInfo = "Db/{databaseName}/GetVirtualDatabaseInfo";

		/// <summary>Represents the literal <c>"Db/{databaseName}/GetADMDbMetadata"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TGetADMDbMetadata = "Db/{databaseName}/GetADMDbMetadata";

		/// <summary>Represents the literal <c>"Db/{databaseName}/Entity/{entityName}/RepopulateCache"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TRepopulateCache = "Db/{databaseName}/Entity/{entityName}/RepopulateCache";

		/// <summary>Represents the literal <c>"Db/{databaseName}/RebuildSchedules"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TRebuildSchedules = "Db/{databaseName}/RebuildSchedules";

		/// <summary>Represents the literal <c>"Db/{databaseName}/CreateCacheTables"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TCreateCacheTables = "Db/{databaseName}/CreateCacheTables";

		/// <summary>Represents the literal <c>"Cache/Db/{databaseName}/Entity/{entityName}/Cache"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TGetCacheInfo = "Cache/Db/{databaseName}/Entity/{entityName}/Cache";

		/// <summary>Represents the literal <c>"Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TGetCacheInfoDetailed = "Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed";

		/// <summary>Represents the literal <c>"Cache/Db/{databaseName}/Cache"</c> in UriTemplate class <c>UriTemplatesAdmAdmin</c>.</summary>
		public const string TGetCacheInfos = "Cache/Db/{databaseName}/Cache";
		#endregion ---------- Constants ----------
	}


	/// <summary>
	/// "api/adm"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesAdmUser
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/adm"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TAdmBaseUri = "api/adm";

		/// <summary>Represents the literal <c>"Databases"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetDatabases = "Databases";

		/// <summary>Represents the literal <c>"ServerInfo"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetServerInfo = "ServerInfo";
		
		/// <summary>Represents the literal <c>"ChangeDb/{databaseName}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TChangeDatabase = "ChangeDb/{databaseName}";
		
		/// <summary>Represents the literal <c>"Connection"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TCreateConnection = "Connection";

		/// <summary>Represents the literal <c>"Dispose/{objectGuid}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TDisposeObject = "Dispose/{objectGuid}";

		/// <summary>Represents the literal <c>"Reader/Db/{databaseName}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TExecuteReader = "Reader/Db/{databaseName}";
		
		/// <summary>Represents the literal <c>"Reader/{readerGuid}/{rowCount}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TFetchNext = "Reader/{readerGuid}/{rowCount}";

		/// <summary>Represents the literal <c>"Reader/FetchNextJson"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TFetchNextInJson = "Reader/FetchNextJson";
		
		/// <summary>Represents the literal <c>"Db/{databaseName}/Entity/{entityName}/Columns"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetColumns = "Db/{databaseName}/Entity/{entityName}/Columns";
		
		/// <summary>Represents the literal <c>"Db/{databaseName}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetDatabaseInfo = "Db/{databaseName}";

        /// <summary>Represents the literal <c>"DataTypes"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
        public const string TGetDataTypes = "DataTypes";

	    /// <summary>Represents the literal <c>"Db/{databaseName}/Schema"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetDbMetadata = "Db/{databaseName}/Schema";

        /// <summary>Represents the literal <c>"Db/Validation/{databaseName}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
        public const string TStartDataValidation = "Db/Validation/{databaseName}";
		
		/// <summary>Represents the literal <c>"Db/{databaseName}/Parent/{parentEntity}/Child/{childEntity}"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetForeignKeys = "Db/{databaseName}/Parent/{parentEntity}/Child/{childEntity}";
		
		/// <summary>Represents the literal <c>"Reader/{readerGuid}/Schema"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetReaderMetadata = "Reader/{readerGuid}/Schema";
		
		/// <summary>Represents the literal <c>"Db/{databaseName}/Entities"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TGetTables = "Db/{databaseName}/Entities";

		/// <summary>Represents the literal <c>"Open"</c> in UriTemplate class <c>UriTemplatesAdmUser</c>.</summary>
		public const string TOpenConnection = "Open";

		#endregion ---------- Constants ----------
	}
	
	/// <summary>
	/// "api/AiCommand"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesAi
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/AiCommand"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TAiApiBaseUrl = "api/AiCommand";

		/// <summary>Represents the literal <c>"generateSqlWithNaturalLanguage"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGenerateSql = "generateSqlWithNaturalLanguage";

		/// <summary>Represents the literal <c>"inferRelationships"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TInferRelationships = "inferRelationships";

		/// <summary>Represents the literal <c>"buildDimensionalModel"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TBuildDimensionalModel = "buildDimensionalModel";

		/// <summary>Represents the literal <c>"detectFieldLengths/{hasHeader}"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectFieldLengths = "detectFieldLengths/{hasHeader}";

		/// <summary>Represents the literal <c>"updateAiPrompt"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TUpdateAiPrompt = "updateAiPrompt";

		/// <summary>Represents the literal <c>"getAiPrompt/{promptName}"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetAiPrompt = "getAiPrompt/{promptName}";

		/// <summary>Represents the literal <c>"getAllAiPrompts"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetAllAiPrompts = "getAllAiPrompts";

		/// <summary>Represents the literal <c>"addAiPrompt"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TAddAiPrompt = "addAiPrompt";

		/// <summary>Represents the literal <c>"generateOLTPScript/{industry}/{tables}/{provider}"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGenerateOLTPScript = "generateOLTPScript/{industry}/{tables}/{provider}";

		/// <summary>Represents the literal <c>"buildMapsUsingAI"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TBuildMapsUsingAI = "buildMapsUsingAI";

		/// <summary>Represents the literal <c>"buildRegex"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TBuildRegex = "buildRegex";

		/// <summary>Represents the literal <c>"detectFixedLengthFieldMarkers"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectFixedLengthFieldMarkers = "detectFixedLengthFieldMarkers";

		/// <summary>Represents the literal <c>"detectFieldDomain"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectFieldDomain = "detectFieldDomain";

		/// <summary>Represents the literal <c>"detectDocumentType"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectDocumentType = "detectDocumentType";

		/// <summary>Represents the literal <c>"detectDelimiter"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectDelimiter = "detectDelimiter";

		/// <summary>Represents the literal <c>"detectRmTemplate"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TDetectRmTemplate = "detectRmTemplate";

		/// <summary>Represents the literal <c>"matchFieldsUsingAI"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TMatchFieldsUsingAI = "matchFieldsUsingAI";

		/// <summary>Represents the literal <c>"tryGetCacheResult/{key}"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetCacheResult = "tryGetCacheResult/{key}";

		/// <summary>Represents the literal <c>"trySetCacheResult"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TSetCacheResult = "trySetCacheResult";

		/// <summary>Represents the literal <c>"buildLayoutContext"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TBuildLayoutContext = "buildLayoutContext";

		/// <summary>Represents the literal <c>"buildCapiUsingAI"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TBuildCapiUsingAI = "buildCapiUsingAI";

		/// <summary>Represents the literal <c>"getEndpointsUsingAI"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetEndpointsUsingAI = "getEndpointsUsingAI";

		/// <summary>Represents the literal <c>"capiBuilderProgress"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TCapiBuilderProgress = "capiBuilderProgress";

		/// <summary>Represents the literal <c>"buildBulkFilterExpression"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetBulkFilterExpression = "buildBulkFilterExpression";

		/// <summary>Represents the literal <c>"getAlternateQueries"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetAlternateQueries = "getAlternateQueries";

		/// <summary>Represents the literal <c>"getRephrasedQueries"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetRephrasedQueries = "getRephrasedQueries";

		/// <summary>Represents the literal <c>"getDecomposedQueries"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetDecomposedQueries = "getDecomposedQueries";

		/// <summary>Represents the literal <c>"getAiRouteResponse"</c> in UriTemplate class <c>UriTemplatesAi</c>.</summary>
		public const string TGetAiRouteResponse = "getAiRouteResponse";

		#endregion ---------- Constants ----------
	}


	/// <summary>
	/// "api/db"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesDb
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/db"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TDbBaseUrl = "api/db";

		/// <summary>Represents the literal <c>"ServerInfo"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetDbServerInfo = "ServerInfo";
		
		/// <summary>Represents the literal <c>"DbProviders"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetProviderInfos = "DbProviders";

		/// <summary>Represents the literal <c>"DbProvider/{providerType}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetProviderInfo = "DbProvider/{providerType}";
		
		/// <summary>Represents the literal <c>"Table/{connectionGuid}/name/{tableName}/schema/{tableSchema}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetTable = "Table/{connectionGuid}/name/{tableName}/schema/{tableSchema}";

		/// <summary>Represents the literal <c>"ConnectionString"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCreateConnectionString = "ConnectionString";

		/// <summary>Represents the literal <c>"Adapter/{adapterGuid}/Update"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TAdapterUpdate = "Adapter/{adapterGuid}/Update";

		/// <summary>Represents the literal <c>"Adapter/{adapterGuid}/Fill"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TAdapterFill = "Adapter/{adapterGuid}/Fill";
		
		/// <summary>Represents the literal <c>"Adapter/Create"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCreateDataAdapter = "Adapter/Create";
		
		/// <summary>Represents the literal <c>"Transaction/{transactionGuid}/Rollback"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TRollbackTransaction = "Transaction/{transactionGuid}/Rollback";

		/// <summary>Represents the literal <c>"Transaction/{transactionGuid}/Commit"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCommitTransaction = "Transaction/{transactionGuid}/Commit";
		
		/// <summary>Represents the literal <c>"{connectionGuid}/BeginTransaction"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TBeginTransaction = "{connectionGuid}/BeginTransaction";

		/// <summary>Represents the literal <c>"Connection/{connectionGuid}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetConnectionProperties = "Connection/{connectionGuid}";
		
		/// <summary>Represents the literal <c>"Schema"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetSchema = "Schema";
		
		/// <summary>Represents the literal <c>"Tables"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetTableList = "Tables";

		/// <summary>Represents the literal <c>"Table"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetTableSchema = "Table";

		/// <summary>Represents the literal <c>"Connection/{connectionGuid}/ChangeDatabase/{newDatabase}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TChangeDatabase = "Connection/{connectionGuid}/ChangeDatabase/{newDatabase}";
		
		/// <summary>Represents the literal <c>"Connection/{connectionGuid}/Close"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCloseConnection = "Connection/{connectionGuid}/Close";
		
		/// <summary>Represents the literal <c>"Connection/{connectionGuid}/Open"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TOpenConnection = "Connection/{connectionGuid}/Open";
		
		/// <summary>Represents the literal <c>"Connection"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCreateConnection = "Connection";
		
		/// <summary>Represents the literal <c>"Command/{commandGuid}/Cancel"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCancelCommand = "Command/{commandGuid}/Cancel";
		
		/// <summary>Represents the literal <c>"Command/{commandGuid}/Prepare"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TPrepareCommand = "Command/{commandGuid}/Prepare";

		/// <summary>Represents the literal <c>"Command/{commandGuid}/Scalar"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TExecuteScalar = "Command/{commandGuid}/Scalar";
		
		/// <summary>Represents the literal <c>"Command/{commandGuid}/Reader"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TExecuteReader = "Command/{commandGuid}/Reader";
		
		/// <summary>Represents the literal <c>"Command/{commandGuid}/NonQuery"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TExecuteNonQuery = "Command/{commandGuid}/NonQuery";
		
		/// <summary>Represents the literal <c>"Command"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCreateCommand = "Command";
		
		/// <summary>Represents the literal <c>"DisposeObject/{guid}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TDisposeObject = "DisposeObject/{guid}";

		/// <summary>Represents the literal <c>"Reader/{readerGuid}/{rowCount}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetRows = "Reader/{readerGuid}/{rowCount}";
		
		/// <summary>Represents the literal <c>"Reader/{readerGuid}/Close"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TCloseReader = "Reader/{readerGuid}/Close";

		/// <summary>Represents the literal <c>"Reader/{readerGuid}"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetReaderMetadata = "Reader/{readerGuid}";

		/// <summary>Represents the literal <c>"Reader/{readerGuid}/SchemaTable"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetSchemaTable = "Reader/{readerGuid}/SchemaTable";
		
		/// <summary>Represents the literal <c>"GetDatabases"</c> in UriTemplate class <c>UriTemplatesDb</c>.</summary>
		public const string TGetDatabases = "GetDatabases";

		/// <summary>
		/// Appended to TDbBaseUrl, giving "api/db/BuildRepo".
		/// </summary>
		public const string TBuildRepo = "BuildRepo"; // api/db/BuildRepo
		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "api/filetransfers"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesFileTransfer
	{
		#region Constants

		/// <summary>Represents the literal <c>"filetransfers"</c> in UriTemplate class <c>UriTemplatesFileTransfer</c>.</summary>
		public const string TGetFileTransfers = "filetransfers";

		#endregion ---------- Constants ----------
	}

    /// <summary>
    /// "api/openapi"
    /// </summary>
    [UriTemplateClass]
    public static class UriTemplatesOpenApi
    {
        #region Constants

        /// <summary>Represents the literal <c>"api/openapi"</c> in UriTemplate class <c>UriTemplatesOpenApi</c>.</summary>
        public const string TApiBaseUrl = "api/openapi";
        #endregion ---------- Constants ----------
    }

	/// <summary>
	/// "api/testing"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesTesting
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/testing"</c> in UriTemplate class <c>UriTemplatesTesting</c>.</summary>
		public const string TTestingUriBase = "api/testing";
		
		/// <summary>Represents the literal <c>"executereader"</c> in UriTemplate class <c>UriTemplatesTesting</c>.</summary>
		public const string TExecuteReader = "executereader";

		/// <summary>Represents the literal <c>"initialize"</c> in UriTemplate class <c>UriTemplatesTesting</c>.</summary>
		public const string TInitialize = "initialize";

		/// <summary>Represents the literal <c>"enumerator/{guid}"</c> in UriTemplate class <c>UriTemplatesTesting</c>.</summary>
		public const string TGetEnumerator = "enumerator/{guid}";

		#endregion ---------- Constants ----------
	}

	/// <summary>
	/// "api/OData/{database}"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatesOData
	{
		#region Constants

		/// <summary>Represents the literal <c>"api/OData/{database}"</c> in UriTemplate class <c>UriTemplatesOData</c>.</summary>
		public const string TODataBaseUri = "api/OData/{database}";

		/// <summary>Represents the literal <c>"$metadata"</c> in UriTemplate class <c>UriTemplatesOData</c>.</summary>
		public const string TODataMetadata = "$metadata";

		/// <summary>Represents the literal <c>"IsMetadataCacheStale"</c> in UriTemplate class <c>UriTemplatesOData</c>.</summary>
		public const string TGetCacheStaleStatus = "IsMetadataCacheStale";

		/// <summary>Represents the literal <c>"/api/OData/{0}"</c> in UriTemplate class <c>UriTemplatesOData</c>.</summary>
		public const string TODataPrefix0 = "/api/OData/{0}";

		/// <summary>Represents the literal <c>"/api/OData"</c> in UriTemplate class <c>UriTemplatesOData</c>.</summary>
		public const string Prefix = "/api/OData";
		#endregion ---------- Constants ----------
	}

    /// <summary>
    /// "api/GitProvider"
    /// </summary>
    public static class UriTemplatesGitProvider
    {
        #region Constants

        /// <summary>
        /// Every segment here is lower-case. This class has no UriTemplateClass attribute, unlike
        /// most template classes in this file.
        /// </summary>
        public const string TGitBaseUri = "api/gitprovider";

        /// <summary>
        /// "{branchName}" names the local branch. TCheckoutRemoteBranch uses the same placeholder
        /// for a remote branch.
        /// </summary>
        public const string TCheckout = "checkout/{branchName}";

        public const string TCheckoutRemoteBranch = "checkoutremotebranch/{branchName}";

        public const string TCommit = "commit";

        /// <summary>
        /// "{commitSha}" identifies the commit to cherry-pick. TRevert, TGetCommitFromId and
        /// TGetCommittedFiles use the same placeholder.
        /// </summary>
        public const string TCherryPick = "cherrypick/{commitSha}";

        public const string TClone = "clone";

        public const string TInit = "init";

        public const string TFetch = "fetch";

        /// <summary>
        /// "{sourceBranchName}" is the branch merged into the current one.
        /// </summary>
        public const string TMerge = "merge/{sourceBranchName}";

        public const string TPull = "pull";

        public const string TPush = "push";

        public const string TRebase = "rebase";

        public const string TAddRemote = "addremote";

        public const string TUpdateRemote = "updateremote";

        public const string TReset = "reset";

        public const string TRevert = "revert/{commitSha}";

        public const string TStage = "stage";

        public const string TUnstage = "unstage";

        public const string TStash = "stash";

        /// <summary>
        /// "{index}" selects which stash entry to pop.
        /// </summary>
        public const string TStashPop = "stashpop/{index}";

        /// <summary>
        /// Shares the "createbranch" prefix with TCreateBranch. This form adds the new branch name
        /// as a path segment.
        /// </summary>
        public const string TCreateBranchWithSource = "createbranch/{newBranchName}";

        public const string TCreateBranch = "createbranch";

        public const string TDeleteBranch = "deletebranch/{branchName}";

        public const string TRenameBranch = "renamebranch";

        /// <summary>
        /// "{isRemote}" chooses between remote and local branches.
        /// </summary>
        public const string TRetrieveBranches = "retrievebranches/{isRemote}";

        /// <summary>
        /// Two placeholders: the branch, then "{commitCount}", how many commits to return.
        /// </summary>
        public const string TGetBranchHistory = "getbranchhistory/{branchName}/{commitCount}";

        public const string TDiff = "diff";

        public const string TGetCommitFromId = "getcommitfromid/{commitSha}";

        public const string TGetCurrentBranch = "getcurrentbranch";

        public const string TGetRepositoryStatus = "getrepositorystatus";

        public const string TUndoChanges = "undochanges";

        public const string TGetRemotesInfo = "getremotesinfo";

        public const string TSetRemoteInfo = "setremoteinfo";

        public const string TSetConnectInfo = "setconnectinfo";

        public const string TGetConflicts = "getconflicts";

        public const string TGetOutgoingCommitsCount = "getoutgoingcommitscount";

        public const string TGetWorkingDirectory = "getworkingdirectory";

        public const string TGetCommittedFiles = "getcommittedfiles/{commitSha}";

        public const string TGetMergeOptionFileStream = "getmergeoptionfilestream";

        public const string TGetCommittedFileStream = "getcommittedfilestream";

        public const string TGetLatestCommit = "getlatestcommit";

		/// <summary>
		/// Lower-case like the other Git segments.
		/// </summary>
		public const string TGetRepositoryInfo = "getrepositoryinfo";

		#endregion ---------- Constants ----------
	}

	#endregion ============================[ UriTemplates ]=======================================
}

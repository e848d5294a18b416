/*
 * Holds the route text for the server's HTTP endpoints as compile-time string constants. The
 * constants are grouped into one static class per service area, and the classes have no state and
 * no methods. Most classes pair a base URI, such as "api/Chat", with short relative templates.
 * Placeholders in braces, such as {sessionId}, mark path segments that a caller fills in per
 * request. Every class except TUriTemplateApiProxy carries the UriTemplateClass attribute. Because
 * these are public const fields, C# copies each value into every assembly compiled against it, so
 * a changed value reaches a caller only after that caller is rebuilt.
 */
namespace Selmerel.Core;

/// <summary>
/// UriTemplate for Artifact Scheduler
/// </summary>
[UriTemplateClass]
public static class TUriTemplateArtifactScheduler
{
    /// <summary>
    /// The path text is the constant's value, not its name. TGetSchedulesLog sends "GetLogs", so
    /// renaming a constant leaves the route unchanged, while editing a value changes it.
    /// </summary>
    public const string TArtifactSchedulerBaseUri = "api/ArtifactScheduler";
    public const string TGetSchedules = "GetSchedules";
    public const string TCreateSchedules = "CreateSchedules";
    public const string TGetSchedulesLog = "GetLogs";
    public const string TDeleteSchedules = "DeleteSchedules";
    public const string TRunSchedules = "RunSchedules";
}

/// <summary>
/// URI templates for the AI proxy.
/// </summary>
public static class TUriTemplateApiProxy
{
    /// <summary>
    /// Feeds TProxyBaseUri below, so the version segment is written once. Changing it to "v3" would
    /// make the base "api/v3/aiproxy".
    /// </summary>
    public const string Version = "v2";
    /// <summary>
    /// An interpolated string can be const here only because its single hole, Version, is itself a
    /// const string. Putting a non-constant value in the hole would stop compilation.
    /// </summary>
    public const string TProxyBaseUri = $"api/{Version}/aiproxy";
    /// <summary>
    /// {targetService} fills one segment. {**endpoint} is the double-asterisk catch-all form of
    /// ASP.NET Core route syntax and takes the rest of the path, slashes included. For example,
    /// "search/v1/query" binds targetService to "search" and endpoint to "v1/query".
    /// </summary>
    public const string TProxyEnpoint = "{targetService}/{**endpoint}";
}

/// <summary>
/// URI templates for the server-side object performing Chat tasks.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateChat
{
    /// <summary>
    /// Two placeholders in a fixed order, agent name then client id. For example, agentName
    /// "helper" and clientId "c1" give "CreateNewPromptAgentChat/helper/c1".
    /// </summary>
    public const string TCreateNewPromptAgentChat = "CreateNewPromptAgentChat/{agentName}/{clientId}";
    /// <summary>
    /// Differs from the template above by dropping the agent-name segment and keeping only
    /// {clientId}.
    /// </summary>
    public const string TCreateNewPromptAgentTestChat = "CreateNewPromptAgentTestChat/{clientId}";    
    
    /// <summary>
    /// The relative templates in this class are written without a leading slash.
    /// </summary>
    public const string TChatBaseUri = "api/Chat";

    /// <summary>
    /// This template is used for the URI template builder: BuildHttpGet
    /// </summary>
    public const string TCreateChat = "Create/{sessionId}"; 
    /// <summary>
    /// Uses the same placeholder name as TCreateChat, so one session id value fills both templates.
    /// </summary>
    public const string TEndChatWithSessionId = "End/{sessionId}";
    
    /// <summary>
    /// This template is used for the URI template builder: BuildHttpGet
    /// {sessionId}  is the currently logged in user
    /// {artifactPath} is the artifact (.flw) path of the AI agent 
    /// </summary>
    public const string TCreatDeployedAgentChat = "Create/Job/{clientId}/{artifactPath}"; 
    /// <summary>
    /// The chat lookups use distinct literal prefixes: Get, GetSession and GetUserChats. This keeps
    /// a chat id, a session id and a user id from sharing one route shape.
    /// </summary>
    public const string TGetChatById = "Get/{chatId}";
    public const string TGetChatBySessionId = "GetSession/{sessionId}";
    public const string TGetChatByUserId = "GetUserChats/{userId}";
    /// <summary>
    /// Has no placeholder, so the path is identical for every caller.
    /// </summary>
    public const string TGetLastChat = "GetLastChat";

    /// <summary>
    /// Keyed by {chatId}, like TGetChatById, not by a session id.
    /// </summary>
    public const string TDeleteChat = "Delete/{chatId}";

    public const string TSendMessage = "SendMessage";
    public const string TSaveNewMessage = "SaveMessage"; // don't sent to AI

    /// <summary>
    /// Has no placeholder, so the chat being retitled is not named in the path.
    /// </summary>
    public const string TUpdateChatTitle = "UpdateTitle";

/// <summary>
/// Addresses a single message by its own {messageId} rather than by its chat.
/// </summary>
public const string TGetMessageById = "GetMessageById/{messageId}";
    public const string TGetAiGeneratedTitle = "GetAiGeneratedTitle";
    /// <summary>
    /// The three helper-agent routes share the "HelperAgent/" prefix. Only the delete route carries
    /// a variable segment, {agentName}.
    /// </summary>
    public const string TAddHelperAgent = "HelperAgent/Add";
    public const string TDownloadHelperAgentDb = "HelperAgent/Download";
    public const string TDeleteHelperAgent = "HelperAgent/Delete/{agentName}";
    /// <summary>
    /// The singular and plural forms differ only by a final s, so a one-letter slip selects the
    /// other route.
    /// </summary>
    public const string TUpdateBotAssistant = "UpdateBotAssistant";
    public const string TUpdateBotAssistants = "UpdateBotAssistants";
    /// <summary>
    /// Deletes by {id}, whereas TDeleteHelperAgent deletes by {agentName}.
    /// </summary>
    public const string TDeleteBotAssistantById = "DeleteBotAssistant/{id}";
    public const string TGetBotAssistant = "LoadBotAssistant";
    /// <summary>
    /// Same two-placeholder shape as TCreateNewPromptAgentChat: agent name first, client id second.
    /// </summary>
    public const string TCreateDefaultAgentChat = "CreateDefaultAgentChat/{agentName}/{clientId}";
    public const string TGetDefaultAgents = "GetDefaultAgents";
    public const string TAddBuiltInAgent = "AddBuiltInAgent";
    public const string TDefaultAgentExists = "DefaultAgentExists";

    /// <summary>
    /// Keyed by {sessionId}, like TGetChatBySessionId, but under its own literal prefix.
    /// </summary>
    public const string TGetAiSessionInfoBySessionId = "GetAiSessionInfo/{sessionId}";
    public const string TGetBotAssistants = "LoadBotAssistants";
    /// <summary>
    /// Shares the agentName-then-clientId order with the other agent chat creation routes.
    /// </summary>
    public const string TCreateAgentChatServerDirectory = "CreateAgentChatServerDirectory/{agentName}/{clientId}";
    public const string TGetAiFlowsFromServerDirectory = "GetAiFlowsFromServerDirectory";
    /// <summary>
    /// Like the other bot-assistant reads, the value starts with Load while the constant starts
    /// with Get. {botType} fills the last segment.
    /// </summary>
    public const string TGetBotAssistantByType = "LoadBotAssistantByType/{botType}";
    
}



/// <summary>
/// URI templates for the server-side object performing AI feature tasks.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateAiFeatures
{
    /// <summary>
    /// Only one relative template is defined under this base; joined with a slash the two give
    /// "api/Ai/PerformGoogleOCRApiCall".
    /// </summary>
    public const string TAiFeaturesBaseUri = "api/Ai";
    
    
    /// <summary>
    /// This template is used for the URI template builder: BuildHttpPost
    /// </summary>
    public const string TPerformGoogleOCRApiCall = "PerformGoogleOCRApiCall";
}

[UriTemplateClass]
public static class TUriTemplateAuthorization
{
    public const string TAuthBaseUri = "api/auth";
    /// <summary>
    /// Pairs such as TUser and TUsers, or TRole and TRoles, differ only by one letter, and each
    /// pair names two separate paths.
    /// </summary>
    public const string TUsers = "Users";
    public const string TUser = "User";
    public const string TActivateUser = "ActivateUser";
    public const string TDeactivateUser = "DeactivateUser";
    /// <summary>
    /// Adds a {userId} segment to TUser, so "User" and "User/42" are distinct paths.
    /// </summary>
    public const string TUserWithId = "User/{userId}";

    public const string TResources = "Resources";

    public const string TRoles = "Roles";
    public const string TRole = "Role";
    /// <summary>
    /// Adds a {roleId} segment to TRole, in the same way TUserWithId extends TUser.
    /// </summary>
    public const string TRoleWithId = "Role/{roleId}";

    /// <summary>
    /// This and the next template use capitalised placeholder names, unlike most in this file. Code
    /// that fills placeholders by name must use the spelling shown.
    /// </summary>
    public const string TClientAppWithId = "ClientApplication/{Id}";
    /// <summary>
    /// Two placeholders in order, Id then ApiProductType. For example, "app1" and "typeA" give
    /// "ClientRoles/app1/typeA".
    /// </summary>
    public const string TClientRoles = "ClientRoles/{Id}/{ApiProductType}";

    public const string TPermissions = "Permissions";
    /// <summary>
    /// Extends the bare "Resources" path of TResources with a {resourceType} segment.
    /// </summary>
    public const string TGetResources = "Resources/{resourceType}";
    public const string TPermittedCommands = "PermittedCommands";

    public const string TAllowTenantManagement = "AllowTenantManagement";

    // used when allowing the user to change the deployment and staging paths in the portal
    public const string TAllowDeploymentAndStagingPathModification = "AllowDeploymentAndStagingPathModification";
}

/// <summary>
/// URI templates for the server-side object performing Client tasks.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateBot
{
    /// <summary>
    /// Lowercase and without the "api/" prefix that most bases here carry.
    /// </summary>
    public const string TBotBaseUri = "bot";
    
    /// <summary>
    /// This template is used for the URI template builder: BuildHttpPost
    /// </summary>
    public const string TBotMessages = "messages";
    /// <summary>
    /// Like TBotMessages, these are lowercase relative segments; "get-agents" includes a hyphen,
    /// and the text must match exactly.
    /// </summary>
    public const string TWebChatToken = "token";
    public const string TWebChatAgent = "get-agents";
}


/// <summary>
/// URI templates for the server-side object performing data quality rule tasks.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateCatalogDataQualityRule
{
    public const string TCatalogDataQualityRuleBaseUri = "api/Quality";
    /// <summary>
    /// The bare "rule" segment and TGetDataQualityRulesMainPayload, "rule/{idOfCatalog}", differ
    /// only by the trailing id segment.
    /// </summary>
    public const string TCatalogDataQualityRule = "rule";
    public const string TGetOverallValidity = "validity/{catalogId}";
    public const string TGetDataQualityRulesMainPayload = "rule/{idOfCatalog}";
    public const string TGetDataQualityPolling = "poll/{idOfCatalog}";
    /// <summary>
    /// Plural "rules" with {catalogId}, while the singular route names its placeholder
    /// {idOfCatalog}. Each must be filled under the name it shows.
    /// </summary>
    public const string TGetAllDataQualityRules = "rules/{catalogId}";
    public const string TGetMeta = "meta/{id}";
    public const string TFields = "fields/{id}";

    /// <summary>
    /// Neither this nor TTerminate takes a placeholder.
    /// </summary>
    public const string TCompile = "compile";
    public const string TTerminate = "terminate";

    public const string TGetOverviewData = "overview/{idOfCatalog}";
    public const string TGetHierachialOverviewData = "overviewhierarchical/{idOfCatalog}";
    /// <summary>
    /// This and TAddPassThru both key on {idOfCatalog} but use different literal segments,
    /// "passthru" and "addPassThru".
    /// </summary>
    public const string TDeletePassThruActionOfArtifact = "passthru/{idOfCatalog}";
    public const string TAddPassThru = "addPassThru/{idOfCatalog}";
}


/// <summary>
/// URL templates for accessing the cloud resource web service
/// </summary>
[UriTemplateClass]
public static class TUriTemplateCloudResource
{
    public const string TGetCloudConnection = "GetCloudFileConnection";
    /// <summary>
    /// The bare "api" base is also used by TUriTemplateGrpc, so relative templates of both classes
    /// sit under the same prefix.
    /// </summary>
    public const string TCloudResourceBaseUri = "api";
    /// <summary>
    /// Joined with the base it reads "api/Version".
    /// </summary>
    public const string TGetServerVersion = "Version";
}


[UriTemplateClass]
public static class TUriTemplateDashboard
{
    // Call many HTTP-methods with prefix URI for this WCF services
    public const string TDashboarBaseUri = "api/Dashboard";

    public const string TCreateDashboard = "Create";
    /// <summary>
    /// The value is just "Get" with no placeholder, so the user id does not appear in the path.
    /// "Get/{id}" is the by-id form.
    /// </summary>
    public const string TGetDashboardByUserId = "Get";
    public const string TGetDashboardById = "Get/{id}";
    public const string TDeleteDashboardById = "Delete/{id}";
    public const string TGetReportMessage = "GetReportMessage/{id}";
    
    /// <summary>
    /// The detail routes repeat the dashboard verbs under a "Detail/" prefix, so "Delete/{id}" and
    /// "Detail/Delete/{id}" name different targets.
    /// </summary>
    public const string TCreateDashboardDetail = "Detail/Create";
    public const string TGetDashboardDetailById = "Detail/Get/{id}";
    public const string TDeleteDashboardDetailById = "Detail/Delete/{id}";
}

[UriTemplateClass]
public static class TUriTemplateDataGovernance
{
    /// <summary>
    /// This template is the base uri used for all calls to the RestProcessor class.
    /// Other uri templates will be added to this base uri.
    /// </summary>
    public const string TDataGovernanceBaseUri = "api/DataGovernance";

    /// <summary>
    /// This template is used for the URI template builder: BuildHttpGet
    /// </summary>
    public const string TGetProfile = "CatalogProfile/{*path}";
    /// <summary>
    /// Takes a single-segment {id}, whereas TGetProfile uses the single-asterisk catch-all {*path},
    /// which lets a value containing slashes fill the rest of the route.
    /// </summary>
    public const string TGetProfileById = "CatalogProfileById/{id}";
    public const string TGenerateProfileById = "GenerateProfileById/{id}";
    public const string TGenerateDataQualityById = "DataQuality/{id}";
    public const string TGetProfileStatus = "Status/{id}";
    public const string TGetProfileJob = "Job/{id}";
    public const string TProfileJobTerminate = "TerminateJob/{id}";
    public const string TUpdateFieldDescription = "UpdateFieldDescription";
    public const string TGenerateProfileAndQuality = "GenerateProfileAndQuality/{id}";
    public const string TUpdateFieldDescriptionBulk = "UpdateFieldDescriptionBulk";
    /// <summary>
    /// Hierarchical counterpart of TUpdateFieldDescription; neither takes a placeholder.
    /// </summary>
    public const string TUpdateHierachicalFieldDescription = "UpdateHierarchicalFieldDescription";
    public const string TGetLayoutFields = "Layout/{id}";
}

[UriTemplateClass]
public static class TUriTemplateDataValidation
{
    public const string TDataValidationBaseUri = "api/DataValidation";
    /// <summary>
    /// The only relative template in this class, and it has no placeholder.
    /// </summary>
    public const string TRunDataValidation = "RunDataValidation";
}


/// <summary>
/// URI templates for the FastApi Driver microservice
/// </summary>
[UriTemplateClass]
public static class TUriTemplateFastApi
{
    public const string TPythonFastapiBaseUri = "api/PythonFast";
    /// <summary>
    /// None of the seven templates in this class takes a placeholder, so each always maps to one
    /// fixed path.
    /// </summary>
    public const string TCrawlWebsite = "Crawlwebsite";
    public const string TSplitText = "SplitText";
    public const string TCheckPdfType = "CheckPdfType";
    public const string TFileToText = "FileToText";
    public const string TConvertTextToPdf = "ConvertTextToPdf";
    public const string TExtractTextFromOCRedPdf = "ExtractTextFromOCRedPdf";
    public const string TSplitPdf = "SplitPdf";
}

/// <summary>
/// Contains constants with paths to the endpoints of Functions service.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateFunctions
{
    /// <summary>
    /// Base URI for Functions service.
    /// </summary>
    public const string TBaseUri = "api/functions";
    /// <summary>
    /// Joined under TBaseUri it reads "api/functions/swagger".
    /// </summary>
    public const string TGetSwagger = "swagger";
}

[UriTemplateClass]
public static class TUriTemplateGitBookChatBot
{
    public const string TGitBookChatBotBaseUri = "api/GitBookChatBot";
    public const string TGetGitBookSpaces = "GetGitBookSpaces";
    public const string TAskQuestionInSpace = "AskQuestionInSpace{spaceId}";
    public const string TAskQuestionOnAllContent = "AskQuestionOnAllContent";
}

[UriTemplateClass]
public static class TUriTemplateGlossary
{
    public const string TGlossaryBaseUri = "api/Glossary";
    /// <summary>
    /// Three templates extend "GlossaryItem": the literals All and Term, and the variable {id}.
    /// </summary>
    public const string TGetAllGlossaryTerm = "GlossaryItem/All";
    public const string TGlossaryItemById = "GlossaryItem/{id}";
    public const string TGlossaryItemByTerm = "GlossaryItem/Term";
    public const string TGlossaryItem = "GlossaryItem";
    public const string TGetAIDomainAndDescription = "AiGlossary";
    public const string TGetAIDomain = "AiGlossaryDomain";
    public const string TGetAIDefinition= "AiGlossaryDefinition";
}

/// <summary>
/// Contains constants with paths to the endpoints of gRPC service.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateGrpc
{
    /// <summary>
    /// Same bare "api" base as TUriTemplateCloudResource.
    /// </summary>
    public const string TGrpcBaseUri = "api";
}

[UriTemplateClass]
public static class TUriTemplateLLM
{
    /// <summary>
    /// This class declares no base URI constant. Here too the name and the path differ:
    /// TGetVMGraphData sends "GetVMSystemInfo".
    /// </summary>
    public const string TGetVMGraphData = "GetVMSystemInfo";
    public const string TDeployLLMWeights = "DeployLLMWeights";
    public const string TMonitor = "MonitorLLM";
    public const string TPredict = "PredictLLM";
    public const string TSetUpTrainingEnvironment = "SetUpTrainingEnvironment";
    public const string TStopContainer = "StopContainer";
    /// <summary>
    /// The only template in this class with a placeholder; port 5000 gives "TrainingRequests/5000".
    /// </summary>
    public const string TGetTrainingRequests = "TrainingRequests/{port}";
    public const string TShutDownRemoteServer = "ShutDownRemoteServer";
    public const string TTrain = "Train";
}

[UriTemplateClass]
public static class TUriTemplateLLMClient
{
    /// <summary>
    /// Both relative templates below carry no placeholder.
    /// </summary>
    public const string TLLMClientBaseUri = "api/LlmClient";
    public const string TGenerateRevisedPrompt = "GenerateRevisedPrompt";
    public const string TGeneratePrompt = "GeneratePrompt";
}

[UriTemplateClass]
public static class TUriTemplateLicensing
{
    /// <summary>
    /// Two base URIs live in this class, and the class itself does not tie each relative template
    /// to one of them.
    /// </summary>
    public const string TRegistrationBaseUri = "api/registration";
    public const string TActivationBaseUri = "api/activation";
    public const string TActivate = "Activate";
    public const string TActivateClient = "ActivateClient";

    public const string TActivation = "Activation";
    public const string TActivations = "Activations";
    public const string TDeactivate = "Deactivate";
    public const string TDeactivateClient = "DeactivateClient";
    public const string TRegisterLicense = "RegisterLicense";
    public const string TUpdate = "Update";
    public const string TRegistration = "Registration";
    /// <summary>
    /// The same "Registration" literal as TRegistration, followed by a {serial} segment.
    /// </summary>
    public const string TDeleteRegistration = "Registration/{serial}";
    public const string TCurrentUserRegistration = "CurrentUserRegistration";
    public const string TRegistrations = "Registrations";
    public const string TLicense = "License";
    public const string TRevoke = "Revoke";
    public const string TOrganizations = "Organizations";
    public const string TAddOrganization = "AddOrganization";
    public const string TUpdateOrganization = "UpdateOrganization";
    /// <summary>
    /// Keyed by {organizationId}, whereas TDeleteOrganizationLicense is keyed by {serial}.
    /// </summary>
    public const string TDeleteOrganization = "DeleteOrganization/{organizationId}";
    public const string TOrganizationLicense = "OrganizationLicense";
    public const string TOrganizationSerial = "OrganizationSerial";
    public const string TDeleteOrganizationLicense = "DeleteOrganizationLicense/{serial}";
    public const string TClientActivations = "ClientActivations";
    public const string TDeactivateClientActivation = "DeactivateClientActivation";
    public const string TRegistrationOrg = "RegistrationOrg";
}

[UriTemplateClass]
public static class TUriTemplateLineage
{
    public const string TLineageBaseUri = "api/LineageController";
    public const string TGenerate = "Generate";
    public const string TGetGraph = "GetGraph";
    public const string TGetGraphUsingPath = "GetGraphUsingPath";
    public const string TGetServersAndLastRun = "GetServersAndLastRun";
    public const string TGetDatabases = "GetDatabases";
    public const string TGetColumns = "GetColumns";
}

/// <summary>
/// Uri templates to be used with multi-tenant configurations and returned portal data.
/// </summary>
[UriTemplateClass]
public static class TUriTemplateMultiTenancy
{
    /// <summary>
    /// Declares a base both without and with the "api/" prefix, "MultiTenant" and
    /// "api/MultiTenant". The class does not say which template goes under which.
    /// </summary>
    public const string TMultiTenantBaseUriServer = "MultiTenant";
    public const string TMultiTenantBaseUri = "api/MultiTenant";
    public const string TMultiTenantConfig = "MultiTenantConfig";
    public const string TExceptions = "Exceptions";
    public const string TBuildMultitenantRepo = "BuildMultitenantRepo";
    public const string TTenantInfo = "TenantInfo";
    public const string THealthCheck = "HealthCheck";
    public const string TTenantSignUp = "TenantSignUp";
    public const string TUpdateTenantInfo = "UpdateTenantInfo";
    /// <summary>
    /// Two placeholders in order. For example, name "t1" and deleteDb "true" give
    /// "DeleteTenantInfo/t1/true".
    /// </summary>
    public const string TDeleteTenantInfo = "DeleteTenantInfo/{name}/{deleteDb}";
    public const string TAllTenants = "AllTenants";
    public const string TAliveWorkers = "AliveWorkers";
    public const string TAllTenantsWithOrganization = "AllTenantsWithOrganization";
    public const string TServerInfo = "ServerInfo";
    public const string TTenantDbConfigModified = "TenantDbConfigModified";

    /// <summary>
    /// Has the same name and value as TUriTemplateLicensing.TAddOrganization; the two differ only
    /// in the base they are used with.
    /// </summary>
    public const string TAddOrganization="AddOrganization";
    public const string TOrganization="Organization";
    public const string TUpdateSubscriptionOrganization="Organization/Subscription";
    public const string TGetOrganizations="GetOrganizations";
    public const string TGetTrialDays="GetTrialDays";
    /// <summary>
    /// "Organization", "Organization/Subscription" and this id form share one prefix, with a
    /// literal or a variable second segment.
    /// </summary>
    public const string TOrganizationWithId="Organization/{organizationId}";


    public const string TAddMultiTenantRepoAndDefaultTenant = "AddMultiTenantRepoAndDefaultTenant";
    public const string TCheckMultiTenantRepoExistence = "CheckMultiTenantRepoExistence";
    public const string TGetAllUsers = "GetAllUsers";
    public const string TGetUser = "GetUser";
    public const string TAddUser = "AddUser";
    
    /// <summary>
    /// Authenticates user with token as enterprise portal user and provides access token for enterprise
    /// </summary>
    public const string TAuthenticateTenantPortal="AuthenticateTenantPortal";
    
    /// <summary>
    /// The value "GetAzureToken" differs from the constant's name; TDoesUserExistsInTenant likewise
    /// sends "CheckUserExistsInTenant".
    /// </summary>
    public const string TGetAzureAuthToken = "GetAzureToken";
    public const string TRefreshAuthToken = "RefreshAzureAuthToken";
    public const string TRefreshPublicClientAuthToken = "RefreshPublicClientAzureAuthToken";
    public const string TRefreshAuthTokenUsingAccessToken = "RefreshAzureAuthTokenUsingAccessToken";
    public const string TDoesUserExistsInTenant = "CheckUserExistsInTenant";
    public const string TCheckUserAuthorizeForTenant = "CheckUserAuthorizeForTenant";
    public const string TGetOrganizationSeverUsers = "GetOrganizationServerUsers";
    public const string TGetUsersInOrganization = "GetUsersInOrganization";
    public const string TAddUserInTenant = "AddUserInTenant";
    public const string TUpdateCloudPortalUserInfo = "UpdateCloudPortalUserInfo";
    public const string TDeleteCloudPortalUser = "DeleteCloudPortalUser";
    public const string TSendInvite = "SendInvite";
    public const string TAcceptInvite = "AcceptInvite";
    public const string TGetInvitedUsers = "GetInvitedUsers";
    public const string TUpdateInvitationStatus = "UpdateInvitationStatus";
    public const string TResendInvitationEmail = "ResendInvitationEmail";
    public const string TGetInvitation = "GetInvitation";
    
    /// <summary>
    /// Upgrades the tenants created on enterprise with free DB or custom connection.
    /// Mainly to be used in case of service crash.
    /// </summary>
    public const string TUpgradeAllTenantsRepo = "UpgradeAllTenantsRepo";
    
    /// <summary>
    /// Upgrades the landlord repo for multi tenant.
    /// To be used in the case where landlord upgrade is not happening properly.
    /// </summary>
    public const string TUpgradeLandlordDb = "UpgradeLandlordDb";
    /// <summary>
    /// Like TResetCounter, it takes no placeholder.
    /// </summary>
    public const string TGetAllWorkers = "GetAllWorkers";
    public const string TResetCounter = "ResetCounter";
    
}

[UriTemplateClass]
public static class TUriTemplateMultiTenancyUserManagement
{
    /// <summary>
    /// Repeats the dual-base pattern of TUriTemplateMultiTenancy, with and without "api/". The
    /// relative templates in this class are lowercase camel case.
    /// </summary>
    public const string TMultiTenantUserBaseUriServer = "MultiTenantUserManagement";
    public const string TMultiTenantBaseUri = "api/MultiTenantUserManagement";

    public const string TAddUser = "addUser";
    public const string TAddTenantUser = "addTenantUser";
    public const string TUpdateUser = "updateUser";

    public const string TDeleteUser = "deleteUser";

    // User role managements
    public const string TGetTenantUserRole = "getUserRoleInServer";
    /// <summary>
    /// The constant says General while its value is "getGeneralUserRole", singular.
    /// </summary>
    public const string TGetGeneralUserRoles = "getGeneralUserRole";

    // Organization user management
    public const string TInviteUserToOrganization = "inviteUserToOrganization";
    public const string TGetTenantUsers = "getTenantUsers";

    public const string TUpdateTenantUser = "updateTenantUser";

    public const string TDeleteTenantUser = "deleteTenantUser";
    public const string TChangePassword = "changePassword";
    public const string TSendEmailChangeOTP = "sendEmailChangeOtp";
    public const string TChangeEmail = "changeEmail";
    /// <summary>
    /// The send route spells its suffix "Otp" and this one "OTP"; each value must be used exactly
    /// as written.
    /// </summary>
    public const string TVerifyEmailChangeOTP = "verifyEmailChangeOTP";

    /// <summary>
    /// The forgot, verify and reset password routes take no placeholder.
    /// </summary>
    public const string TForgotPassword = "forgotPassword";
    public const string TVerifyForgotPasswordToken = "verifyForgotPasswordToken";
    public const string TResetPassword = "resetPassword";
}

[UriTemplateClass]
public static class TUriTemplateNotification
{
    /// <summary>
    /// The only relative template under this base is "ReceiveNotification".
    /// </summary>
    public const string TNotificationBaseUri = "api/notify";
    public const string TReceiveNotification = "ReceiveNotification";
}

[UriTemplateClass]
public static class TUriTemplatePayment
{
    /// <summary>
    /// Has no "api/" prefix, unlike most bases here.
    /// </summary>
    public const string TPaymentServiceBaseUri = "Payment";

    // Alias for Stripe compatibility
    public const string TPaymentWebhookUri = "Payment/Webhook";

    /// <summary>
    /// The subscription actions share the "Subscriptions/" prefix; "Subscriptions/Gateway/Verify"
    /// extends TPaymentSubscriptionsGateway.
    /// </summary>
    public const string TPaymentUpdatePaymentMethod = "Subscriptions/UpdateMethod";
    public const string TPaymentSubscriptionVerify = "Subscriptions/Gateway/Verify";
    public const string TPaymentSubscriptionCancel = "Subscriptions/Cancel";
    public const string TPaymentSubscriptionPause = "Subscriptions/Pause";
    public const string TPaymentSubscriptionResume = "Subscriptions/Resume";

    public const string TPaymentSubscriptions = "Subscriptions";
    public const string TPaymentSubscriptionsGateway = "Subscriptions/Gateway";
    public const string TPaymentSubscriptionsActive = "Subscriptions/Active";

    /// <summary>
    /// Shares the value "Subscriptions" with TPaymentSubscriptions, so both constants produce the
    /// same path.
    /// </summary>
    public const string TPaymentCurrentSubscription = "Subscriptions";

    // One time charges
    public const string TPaymentOneTimeCharge = "Charge";
}

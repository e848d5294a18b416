/*
 * Gathers data-contract enums and service interfaces for AI agent, provider, session and bot
 * kinds, cache back ends, Azure token and user services, cloud resources, invitations,
 * file-arrival monitoring, endpoints and LLM settings. The members only declare shapes and reach
 * Core types such as TokenRequest, AzureToken and FilePath through the Core prefix. None of these
 * enums carries a JSON enum converter, so System.Text.Json writes them as numbers unless its
 * options add one.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

/// <summary>
/// Core.EnumDescription supplies display texts. With implicit values, Personal is 0 and therefore
/// the default.
/// </summary>
public enum AccountType
{
    [Core.EnumDescription("Personal")]
    Personal,

    [Core.EnumDescription("Own Organization")]
    OwnOrganization,

    [Core.EnumDescription("Any Organization")]
    AnyOrganization,

    [Core.EnumDescription("Personal and Organizations")]
    PersonalAndOrganizations,
}

/// <summary>
/// Unknown has the value 3, so an unset AiAgentType is AiTemplate (0), not Unknown.
/// </summary>
public enum AiAgentType
{
    AiTemplate,
    AiFlow,
    Helper,
    Unknown,
    AiAgentCall,
    Stateless,
    StatelessAgentChat,
    AgenticChat
}

/// <summary>
///  Defines the key AI service providers integrated into the agent workflows (e.g., OpenAI, Azure OpenAI, etc.)
/// </summary>
public enum AiServiceType
{
    OpenAi,
    AzureOpenAi,
    Anthropic,
    Llama,
    Together,
    GitBook,
    DeepSeek
}

public enum AiSessionStatus
{
    Running,
    Finished,
    AgentChanged
}

public enum AiSessionType
{
    Deployed,
    Test,
}

public enum AnthropicLLM
{
    ClaudeSonnet,
}

public enum BillingIntervalEnum
{
    Month,
    Year
}

public enum BotChannelEnum
{
    Teams,
    Slack,
    WebChat,
}

public enum BotType
{
    QaBot,
    DevBot,
    ProdBot,
    CustomBot,
    MicrosoftTeams,
}

/// <summary>
/// ICacheService implementation
/// </summary>
public enum CacheType
{
    InMemory,
    File,
    Redis
}

public enum DefaultAgentType
{
    AiFlow,
    AiTemplate
}

/// <summary>
/// Likewise, default(Folders) is TestCases, not Unknown.
/// </summary>
public enum Folders
{
    [Core.EnumDescription("TestCases")]
    TestCases,
    Unknown
}

public enum HuggingFaceLLM
{
    Falcon7B,
    Llama7B,

    /// <summary>
    /// GPTJ is the only member with a description, "gptj".
    /// </summary>
    [Core.EnumDescription("gptj")]
    GPTJ,
    Pythia12B,
}

public interface IAzureAuthService
{
    Task<Core.AzureToken> GetAccessTokenUsingCodeAsync(Core.TokenRequest tokenRequestData);
    Task<Core.AzureToken> GetNewAccessTokenUsingExistingTokenAsync(Core.TokenRequest tokenRequestData);
    Task<Core.AzureToken> RefreshAccessToken(Core.TokenRequest tokenRequestData, bool IsLocalAccount, string policyName);
    Task<Core.AzureToken> RefreshPublicClientAccessToken(Core.TokenRequest tokenRequestData);
}

public interface IAzureB2CUserService
{
    Task<bool> DeleteUserByEmailAsync(string email);
}

/// <summary>
/// Every query builder takes a TokenRequest and returns a string. GetTokenEndpoint is keyed by
/// tenantId, and GetB2CTokenEndpoint by policyName.
/// </summary>
public interface IAzureTokenQueryBuilder
{
    string BuildAccessTokenQuery(Core.TokenRequest tokenRequestData);

    string BuildRefreshTokenQuery(Core.TokenRequest tokenRequestData);

    string BuildRefreshTokenQueryForObo(Core.TokenRequest tokenRequestData);

    string GetTokenEndpoint(string tenantId);

    string BuildRefreshTokenQueryForPublicClient(Core.TokenRequest tokenRequestData);

    string GetB2CTokenEndpoint(string policyName);
}

public interface ICacheService
{
    /// <summary>
    /// T must be a reference type. convertToObject maps a string to T, convertToString maps a value
    /// to a string, and the new() token default equals CancellationToken.None.
    /// </summary>
    Task<T> GetAsync<T>(string key, Func<string, T>? convertToObject = null, CancellationToken cancellationToken = new()) where T : class;
    Task SetAsync<T>(string key, T value, Func<object, string>? convertToString = null, CancellationToken cancellationToken = new()) where T : class;
    Task RemoveAsync(string key, CancellationToken cancellationToken = new());
    /// <summary>
    /// addValueFactory is a synchronous Func&lt;T&gt;, and ttl is null when omitted.
    /// </summary>
    Task<T> GetOrAddAsync<T>(string key, Func<T> addValueFactory, TimeSpan? ttl = null, CancellationToken cancellationToken = default) where T : class;
    Task<long> IncrementAsync(string key, CancellationToken cancellationToken = new());
    Task<long> DecrementAsync(string key, CancellationToken cancellationToken = new());
    Task<long> GetCounterValueAsync(string key, CancellationToken cancellationToken = new());
    Task SetCounterToZeroAsync(string key, CancellationToken cancellationToken = new());

    /// <summary>
    /// Unlike every other member here, this takes no CancellationToken, and it compares against an
    /// int maxLimit although the counter methods return long.
    /// </summary>
    Task<bool> TryIncrementIfBelowLimitAsync(string key, int maxLimit);
}

public interface IClassificationModelTrainingMonitoringInfo
{
    double Precision { get; set; }

    double Recall { get; set; }

    double F1Score { get; set; }
}

/// <summary>
/// A storage account is named within a resource group, and a container within both, so each create
/// or delete call passes the full parent chain. AddDatabaseToElasticPool is the only synchronous
/// member.
/// </summary>
public interface ICloudResourceManager
{
    Task CreateResourceGroupAsync(string resourceGroupName, string location);

    Task DeleteResourceGroupAsync(string resourceGroupName);

    Task CreateStorageAccountAsync(string resourceGroupName, string storageAccountName, string location);

    Task DeleteStorageAccountAsync(string resourceGroupName, string storageAccountName);

    Task CreateContainerAsync(string resourceGroupName, string storageAccountName, string containerName);

    Task DeleteContainerAsync(string resourceGroupName, string storageAccountName, string containerName);

    public Task<string[]> GetStorageAccountAccessKeysAsync(string resourceGroupName, string storageAccountName);

    void AddDatabaseToElasticPool(string dbName);
}

public interface IEmailService
{
    Task SendInvitationEmailAsync(string recipientEmail, string organizationName, string invitationLink);
}

public interface IEndpoint
{
    Core.FilePath FlowPath { get; set; }
    string Resource { get; set; }
    Core.RestMethod RestMethod { get; set; }
    string Description { get; set; }
    Core.RestParameterPropertiesList Parameters { get; set; }
    RequestProcessingType RequestType { get; set; }
    bool RequiresNoAuth { get; set; }
    Core.RestResponseOptions ResponseOptions { get; set; }
}

public interface IFileArrivalMonitor : IDisposable
{
    bool EnableRaisingEvents { get; set; }

    event ErrorEventHandler Error;
}

public interface IFileArrivalPoller : IFileArrivalMonitor, IDisposable
{
    void Poll();
}

/// <summary>
/// Repeats the member names and delegate types of System.IO.FileSystemWatcher: Path, Filter,
/// NotifyFilter, IncludeSubdirectories and the four change events. EnableRaisingEvents and Error
/// come from IFileArrivalMonitor, while IFileArrivalPoller adds an explicit Poll instead.
/// </summary>
public interface IFileSystemMonitor : IFileArrivalMonitor, IDisposable
{
    string Filter { get; set; }
    bool IncludeSubdirectories { get; set; }
    NotifyFilters NotifyFilter { get; set; }
    string Path { get; set; }

    event FileSystemEventHandler Created;

    event FileSystemEventHandler Changed;

    event FileSystemEventHandler Deleted;

    event RenamedEventHandler Renamed;
}

public interface IGenerateSharedAction : Core.INamed
{
    string TemplateName { get; }

    SourceType Type { get; }

    object GetAction();

    void Configure(SourceInformation information);
}

public interface IGitRepositoryManager
{
    Task<Base.CloudGitRepositoryInfo> CreateRepositoryAsync(string repositoryName);

    Task DeleteRepositoryAsync(string tenantId, string repositoryId);

    Task<bool> RepositoryExistsAsync(string tenantId, string repositoryName);
}

public interface IHasContextFunctions
{
    List<Core.AI.Tools.FunctionDefinition> ContextFunctions { get; set; }
}

public interface IHasDeploymentInfo
{
    long DeploymentId { get; set; }

    string DeploymentName { get; set; }

    string Path { get; set; }
}

public interface IHasLLMWeights
{
    string DestinationDirectory { get; set; }
}

public interface IHasMcpFunctions
{
    List<string> Functions { get; set; }
}

public interface IHasPlotDetails
{
    PlotEndpointDetails? PlotDetails { get; set; }
}

/// <summary>
/// Accept, status update, resend and lookup identify an invitation by a Guid token, and deletion
/// uses an email. The organization listing takes a string id, while DeleteOrganizationInvitation
/// takes a Guid.
/// </summary>
public interface IInvitationService
{
    Task<string> SendInvitation(InviteUserRequest inviteUserRequest);
    Task AcceptInvitation(Guid token);

    Task UpdateInvitationStatus(Guid token, InvitationRequestStatus status);
    IEnumerable<Invitation> GetAllInvitationOfOrganization(string organizationId);

    Task DeleteInvitation(string email);

    Task ResendInvitationEmail(Guid token);

    Invitation GetInvitationByToken(Guid token);

    void DeleteOrganizationInvitation(Guid organizationId);
}

public interface IJobInfoBulkWriter
{
    Task WriteJobInfo(Core.JobInfo jobInfo);
}

public interface ILLMConnection
{
    LLMInferenceProperties LLMProperties { get; set; }

    string ApiConnection { get; set; }
}

public interface ILLMProperties
{
    long ID { get; set; }
    HuggingFaceLLM LLMType { get; }

    /// <summary>
    /// The name "datasets" applies when System.Text.Json serializes the value as ILLMProperties.
    /// Attributes on interface members are not inherited by an implementing class's property, so a
    /// concrete type serialized directly keeps its own property name. LLMType is read-only through
    /// this interface.
    /// </summary>
    [JsonPropertyName("datasets")]
    List<Dataset> Datasets { get; set; }
}

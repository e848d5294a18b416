/*
 * Declares the shared enumerations of Selmerel.Core along with three static classes of constants.
 * NoSqlDbProviderConstants, Numbers and RepNames hold const strings and longs, and RepNames
 * collects table and column names. The enums cover matching, member kinds, messages, persistence
 * column flags, product identity, REST handling, relationships, scheduling and status values.
 * Nothing here holds state or runs logic. Members without an explicit value take their position
 * index, so inserting or reordering them renumbers every later member. The System import supplies
 * FlagsAttribute, which marks the bit-set enums, where each member is a distinct bit and values
 * combine with |.
 */
using System;

namespace Selmerel.Core;

#region MatchFinderDataTypeOption enum
/// <summary>
/// NoCheck takes the implicit value 0, so a field of this type that is never assigned reads as
/// NoCheck.
/// </summary>
public enum MatchFinderDataTypeOption
{
    NoCheck,
    DataTypesMustBeSame,
    DataTypeMustBeCompatible,
}
#endregion MatchFinderDataTypeOption enum

#region MatchType enum
/// <summary>
/// Declared under a region titled MatchType, the stages run from None = 0 to LastResort = 9 in
/// declaration order. Any numeric comparison between stages depends on that order, and a stage
/// inserted in the middle renumbers every stage after it.
/// </summary>
public enum MatchStage
{
    None,
    Exact,
    CaseInsensitive,
    Synonym,
    SynonymTokenCamelCaseBroken,
    SynonymTokens,
    MissingToken,
    CompactString,
    EditDistance,
    LastResort
}
#endregion MatchType enum

#region MemberType enum
/// <summary>
/// The enum is byte-backed with explicit values 0 to 29, all well under byte's 255 limit. Invalid =
/// 0 is what a defaulted field or a zeroed byte reads as. A cast from a byte outside 0..29 produces
/// an unnamed value, not an error.
/// </summary>
public enum MemberType : byte
{
    Invalid   = 0,
    Child     = 1,
    Parent    = 2,
    Referenced= 3,
    Messages  = 4,
    Element   = 5,
    ThisPointer = 6,
    Context  = 7,
    Report = 8,
    Property = 9,
    Object = 10,
    All = 11,
    SimpleElement = 12,
    Complex = 13,
    AText = 14,
    AReferenced = 15,
    XmlAttribute = 16,
    Table = 17,
    RowsAffected = 18,
    RecordDefinition = 19,
    Message = 20,
    Key = 21,
    InternalPdCursorFilter = 22,
    HasOne = 23,
    Grouping = 24,
    ComplexElement = 25,
    ComplexArray = 26,
    Array = 27,
    Template = 28,
    Entity = 29
}
#endregion MemberType enum

#region MessageQueueProviderType Enum

/// <summary>
/// MessageQueueProviderType Enumeration
/// </summary>
public enum MessageQueueProviderType
{
    /// <summary>
    /// MSMQ is the only member and takes 0, so even a defaulted field of this type reads as MSMQ;
    /// its description text equals the identifier.
    /// </summary>
    [EnumDescription("MSMQ")]
    MSMQ
}

#endregion

#region MessageType enum
/// <summary>
/// The explicit values skip 4: Success is 5 and Verification is 6. Casting 4 to this type gives an
/// unnamed value whose ToString is "4".
/// </summary>
public enum MessageType
{
    Error = 0,
    Warning = 1,
    Information = 2,
    HighlightedInfo = 3,
    Success = 5,
    Verification = 6
}
#endregion MessageType enum

#region MetaObjectIndicators enum

/// <summary>
/// The bits run 1, 2, 4, 8 in hex and then 16, 32, 64 in decimal, one bit each, so any combination
/// is a unique sum. For example, HideInboundPorts | HideOutboundPorts is 6 and RouteMeta |
/// FlattenedReferenced is 17.
/// </summary>
[Flags]
public enum MetaObjectIndicators
{
	None = 0x0,
	FlattenedReferenced = 0x1,
	HideInboundPorts = 0x2,
	HideOutboundPorts = 0x4,
	MergedReferenced = 0x8,
	RouteMeta = 16,
	MergeMeta = 32,
	FragmentMeta = 64,
}//end: MetaObjectIndicators
#endregion MetaObjectIndicators enum

#region MongoReadPreferenceMode enum

/// <summary>
/// Specified mode for read preference
/// </summary>
public enum MongoReadPreferenceMode
{
    /// <summary>
    /// The values are explicit 0 to 4, so stored numbers stay fixed if the members are reordered;
    /// Primary is the default.
    /// </summary>
    Primary = 0,
    PrimaryPreferred = 1,
    Secondary = 2,
    SecondaryPreferred = 3,
    Nearest = 4
}

#endregion

#region Monitor Enum

	#region MonitorableItemTypes enum
	/// <summary>
	/// The members take implicit values 0 to 3, so CatalogArtifact is what an unset field reads as.
	/// </summary>
	public enum MonitorableItemTypes
	{
		CatalogArtifact,
		Deployment,
		User,
		Role
	}
	#endregion MonitorableItemTypes enum

#endregion

#region Server specific

	#region MultiTenantServerComponentType enum

	/// <summary>
	/// Here's the problem we need to solve. Currently, this method addresses the scenario where our dedicated cluster nodes access multiple tenants' databases. Only one of them needs to take the following actions:
	///              * Check-Pointing Jobs
	///              * Cleaning up Queues once in a while
	///              * Failover monitoring
	///              * Marking FileDrop jobs for Delayed Execution
	///              * Unmarking FileDrop jobs for Delayed Execution
	///              * Delete Files from the Pending File Drops Directory
	///              * Processing the JobQueue table to run jobs for each tenant database
	///
	/// So, we need to figure out a way to make sure that ONLY 1 server (for all tenants) is responsible for the above tasks. With improvements in memory and movement toward container-based serverless infrastructure, it's getting increasingly more feasible to use a single server to address servicing multiple tenants, with a maximum of 32 connections in a pool. 
	/// </summary>
	public enum MultiTenantServerComponentType
	{
		/// <summary>
		/// The members take implicit values 0 to 4, so Scheduler is the default of an unassigned
		/// field, and a member added in the middle shifts the later ones.
		/// </summary>
		Scheduler,
		QueueMessageMonitor,
		FailOverMonitor,
		EventLogPurge,
		AzureServiceBusQueueCleanup
	}
	#endregion MultiTenantServerComponentType enum
	
#endregion Server specific


#region NoSqlDbProviderConstants
/// <summary>
/// The text of each of the three constants equals its own name. Being const, the values are
/// compiled into calling code, so a changed value only reaches callers that are rebuilt.
/// </summary>
public static class NoSqlDbProviderConstants
{
    public const string ALL = "ALL";
    public const string INCLUDE = "INCLUDE";
    public const string KEYS_ONLY = "KEYS_ONLY";
}
#endregion NoSqlDbProviderConstants

#region NoSqlProviderType Enum

/// <summary>
/// Numbering starts at 1, so default(NoSqlProviderType), which is 0, matches no member. ToString
/// gives "0" and Enum.IsDefined returns false, so an unset field can be told apart from
/// NullProvider.
/// </summary>
public enum NoSqlProviderType
{
	[EnumDescription("NullProvider")]
	NullProvider = 1,
	[EnumDescription("MongoDB")]
	MongoDb = 2,
    [EnumDescription("Cassandra")]
    Cassandra = 3,
	[EnumDescription("DynamoDB")]
	DynamoDb = 4,
	/// <summary>
	/// VectorDb has no EnumDescription, unlike the four members above it, so a description lookup
	/// finds none for it.
	/// </summary>
	VectorDb = 5
}
#endregion NoSqlProviderType Enum

#region NodeSide enum
/// <summary>
/// None = 0 is the default, and the four sides take explicit values 1 to 4.
/// </summary>
public enum NodeSide
{
	None = 0,
	Left = 1,
	Top = 2,
	Right = 3,
	Bottom = 4
}
#endregion NodeSide enum

#region Numbers enum
/// <summary>
/// Every constant is a long because N4gb is 4294967295, the same as uint.MaxValue, which exceeds
/// int; N2gb equals int.MaxValue exactly.
/// </summary>
public static class Numbers
{
	public const long N1000 = 1000;
	public const long N2000 = 2000;
	public const long N4000 = 4000;
	public const long N8000 = 8000;
	/// <summary>
	/// N16kb, N32kb and N64kb are 16383, 32767 and 65535, each one below a power of two. N32kb
	/// equals short.MaxValue and N64kb equals ushort.MaxValue, so a value that is less than or
	/// equal to N64kb still fits an unsigned 16-bit field.
	/// </summary>
	public const long N16kb	= 16383;
	public const long N32kb	= 32767;
	public const long N64kb	= 65535;
	public const long N1mb	= 1485760;
	/// <summary>
	/// N8mb is 8388608, which is 8 × 1048576. N10mb and N80mb are likewise exact multiples of
	/// 1048576, at 10 and 80 times.
	/// </summary>
	public const long N8mb	= 8388608;
	public const long N10mb	= 10485760;
	public const long N16mb	= 16777214;
	public const long N80mb	= 83886080;
	/// <summary>
	/// N1gb is 1073741823, one below 1073741824 (2^30), matching the one-below pattern of the kb
	/// constants.
	/// </summary>
	public const long N1gb	= 1073741823;
	public const long N2gb	= 2147483647;
	public const long N4gb	= 4294967295;
}
#endregion Numbers enum

#region OAuth2AuthenticatorProtocol Enum

/// <summary>
/// ReadUsers and Login take implicit 0 and 1, and AzureAD's explicit 2 continues that run, so the
/// numbering stays dense from 0 to 4. Only the first two members carry descriptions.
/// </summary>
public enum OAuth2AuthenticatorProtocol
{
	[EnumDescription("ReadUsers")]
	ReadUsers,
	[EnumDescription("Login")]
	Login,
	AzureAD = 2,
	MSAL = 3,
	OpenIDConnect = 4
}

#endregion OAuth2AuthenticatorProtocol Enum

#region OAuth2AuthenticatorInfoType Enum

/// <summary>
/// Users is the single member, with value 0.
/// </summary>
public enum OAuth2AuthenticatorInfoType
{
	[EnumDescription("Users")]
	Users,
}

#endregion OAuth2AuthenticatorInfoType Enum

#region OAuthFlowObjectType Enum

/// <summary>
/// ToString returns the identifier as written, so client_credentials prints "client_credentials"
/// while its EnumDescription gives "Client Credentials". The implicit values run from Implicit = 0
/// to None = 5, so None is not the default of an unset field.
/// </summary>
public enum OAuthFlowObjectType
{
	[EnumDescription("Implicit")]
	Implicit,
	[EnumDescription("Password")]
	password,
	[EnumDescription("Client Credentials")]
	client_credentials,
	[EnumDescription("Authorization Code")]
	authorization_code,
	[EnumDescription("Authorization Code (With PKCE)")]
	authorization_code_PKCE,
	None,
}

#endregion OAuthFlowObjectType Enum

#region OdbcConnectionInfoType Enum

/// <summary>
/// DSN takes 0 and is the default; UdlString is 2.
/// </summary>
public enum OdbcConnectionInfoType 
{
    DSN,
    ConnectionString,
    UdlString,
}

#endregion OdbcConnectionInfoType Enum

#region PaginationFieldType enum
/// <summary>
/// None = 0 is the default here, while RestPaginationPattern puts None at 4. Converting between the
/// two enums by number therefore changes the meaning, whereas converting by name keeps it.
/// </summary>
public enum PaginationFieldType
{
    None,
    Offset,
    Limit,
    Cursor,
    PageNumber
}
#endregion PaginationFieldType enum

#region ParameterValueType enum

/// <summary>
/// Default = 0 is the value of an unassigned field. Every member below is numbered by position, not
/// alphabetically, so a member inserted anywhere but the end renumbers all that follow.
/// </summary>
public enum ParameterValueType
{
    Default,

    #region Custom
    /// <summary>
    /// EncryptedString takes 1, and the region continues by position through StringList. Stored
    /// numbers stay valid only while new members go after StringList.
    /// </summary>
    EncryptedString,
	Masked,
	SourceFile,
	TargetFile,
	Directory,
	Expression,
	DbConnectionName,
	FileConnectionName,
	FtpConnectionName,
	CloudFileConnectionName,
	WebServiceConnectionName,
	LLMConnectionName,
	SingleValueSelect,
	MultiValueSelect,
	FilteredEnum,
	SuggestedSingleValue,
	LLMModelName,
	Enum,
	DelimiterFieldValue,
	RecordDelimiterValue,
	TextQualifierValue,
	CompressionMethodSelect,
	BaseURL,
	UserName,
	Password,
	DateTime,
	DataModelView,
	SharedConnection,
	DatabaseConnection,
	Text,
	Entity,
	DropdownEditor,
	Database,
	TableList,
	String,
	MultiStringOrVariable,
	FilePath,
	File,
	EntityNameMulti,
	Date,
	Static,
	StateCapturingDropdownEditor,
	SharedDatabaseConnection,
	SelectedEntities,
	SchemaCombo,
	ReadOnly,
	PathByBrowse,
	Parameter,
	ModelMainComboAndViewName,
	LlmTemplate,
	EnumList,
	Dropdown,
	DatabaseConnectionString,
	DataModelViews,
	ConnectionStringReference,
	ConnectionString,
	Connection,
	CheckList,
	Char,
    Bool,
    DataFormat,
    DatabaseProviderListV2,
    DatabaseServiceListV2,
    FixedLengthNewLineList,
    IntegerList,
    ModelEnumeration,
    Path,
    PopUpList,
    StringList
	#endregion
}

#endregion

#region PathObjectType enum

/// <summary>
/// The bits skip 64, 256 and 1024, so those values have no name and print numerically when cast.
/// </summary>
[Flags]
public enum PathObjectType
{
    None = 0,
    Element = 1,
    Instance = 2,
    Child = 4,
    Referenced = 8,
    /// <summary>
    /// AnyObject is 4 | 8 | 2, which is 14. HasFlag(AnyObject) is true only when all three bits are
    /// set, whereas (value &amp; AnyObject) != 0 is true when any one of them is set.
    /// </summary>
    AnyObject = Child | Referenced | Instance, // Note: this mask does not include element which has been deemed legacy if this constant is passed to a function all elements will be returned.
    Path = 16,
    Object = 32,
    Scalar = 128,
    Global = 512,
    EmbeddedObject = 2048,
    DataModel = 4096
}
#endregion PathObjectType enum

#region PerformanceMetricName Enum

/// <summary>
/// The metrics take implicit values from MemoryUsage = 0 to ConcurrentProcessing = 11.
/// </summary>
public enum PerformanceMetricName
{
	MemoryUsage,
	CpuUsage,
	ProcessingTime,
	QueueWaitTime,
	NetworkLatency,
	DiskIO,
	DatabaseQueryTime,
	ApiResponseTime,
	CacheHitRate,
	ErrorRate,
	Throughput,
	ConcurrentProcessing
}

#endregion

#region PerformanceMetricUnit Enum

/// <summary>
/// MB = 0 is the default; the units take implicit values up to Ratio = 8.
/// </summary>
public enum PerformanceMetricUnit
{
	MB,
	GB,
	Percent,
	Seconds,
	Milliseconds,
	RequestsPerSecond,
	BytesPerSecond,
	Count,
	Ratio
}

#endregion

#region PersistableColumnFlags enum

/// <summary>
/// Each member is a single bit, so flags combine by sum. For example, NotNull | PrimaryKey |
/// SystemGenerated is 7 and PrimaryKey | Guid is 8194.
/// </summary>
[Flags]
public enum PersistableColumnFlags
{
    None               = 0,
    NotNull            = 1,
    PrimaryKey         = 2,
    SystemGenerated    = 4,
    CreateDtTm         = 8,
    UpdateDtTm         = 16,
    Xml                = 32,
    SkipInQueries      = 64,
    CreatedBy          = 128,
    UpdatedBy          = 256,
    SaveInitValuesForValueType = 512,
    SystemDate         = 1024,
    ToString           = 2048,
    InsertOnly         = 4096,
    Guid               = 8192,
    CompressedXml      = 16384,
    DateTime           = 32768,
	Json               = 65536,
	Vector			   = 131072,
	Indexed = 262144,
	NonPersistable = 524288,
	Expandable = 1048576,
	Title = 2097152,
	Text = 4194304,
	/// <summary>
	/// The next flag after StoreAsUtc (8388608, 2^23) is Nullable at 67108864 (2^26), so bits 2^24
	/// and 2^25 have no name; a value that carries them shows a number in ToString.
	/// </summary>
	StoreAsUtc = 8388608,
	Nullable = 67108864,
	NonInsertable = 134217728,
	Filterable = 268435456,
	/// <summary>
	/// Blob is 536870912 (2^29), the highest bit here, so even all flags set together stay below
	/// int's sign bit and remain positive.
	/// </summary>
	Blob = 536870912
}
#endregion PersistableColumnFlags enum

#region PreviewColumnOptions enum

/// <summary>
/// Both options together give 3, and None = 0 means neither.
/// </summary>
[Flags]
public enum PreviewColumnOptions
{
    None = 0,
    ShowWriteStrategyAction = 1,
    ShowDbAction = 2
}

#endregion PreviewColumnOptions enum

#region PreviewDataSourceType enum

/// <summary>
/// EventData takes 0 and is the default.
/// </summary>
public enum PreviewDataSourceType
{
    EventData,
    ExcelFile,
    DelimitedFile,
}

#endregion PreviewDataSourceType enum

#region ProcessorStatus enum

/// <summary>
/// The statuses take implicit values from NotInitialized = 0 to Disposed = 11, so an unassigned
/// field reads as NotInitialized. Reordering the members would change any stored status numbers.
/// </summary>
public enum ProcessorStatus
{
    NotInitialized,
    Initializing,
    Initialized,
    Starting,
    Started,
    Closing,
    Closed,
    Terminating,
    Terminated,
    Hibernated,
    Exception,
    Disposed
}
#endregion ProcessorStatus enum

#region Product enum

// Avoid renaming these enum values Banjo depends on them
public enum Product
{
	/// <summary>
	/// Lorlavia has no EnumDescription, unlike the rest, so any lookup that reads that
	/// description finds none for it.
	/// </summary>
	Lorlavia,
	/// <summary>
	/// This description differs from the identifier ("DWBuilder" versus WarehouseBuilder), as do
	/// those of RMExpress and DpExpress, so lookups by name and by description give different
	/// strings.
	/// </summary>
	[EnumDescription("ReportMiner")]
	ReportMiner,
	[EnumDescription("DWBuilder")]
	WarehouseBuilder,
	[EnumDescription("DataPrep")]
	DataPrep,
	[EnumDescription("Docspire")]
	Docspire,
	[EnumDescription("AgentBuilder")]
	AgentBuilder,
	[EnumDescription("ReportMiner Express")]
	RMExpress,
	[EnumDescription("DataPrep Express")]
	DpExpress,
	/// <summary>
	/// Express, FlowFusion, RulesManager, Selmerel_Lorlavia and Selmerel_ReportMiner carry no
	/// EnumDescription.
	/// </summary>
	Express,
	FlowFusion,
	RulesManager,
	Selmerel_Lorlavia,
	Selmerel_ReportMiner
}
#endregion Product enum

#region ProductServiceType enum

public enum ProductServiceType
{
	/// <summary>
	/// Utility = 0 is the default. The members take implicit values, so AgentService, which follows
	/// AiApiProxy at 9, is 10.
	/// </summary>
	Utility,
	InProc,
	IntegrationServer,
	DataServices,
	AuthServer,
	LandlordServer,
	Scheduler,
	Worker,
	AiServer,
	AiApiProxy,

	// Service types that callers name and that stand for none of the above.
	AgentService,
	API,
	DesktopClient,
	EtlCloud,
	MultiTenantServer,
}

#endregion ProductServiceType enum

#region ProductType enum

public enum ProductType
{
	/// <summary>
	/// MonolithServer = 0 is the default. Unknown is last, with implicit value 68, so an unassigned
	/// field reads as MonolithServer, not Unknown.
	/// </summary>
	MonolithServer,
	ClientLite,
	ClientFull,
	ServerRemoting,
	ServerRestful,
	ServerSingleJob,
	ServerListenerOnly,
	ServerWorkerOnly,
	AuthServer,
	Scheduler,
	Agent,
	AiServer,
	AiApiProxy,

	// Product types that callers name and that stand for none of the above.
	Ace,
	AiAgent,
	BatchApp,
	ClientCluster,
	ClusterNode,
	Communicate,
	Community,
	Cpe,
	DataFlow,
	DataIntegration,
	DataIntegrationCloud,
	DataStudio,
	Debug,
	Desktop,
	Diagram,
	Distributed,
	DotNetFramework,
	EU,
	Enterprise,
	EnterpriseServer,
	Express,
	Foundational,
	Frameworks,
	Free,
	Full,
	Integrate,
	Landlord,
	LorlaviaCloud,
	ManagedServer,
	ModelDesktop,
	PowertolsDesktop,
	ProServer,
	ReportMiner,
	ReportMinerCommunity,
	ReportMinerExpress,
	ReportMinerStandAlone,
	RevenueStudio,
	SELMEREL_DATA_STACK,
	SELMEREL_DATA_STACK_CLIENT,
	SelmeRel,
	SelmerelCore,
	SelmerelDataStackClient,
	SelmerelProfessional,
	ServerAndWorker,
	ServerApp,
	Standalone,
	Studio,
	TransferForServer,
	TransferService,
	TransferServiceAdm,
	TransferServiceMaintenance,
	TransferServiceTest,
	Transform,
	Trial,
	Ultimate,
	Unknown,
}
#endregion ProductType enum

#region ProfileAndQualityJobType
/// <summary>
/// Specifies the type of Profile&Quality Job
/// </summary>
public enum ProfileAndQualityJobType
{
	/// <summary>
	/// Scheduled = 0 is the default, and Unknown is 2.
	/// </summary>
	Scheduled,
	NonScheduled,
	Unknown
}
#endregion ProfileAndQualityJobType

#region ProjectParameterType Enum

public enum ProjectParameterType
{
	/// <summary>
	/// DbInfo = 0 is the default; String is 6.
	/// </summary>
	DbInfo,
	Directory,
	Integer,
	Real,
	Date,
	Boolean,
	String
}

#endregion ProjectParameterType Enum

#region ProxyType enum
public enum ProxyType
{
	/// <summary>
	/// Socks4 = 0 is the default; FtpOpen is 6.
	/// </summary>
	Socks4,
	Socks4A,
	Socks5,
	HttpConnect,
	FtpSite,
	FtpUser,
	FtpOpen
}
#endregion ProxyType enum

#region PurgeLogRetentionType enum

/// <summary>
/// Specifies if the purge log is to be cleared after a specified duration or when the job info table exceeds a specific threshold.
/// </summary>
public enum PurgeLogRetentionType
{
    /// <summary>
    /// SpecifiedDuration = 0 is the default.
    /// </summary>
    SpecifiedDuration,
    WhenJobInfoTableExceedsThreshold
}

#endregion

#region PushdownOption Enum

/// <summary>
/// Specifies the Pushdown Optimization option for a Database Source or Target.
/// </summary>
public enum PushdownOption
{
    /// <summary>
    /// The enum has no [Flags] attribute, yet several values are bit unions. SourceAndTarget 3 is
    /// Source | Target, Allow 7 is 1 | 2 | 4, Sequential 9 is 8 | 1, KeepData 12 is 8 | 4 and
    /// LocalOnly 17 is 16 | 1. An unnamed union such as 5 prints as "5".
    /// </summary>
    None = 0,
    Source = 1,
    Target = 2,
    SourceAndTarget = 3,
    LeaveSourceData = 4,
    Allow = 7,
    Sequential = 9,
    KeepData = 12,
    LocalOnly = 17
}

#endregion PushdownOption Enum

#region PythonScriptType enum

public enum PythonScriptType
{
    /// <summary>
    /// TableExtraction = 0 is the default.
    /// </summary>
    TableExtraction,
    NameEntity,
}

#endregion PythonScriptType enum

#region RCARequestsActions enum
public enum RCARequestsActions 
{
    /// <summary>
    /// The names mix upper and Pascal case, and ToString returns them as written ("NEW",
    /// "Unavailable"), so string matches must keep that case. PENDING is 1 here but 2 in
    /// RCARequestsStatus.
    /// </summary>
    NEW,
    PENDING,
    ERROR,
    CANCEL,
    OWNER,
    Unavailable,
    NotApproved
}
#endregion RCARequestsActions enum

#region RCARequestsStatus enum
public enum RCARequestsStatus 
{
    /// <summary>
    /// APPROVED = 0 is the default. ERROR is 5 here but 2 in RCARequestsActions, so a numeric cast
    /// between the two enums changes the name.
    /// </summary>
    APPROVED,
    DENIED,
    PENDING,
    INVALID,
    CANCELREQUEST,
    ERROR,
    EXPIRED,
    Removed,
}
#endregion RCARequestsStatus enum

#region RealTimeJobStartupType enum

/// <summary>
/// Specifies whether the Real-Time Job on start of the service
/// </summary>
public enum RealTimeJobStartupType
{
    /// <summary>
    /// Manual = 0 is the default, and RestApi is 2.
    /// </summary>
    Manual,
    Automatic,
    RestAPI
}
#endregion RealTimeJobStartupType enum

#region RegressionType enum

public enum RegressionType
{
    /// <summary>
    /// None = 0 is the default; FlowBundle is 4.
    /// </summary>
    None,
    Baseline,
    Current,
    Assert,
    FlowBundle
}
#endregion RegressionType enum

#region RelationshipCardinality enum

/// <summary>
/// Indicates whether a relationship is OneToMany or OneToOne.
/// </summary>
public enum RelationshipCardinality
{
    /// <summary>
    /// OneToMany = 0 is the default; Many is 3.
    /// </summary>
    OneToMany,
    OneToOne,
    ManyToOne,
    Many
}
#endregion RelationshipCardinality enum

#region RelationshipKind enum

public enum RelationshipKind
{
	/// <summary>
	/// Physical is the only member, with value 0, while RelationshipType.Physical is 33, so a
	/// number cast between the two enums does not keep the name.
	/// </summary>
	[EnumDescription("Physical")]
	Physical = 0,
}

#endregion

#region RelationshipType enum

public enum RelationshipType
{   
	/// <summary>
	/// Referenced = 0 is the default. Its description is "Non-Identifying" and Parent's is
	/// "Identifying", so these display texts differ from the identifiers.
	/// </summary>
	[EnumDescription("Non-Identifying")]
	Referenced = 0,
	[EnumDescription("Identifying")]
	Parent = 1,
	[EnumDescription("Ghost")]
	Ghost = 2,
	/// <summary>
	/// The explicit values skip 4, 16, 25 and 30, and casting any of those gives an unnamed value.
	/// </summary>
	[EnumDescription("One To One")]OneToOne = 3,
	[EnumDescription("One To Many")]OneToMany = 5,
	[EnumDescription("Many To One")]ManyToOne = 6,
	[EnumDescription("Poly Relation")]PolyRelation = 7,
	[EnumDescription("Owned")]Owned = 8,
	[EnumDescription("Child To Parent")]ChildToParent = 9,
	[EnumDescription("Association")]Association = 10,
	[EnumDescription("Self")]Self = 11,
	[EnumDescription("Normal")]Normal = 12,
	[EnumDescription("Existing")]Existing = 13,
	[EnumDescription("Data Flow")]DataFlow = 14,
	[EnumDescription("Self Join")]SelfJoin = 15,
	[EnumDescription("Many To Many")]ManyToMany = 17,
	[EnumDescription("Sub Class")]SubClass = 18,
	[EnumDescription("Ghost Referenced")]GhostReferenced = 19,
	[EnumDescription("Business Rule")]BusinessRule = 20,
	/// <summary>
	/// Containment through ReferenceTo carry no EnumDescription, unlike the nineteen members above
	/// them.
	/// </summary>
	Containment = 21,
	DimensionToFact = 22,
	ForeignKey = 23,
	HasOptional = 24,
	InferredFromAssociation = 26,
	Inherit = 27,
	Join = 28,
	Lookup = 29,
	OneToOneRelationship = 31,
	OneToSingle = 32,
	Physical = 33,
	ReferenceTo = 34
}

#endregion

#region RepNames enum

/// <summary>
/// The strings are const and get compiled into callers. Several constants share the same text:
/// STR_CreateDtTm and STR_Created_Date, STR_IsActive and STR_ISACTIVE, STR_Id and Id. Editing one
/// leaves the other unchanged.
/// </summary>
public static class RepNames
{
	#region RecordCountFields

	/// <summary>
	/// The record-count keys hold texts equal to their names without the STR_ prefix.
	/// </summary>
	public const string STR_RecordsRead = "RecordsRead";
	public const string STR_RecordsWithErrors = "RecordsWithErrors";
	public const string STR_RecordsWithWarnings = "RecordsWithWarnings";
	public const string STR_TotalRecordsWritten = "TotalRecordsWritten";
	
	#endregion RecordCountFields

	#region Common

	public const string STR_Priority = "Priority";
	public const string STR_ProcessType = "ProcessType";
	public const string STR_Status = "Status";
	public const string STR_QueuedTime = "QueuedTime";
	public const string STR_ScheduledTaskId = "ScheduledTaskId";
	public const string STR_UserId = "UserId";
	public const string STR_ParentId = "ParentId";
	public const string STR_JobQueue = "JobQueue";

	public const string STR_PendingFileDrop = "PendingFileDrop";
	public const string STR_JobQueue1 = "JobQueue1"; // JobQueue has moved to the landlord. So JobQueue1 is the tenant one which will work with the older services (5.8 or less) that won't be able to see the JobQueue (landlord)

	public const string STR_ServerName = "ServerName";
	public const string STR_WorkerName = "WorkerName";	// Process name of the server running underlying worker service
	/// <summary>
	/// The text "ClaimedProcessId" differs from the constant's name, so a search for the stored key
	/// must use the text.
	/// </summary>
	public const string STR_ProcessId = "ClaimedProcessId";
	public const string STR_Component = "Component";
    public const string STR_Taken = "Taken";
    /// <summary>
    /// This holds "IsMarkedForDelayedExecution", with an Is prefix that the constant name lacks.
    /// </summary>
    public const string STR_MarkedForDelayedExecution = "IsMarkedForDelayedExecution";
	public const string STR_JobInfo = "JobInfo";

	public const string STR_CreateDtTm = "CreateDtTm";
	public const string STR_UpdateDtTm = "UpdateDtTm";
	public const string STR_UploadDtTm = "UploadDtTm";
	
	public const string STR_Id = "Id";
	public const string STR_Name = "Name";
	public const string STR_StartTime = "StartTime";
	public const string STR_EndTime = "EndTime";
	public const string STR_NotificationStatus = "NotificationStatus";
	public const string STR_ErrorMessage = "ErrorMessage";
	public const string STR_ErrorDetail = "ErrorDetail";

	public const string STR_MonitoringInfo = "MonitoringInfo";
    public const string PublishingProperties = "PublishingProperties";
    
	/// <summary>
	/// "Job Info" contains a space, so it does not equal STR_JobInfo's "JobInfo".
	/// </summary>
	public const string STR_JobInfoDesc = "Job Info";
	
	#endregion Common

	#region Job specific

	public const string STR_JobGroup = "JobGroup";
	public const string STR_JobTrace = "JobTrace";
	public const string STR_JobData = "JobData";

	/// <summary>
	/// STR_JobId, JobId and STR_EVENTTRANSACTIONlOG_JobID all hold "JobId".
	/// </summary>
	public const string STR_JobId = "JobId";
	public const string STR_JobSubmissionId = "JobSubmissionId";
	public const string STR_TraceSessionId = "TraceSessionId";
	public const string STR_SubProcessId = "SubProcessId";
	public const string STR_ResumeInfo = "ResumeInfo";
	public const string STR_VisualInfo = "VisualInfo";	// provides runtime tracking details per dataflow state for the UI
	
	#endregion Job specific

    #region Cluster specific

    public const string STR_JobInfoFilter = "JobInfoFilter";
    public const string STR_ClusterSettings = "ClusterSettings";
    public const string STR_ServerProfile = "ServerProfile";
    public const string ComponentTypes = "ComponentTypes";
    public const string STR_VirtualDataModelInfo = "VirtualDataModelInfo";
	/// <summary>
	/// The name ends in DepInfo but the text ends in DepConfig, as with STR_ScheduleDepInfo.
	/// </summary>
	public const string STR_DataModelDepInfo = "DataModelDepConfig";
	public const string STR_PauseCaching = "PauseCaching";
    public const string STR_ArchiveFilePath = "ArchiveFilePath";
    public const string STR_ConfigFilePath = "ConfigFilePath";
    public const string STR_VirtualModelName = "VirtualDataModelName";
    public const string STR_CacheDbInfo = "CacheDbInfo";
    public const string STR_AllowUsers = "AllowUsers";
    public const string STR_VirtualModelId = "VirtualModelId";
    public const string STR_VirtualModelEntity = "VirtualModelEntity";
    public const string STR_VirtualModelCacheType = "VirtualModelCacheType";
    /// <summary>
    /// This holds "RunAllJobsOnSameServer", which is longer than its name.
    /// </summary>
    public const string STR_RunOnSameServer = "RunAllJobsOnSameServer";
	#endregion Cluster specific

	#region Trace specific

	public const string STR_ActionName = "ActionName";
	public const string STR_Message = "Message";
	public const string STR_Severity = "Severity";
	public const string STR_Level = "Level";
	public const string STR_Document = "Document";
	public const string STR_TraceEvent = "TraceEvent";

	#endregion Trace specific

	#region Cluster Api

	public const string STR_SqlStatement = "SqlStatement";
	public const string STR_AdditionalInfoType = "AdditionalInfoType";
	public const string STR_RestRequestBody = "RestRequestBody";
	public const string STR_RequestId = "RequestId";
	public const string STR_RecordText = "RecordText";
	public const string STR_ErrorInfo = "ErrorInfo";
	public const string STR_ParentJobId = "ParentJobId";

	#endregion

	/// <summary>
	/// STR_SessionId sits outside every region.
	/// </summary>
	public const string STR_SessionId = "SessionId";

	#region Schedule specific

	public const string STR_ScheduledTask = "ScheduledTask";
	public const string STR_TenantSubdomain = "TenantSubdomain";
	public const string STR_ScheduleDepInfo = "ScheduleDepConfig";
	public const string STR_LastStarted = "LastStarted";
	public const string STR_NextRunTimer = "NextRunTimer";
    public const string STR_IsActive = "IsActive";
    public const string STR_FilePath = "FilePath";
    public const string STR_UncFilePath = "UncFilePath";
    public const string STR_Description = "Description";
    public const string STR_TraceFilePath = "TraceFilePath";
    public const string STR_TraceUncFilePath = "TraceUncFilePath";
    public const string STR_TraceLevel = "TraceLevel";
    public const string STR_ScheduleType = "ScheduleType";
	public const string STR_IsFile = "IsFile";
	public const string STR_DeploymentId = "DeploymentId";
	public const string STR_UpdatedBy = "UpdatedBy";
	public const string STR_CreatedBy = "CreatedBy";
	public const string STR_XmlData = "XmlData";
	public const string STR_LogFilePath = "LogFilePath";
	/// <summary>
	/// "Any Server" contains a space, unlike the other key texts in this region.
	/// </summary>
	public const string STR_Any_Server = "Any Server";
	public const string STR_IsCatalogScheduledJob = "IsCatalogScheduledJob";
	public const string STR_IsDisposable = "IsDisposable";

	#endregion Schedule specific

	#region Confugration File Db Info

	/// <summary>
	/// The text "CreateDtTm" equals STR_CreateDtTm's, despite the different name.
	/// </summary>
	public const string STR_Created_Date = "CreateDtTm";
	public const string STR_Sequence = "Sequence";
	public const string STR_CurrentValue = "CurrentValue";
	public const string STR_Agent = "Agent";
	public const string STR_Uri = "Uri";
	public const string STR_Port = "Port";
    public const string STR_FileDrop = "FileDrop";
    public const string STR_RealTime = "RealTime";
    public const string STR_Continuous = "Continuous";
    public const string STR_Temporal = "Temporal";
    public const string STR_AS2 = "AS2";
    public const string STR_LastMonitored = "LastMonitored";

	#endregion Confugration File Db Info

	#region Tenant Db Info

	/// <summary>
	/// This holds "AUser", not "User".
	/// </summary>
	public const string STR_User = "AUser";
	#endregion Tenant Db Info

    #region Server specific

    #region EntityUser

    public const string STR_FirstName = "FirstName";
	public const string STR_MiddleName = "MiddleName";
	public const string STR_LastName = "LastName";
	public const string STR_EntityId = "EntityId";
	public const string STR_IsEntityAdmin = "IsEntityAdmin";

	#endregion EntityUser

	public const string STR_BusinessEntity = "BusinessEntity";
	public const string STR_ContactName = "ContactName";
	public const string STR_Address = "Address";
	public const string STR_Email = "Email";
	public const string STR_Phone = "Phone";
	public const string STR_Fax = "Fax";
	public const string STR_Entity = "Entity";
	/// <summary>
	/// The texts differ from the names: STR_DestFlow holds "TargetFlow", STR_Flow holds "FlowText",
	/// STR_DestFlowId holds "TargetFlowId" and STR_MappingData holds "MappingText".
	/// </summary>
	public const string STR_DestFlow = "TargetFlow";
	public const string STR_Flow = "FlowText";
	public const string STR_SourceFileTypes = "SourceFileTypes";
	public const string STR_Mapping = "Mapping";
	public const string STR_DestFlowId = "TargetFlowId";
	public const string STR_MappingData = "MappingText";

	public const string STR_Submission = "Submission";
	public const string STR_FileType = "FileType";
	public const string STR_FileName = "FileName";
	public const string STR_MappingId = "MappingId";
	public const string STR_LastActionDtTm = "LastActionDtTm";
	public const string STR_SubmissionAction = "SubmissionAction";

	// extra column keys added to EntityFileFormats
	public const string STR_SubmissionId = "SubmissionId";
	public const string STR_Action = "Action";
	public const string STR_Errors = "Errors";
	/// <summary>
	/// STR_ResponseFile holds "OutputFile".
	/// </summary>
	public const string STR_ResponseFile = "OutputFile";

	#endregion Server Specific

	#region Server Repository

	public const string STR_FailoverHandler = "FailoverHandler";
	public const string STR_ServerHealthInfo = "ServerHealthInfo";
	public const string STR_LastCheckIn = "LastCheckIn";

	public const string STR_ServerEvent = "ServerEvent";

	public const string STR_ServerRequestQueue = "ServerRequestQueue";
	public const string STR_Dialect = "Dialect";
	public const string STR_Version = "Version";
	public const string STR_FullPath = "FullPath";

	#endregion Server Repository

	#region Server DB Constatns

	/// <summary>
	/// "sys" and "tables" are kept as two parts, unlike STR_InformationSchemaTables, which already
	/// holds the schema-qualified "information_schema.tables".
	/// </summary>
	public const string STR_SysTablesSchema = "sys";
	public const string STR_SysTablesName = "tables";
	public const string STR_InformationSchemaTables = "information_schema.tables";
	/// <summary>
	/// table_schema is the column of the standard information_schema.tables view that names a
	/// table's schema.
	/// </summary>
	public const string STR_TableSchema = "table_schema";
	public const string STR_Public= "public";

	#endregion Server Db Constants

	#region Server DB Constatns

	/// <summary>
	/// This second region titled Server DB Constatns drops the STR_ prefix. Its JobId,
	/// ScheduledTaskId, LastMonitored, ErrorInfo and SubmissionId repeat the texts of STR_
	/// constants above.
	/// </summary>
	public const string EventListenerId = "EventListenerId";
	public const string DroppedFilePath = "DroppedFilePath";
	public const string RenamedFilePath = "RenamedFilePath";
	public const string JobId = "JobId";
	public const string ScheduledTaskId = "ScheduledTaskId";
	public const string LastMonitored = "LastMonitored";
	public const string LastMonitoringServer = "LastMonitoringServer";
	public const string IsFileMissing = "IsFileMissing";
	public const string ErrorInfo = "ErrorInfo";
	public const string SubmissionId = "SubmissionId";

	#endregion Server Db Constatns

	#region Service Layer Constants

	public const string STR_ISACTIVE = "IsActive";
	public const string STR_DEPLOYMENTCONFIGID = "DeploymentConfigId";
	public const string STR_EndPointPath = "EndPointPath";
	public const string STR_RestMethod = "RestMethod";
	public const string STR_DEPLOYMENTID = "DeploymentId";
	/// <summary>
	/// This holds "DepFilePath".
	/// </summary>
	public const string STR_DEPILEPATH = "DepFilePath";
	public const string STR_RESTDEPINFO = "RestApiDepConfig";
    public const string STR_SHAREDCONNECTIONDEPINFO = "SharedConnectionsDepConfig";
    public const string STR_RESTENDPOINTS = "RestApiEndpoints";
    public const string STR_ServerSharedConnection = "ServerSharedConnection";
    public const string STR_DEPLOYMENT = "Deployment";

	#endregion Service Layer Constants

	#region Cluster Settings contants

	public const string STR_ClusterArchiveFilePath = "ClusterArchiveFilePath";
	public const string STR_ClusterConfigFilePath = "ClusterConfigFilePath";

	#endregion Cluster Settings Constants

	#region Shared Connection Table

	public const string STR_SharedConnectionName = "SharedConnectionName";
	public const string STR_SharedConnectionType = "SharedConnectionType";

	#endregion Shared Connection Table

	#region Event Constants

	public const string STR_EVENTDATA = "EventData";
	public const string STR_EVENTTRANSACTIONlOG = "EventTransactionLog";

	#region EventTransactionLog Constants

	/// <summary>
	/// STR_EVENTTRANSACTIONlOG_ID and STR_EVENTDATA_ID both hold "Id", giving each table its own
	/// name for the same column text.
	/// </summary>
	public const string STR_EVENTTRANSACTIONlOG_ID = "Id";
	public const string STR_EVENTDATA_ID = "Id";
	public const string STR_EVENTTRANSACTIONlOG_ServerName = "ServerName";
	public const string STR_EVENTTRANSACTIONlOG_Status = "Status";
	public const string STR_EVENTTRANSACTIONlOG_ErrorInfo = "ErrorInfo";
	public const string STR_EVENTTRANSACTIONlOG_DurationMiliseconds= "DurationMiliseconds";
	public const string STR_EVENTTRANSACTIONlOG_SubscriberId = "SubscriberId";
	public const string STR_EVENTTRANSACTIONlOG_Method = "Method";
	public const string STR_EVENTTRANSACTIONlOG_Url = "Url";
	public const string STR_EVENTTRANSACTIONlOG_ContentType = "ContentType";
	public const string STR_EVENTTRANSACTIONlOG_RequestIP = "RequestIP";


	public const string STR_EVENTDATA_CreateDtTm= "CreateDtTm";
	public const string STR_EVENTTRANSACTIONlOG_CreateDtTm = "CreateDtTm";
	public const string STR_EVENTTRANSACTIONlOG_EventDataId = "EventDataId";

	#endregion EventTransactionLog Constants

	public const string STR_EVENTQUEUE = "EventQueue ";

	#region EventQueue Constants

	/// <summary>
	/// The text is "CallbackUrl" with a lower-case b, unlike the constant's name, which matters for
	/// case-sensitive key lookups.
	/// </summary>
	public const string STR_EVENTQUEUE_CallBackUrl = "CallbackUrl";
	public const string STR_EVENTTRANSACTIONlOG_JobID = "JobId";
	public const string STR_EVENTQUEUE_PROCESSDTM = "ProcessDtTm";

	#endregion EventQueue Constants

	public const string STR_EVENTListener_EventListenerId = "EventListenerId";
	public const string STR_EVENTListener_Value = "Value";

	public const string STREVENTLISTENER = "EventListener";

	#region EventListener Constants

	public const string STREVENTLISTENER_Name = "Name";
	public const string STREVENTLISTENER_CreateDtTm = "CreateDtTm";
	public const string STREVENTLISTENER_UpdateDtTm = "UpdateDtTm";
	public const string STREVENTLISTENER_EventType = "EventType";
	public const string STREVENTLISTENER_ActionFilePath = "ActionFilePath";
	public const string STREVENTLISTENER_Resource = "Resource";
	public const string STREVENTLISTENER_Method = "Method";
	public const string STREVENTLISTENER_ReturnsNothing = "ReturnsNothing";
	public const string STREVENTLISTENER_IsActive = "IsActive";
	public const string STREVENTLISTENER_ID = "Id";

	#endregion  EventListener Constants

	/// <summary>
	/// These subscriber column keys use the STREVENTSUBCRIBER_ prefix, while the table-name
	/// constant STREventSubscriber follows them.
	/// </summary>
	public const string STREVENTSUBCRIBER_ID = "Id";
	public const string STREVENTSUBCRIBER_EventListenerId = "EventListenerId";
	public const string STREVENTSUBCRIBER_UpdateDtTm = "UpdateDtTm";
	public const string STREVENTSUBCRIBER_IsActive = "IsActive";

	public const string STREventSubscriber= "EventSubscriber";
	public const string STREventSubscriber_FlowFilePath = "FlowFilePath";
	public const string STR_EVENTQUEUE_Status = "Status";

	#endregion Event Constants

	#region Deployment Constants

	public const string DeploymentErrorInfo = "ErrorInfo";

    #endregion Deployment Constants

    #region MonitoringInfo Constants
    public const string Request = "Request";
    public const string ApiLogs = "ApiLogs";
    public const string LogWriterTransaction = "LogWriterTransaction";
    public const string ApiPublishingTrace = "ApiPublishingTrace";
    public const string RtTraceWriterTransaction = "RtTraceWriterTransaction";

    /// <summary>
    /// Id and Name repeat the texts of STR_Id and STR_Name.
    /// </summary>
    public const string Id = "Id";
    public const string LogId = "LogId";
    public const string Tab2 = "Tab2";
    public const string Prefix = "Prefix";
    public const string Name = "Name";
    public const string RequestLogs = "RequestLogs";
    public const string StrRequestProcessingType = "RequestProcessingType";
    /// <summary>
    /// This constant holds the same text as STR_SHAREDCONNECTIONDEPINFO.
    /// </summary>
    public const string STR_SHAREDCONNECTIONINFO = "SharedConnectionsDepConfig";
    public const string ProcessingServiceName = "ProcessingServiceName";
    public const string ProcessingNULLServer = "ProcessingNULLServer";
    public const string Tab = "Tab";
    public const string Tab1 = "Tab1";
	public const string RequiresNoAuth = "RequiresNoAuth";

	public const string AIPROMPTINFO = "AiPromptInfo";
    /// <summary>
    /// TenantInfo holds "Tenant", not "TenantInfo".
    /// </summary>
    public const string TenantInfo = "Tenant";

	#endregion MonitoringInfo Constants

	#region ScheduleDetails Constants
	public const string STR_ScheduleDetails = "ScheduleDetails";
	#endregion ScheduleDetails Constants

}

#endregion RepNames enum

#region RequestContentType enum

public enum RequestContentType
{
    /// <summary>
    /// All = 0 is the default and has no description. The other members carry media-type strings,
    /// for example "application/text" on TextContentType.
    /// </summary>
    All,
    [EnumDescription("application/json")]
    JsonContentType,
    [EnumDescription("application/text")]
    TextContentType,
    [EnumDescription("application/xml")]
    XmlContentType,
    [EnumDescription("application/x-www-form-urlencoded")]
    ApplicationFormContentType,
}

#endregion RequestContentType enum

#region RequestQueueType Enum
public enum RequestQueueType
{
    /// <summary>
    /// InMemory = 0 is the default.
    /// </summary>
    InMemory = 0,
    ClusterDb = 1,
}
#endregion RequestQueueType Enum

#region ResponseBodyLayout enum

public enum ResponseBodyLayout
{
    /// <summary>
    /// Explicit values 0 and 1 keep stored numbers fixed regardless of member order.
    /// </summary>
    [EnumDescription("Body Text")]
    BodyText = 0,
    [EnumDescription("JSON Layout")]
    JsonLayout = 1,
}
#endregion ResponseBodyLayout enum

#region ResourceNodeType enum

public enum ResourceNodeType
{
    /// <summary>
    /// RootNode = 0 is the default.
    /// </summary>
    RootNode,
    PathNode,
    MethodNode
}

#endregion ResourceNodeType enum

#region RestApiClientProjectFolders Enum

public enum RestApiClientProjectFolders
{
	/// <summary>
	/// The descriptions "APIs" and "Shared Connections" differ from the identifiers.
	/// </summary>
	[EnumDescription("APIs")]
	RestApis,
	[EnumDescription("Shared Connections")]
	SharedConnections,
}

#endregion RestApiClientProjectFolders Enum

#region RestApiProjectFolders Enum

public enum RestApiProjectFolders
{
    // ReSharper disable once InconsistentNaming
    [EnumDescription("Deployment APIs")]
    RestDeploymentApis,
    /// <summary>
    /// DeploymentConfiigs, TestFlow and CRUD carry IgnoreInProject, so RestDeploymentApis is the
    /// one member without it. CRUD also has no description.
    /// </summary>
    [IgnoreInProject]
    [EnumDescription("Deployment Configs")]
    DeploymentConfiigs,
    [IgnoreInProject]
    [EnumDescription("API Test Flows")]
    TestFlow,
    [IgnoreInProject]
    CRUD,
}

#endregion RestApiProjectFolders Enum

#region RestFormatType Enum

public enum RestFormatType
{
	/// <summary>
	/// None = 0 is the default. Json to Multipart take 1 to 7, and GraphQL takes 8 with no
	/// description.
	/// </summary>
	None,
	[EnumDescription("application/json")]
	Json,
	[EnumDescription("application/xml")]
	Xml,
	[EnumDescription("text/plain")]
	Text,
	[EnumDescription("application/javascript")]
	Javascript,
	[EnumDescription("text/html")]
	Html,
	[EnumDescription("application/x-www-form-urlencoded")]
	Urlencoded,
	[EnumDescription("multipart/form-data")]
	Multipart,
	GraphQL,
	/// <summary>
	/// Binary is set explicitly to 10, so the value 9 has no name.
	/// </summary>
	[EnumDescription("Binary")]Binary = 10
}
#endregion RestFormatType

#region RestMethod Enum

public enum RestMethod
{
	/// <summary>
	/// Get is first and takes 0, so an unassigned RestMethod reads as Get, not None (1). TRACE
	/// prints in upper case.
	/// </summary>
	Get,
	None,
	Put,
	Post,
	Delete,
	Patch,
	TRACE,
}

#endregion RestMethod

#region RestPaginationPattern enum

public enum RestPaginationPattern
{
    /// <summary>
    /// Offset = 0 is the default; None is 4 and HttpLink is 5.
    /// </summary>
    [EnumDescription("Offset")]
    Offset,
    [EnumDescription("Next URL")]
    NextUrl,
    [EnumDescription("Cursor")]
    Cursor,
    [EnumDescription("Page Number")]
    PageNumber,
    [EnumDescription("None")]
    None,
    [EnumDescription("HttpLink")]HttpLink
}

#endregion RestPaginationPattern enum

#region RestParameterLocationType Enum

/// <summary>
/// EnumDefaultValue names Query (2), while default(RestParameterLocationType) is still None = 0 at
/// the language level.
/// </summary>
[Flags]
[EnumDefaultValue(RestParameterLocationType.Query)]
public enum RestParameterLocationType
{
	None = 0,
	/// <summary>
	/// Url is bit 1, and its description "URI" differs from the identifier.
	/// </summary>
	[EnumDescription("URI")]
	Url = 1 << 0,
	/// <summary>
	/// Query | Body is 6 and Header is 16. Path at 32 continues the sequence as 1 &lt;&lt; 5.
	/// </summary>
	Query = 1 << 1,
	Body = 1 << 2,
	Cookie = 1 << 3,
	Header = 1 << 4,
	Path = 32,
	QueryString = 64,
	PathVariable = 128,
	UrlSegmentParam = 256,
	Undefined = 512,
	URLQuery = 1024,
	RouteSegment = 2048,
	Route = 4096,
	Params = 8192,
	MessageBody = 16384,
	HttpHeader = 32768,
	HeaderParam = 65536,
	FormUrlEncoded = 131072,
	FormData = 262144,
	Form = 524288,
	FileAttachment = 1048576,
	File = 2097152,
	Field = 4194304,
	/// <summary>
	/// AdvancedBody (1 &lt;&lt; 23 = 8388608) up to ResponseHeaders (1 &lt;&lt; 29 = 536870912) are
	/// single bits, so any combination stays a positive int.
	/// </summary>
	AdvancedBody = 1 << 23,
	Headers = 1 << 24,
	Placeholder = 1 << 25,
	QueryParam = 1 << 26,
	ReadOnly = 1 << 27,
	ResponseBody = 1 << 28,
	ResponseHeaders = 1 << 29,
}

#endregion RestParameterLocationType

#region RestParamDefaultScope enum

public enum RestParamDefaultScope
{
    /// <summary>
    /// CurrentNode = 0 is the default.
    /// </summary>
    CurrentNode,
    CurrentAndDescendentNodes,
}
#endregion RestParamDefaultScope enum

#region RowStatus enum

public enum RowStatus
{
    /// <summary>
    /// OK = 0 is the default.
    /// </summary>
    OK,
    Failed,
    SchemaViolation,
    NoRowsInserted,
}

#endregion RowStatus enum

#region RunPerHourType enum

public enum RunPerHourType
{
    /// <summary>
    /// Once = 0 is the default.
    /// </summary>
    Once,
    EveryNMinute,
    EveryNHour,
}
#endregion RunPerHourType enum

#region S3IntegrityProtectionType Enum

public enum S3IntegrityProtectionType
{
    /// <summary>
    /// None = 0 is the default.
    /// </summary>
    None,
    Basic,
    Extended
}

#endregion

#region SampleSizeType enum

public enum SampleSizeType
{
	/// <summary>
	/// NoSampling = 0 is the default, with Percent at 1 and Count at 2.
	/// </summary>
	NoSampling = 0,
	Percent = 1,
	Count = 2,
}
#endregion SampleSizeType enum

using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

/// <summary>
/// Represents a security node type used to manage security nodes
/// </summary>
public enum SecurityNodeType : int
{
    UsersNode,

    UsersSubNode,

    RoleNode,

    RolesSubNode,

    APIProductNode,

    APIProductSubNode,
}

public enum SecurableResourceType
{
    Url,
    REST,
    Connection,
    Catalog,
    Cmd,
    VDb,
    All,
    ResourceDescriptions,
    Agent,
    ServiceResource,
    File,
    Server,
    SolutionExplorerFolder,
    Token,
    Uri
}

/// <summary>
/// Type of a job.
/// </summary>
public enum ServerJobType
{
    Unknown,
    Transfer,
    TransferProfile,

    /// <summary>
    /// Job representing an AI-Flow
    /// </summary>
    AiFlow,

    /// <summary>
    /// Job representing an AI-Tool flow which is sort of a subflow within a parent AI-Flow job
    /// </summary>
    AiToolFlow,

    /// <summary>
    /// Job representing a tool call from an AI agent in a chat session
    /// </summary>
    AiAgentToolCall,
    DeployedAiFlow,
    BatchedAiFlow,
    TransferBatch,
    TransferBatchProfile,
    DbBatch,
    Dataflow,
    APIflow,
    Workflow,
    ReportMiningExport,
    RestTestCase,
    DataPrep,

    /// <summary>
    /// The description attribute supplies the display text for this member; members without one
    /// have to fall back to some other label source.
    /// </summary>
    [EnumDescription("Async Endpoint Request")]
    EndpointRequestAsync,
    BackgroundTask,
    DataflowPreview,
    Flow,
    RunTimeDataflow,
    RDataflow,
    Job,
    AiWorkflow,
    AiFileProcessing,
    WorkflowCollector,
    WebService,
    UnstructuredDataflow,
    SpreadsheetDataflow,
    RTEventDataflow,
    ModelBasedDataflow,
    GenericJob,
    FixedLayoutDataflow,
    EndpointHttpRequestD365,
    DataFeedJob,
    BatchWorkflowJob,
    AiToolBatch,
    AiTableJob,
    AiChat,
}

/// <summary>
/// Status of monitored and/or controlled server.
/// </summary>
public enum ServerMonitoringStatus
{
    NotReachable,
    Running,
    ScheduledPaused,
    UserPaused,
    RepositoryUnavailable,
    ComponentsWithErrors,

    /// <summary>
    /// Indicates a controlled shutdown with at least one component still running
    /// </summary>
    SafeShutdownInProgress,

    /// <summary>
    /// Indicates a controlled shutdown when all components were already terminated (gracefully)
    /// </summary>
    ServerShutdownComplete,
    Disconnected,
    Processing,
    Blocked,
    NotLicensedOrInactive,
    CacheStorageError,
    DatabaseConnectionError,
    DbConnectionProblem,
    LicenseError,
    NotMonitored,
    RemotingError,
    ServiceStopped,
    Stopped,
    StorageError,
    UnknownError,
    VectorDbConnectionProblem,
    WindowsServiceStarting,
    WindowsServiceStopped,
    WindowsServiceStopping,
    WindowsServiceUnhandledException
}

/// <summary>
/// Subset of <see cref="ServerJobStatus"/> representing event types to be recorded in Server Events Log.
/// </summary>
public enum ServerEventType
{
    // server
    ServerStarted,
    ServerTerminating,
    ServerLogPurged,
    FileUploadDownloadDirectoryPurged,
    AsyncRequestsPurged,
    JobDetailsDeletedByUser,

    // component
    ComponentStarted,
    ComponentTerminated,
    ComponentPaused,

    // job
    JobQueued,
    RerunJobQueued,
    ResumeJobQueued,
    JobStarted,
    JobFailedToStart,
    JobCompletedSuccessfully,
    JobTerminatedByUser,
    JobTerminatedDueToError,

    ServerProfileModified,
    ServerProfileDeleted,
    ServerConnectionPropertiesModified,
    ClusterSettingsModified,
    ErrorPurgingLog,
    Error
}

/// <summary>
/// Values are single bits, so severities can be ORed into a mask, e.g. Info | Error = 0x05. All is
/// its own bit (0x08) rather than the union 0x07, so a mask containing All does not by itself test
/// positive for Info, Warning or Error.
/// </summary>
[Flags]
public enum ServerEventSeverity
{
    Info = 0x01,
    Warning = 0x02,
    Error = 0x04,
    All = 0x08,
    Debug = 16,
    Fatal = 0x200,
    System = 0x400
}

/// <summary>
/// This is the complete list of all components of Server service.
/// Component info stored in the component registry must duplicate these values.
/// </summary>
public enum ServerComponentTypes
{
    /// <summary>
    /// All is pinned to 0 and every later member counts up from it, so JobManager is 1 and each
    /// component's number comes from its position. The component registry has to hold these same
    /// values, which means new members belong at the end.
    /// </summary>
    All = 0,

    JobManager,

    ScheduledJobManager,

    Scheduler,

    FileDropListener,

    FileDropListenerMultitenant,

    DroppedFileProcessor,

    EndpointManager,

    EndpointManagerMultitenant,

    RequestProcessor,

    ServerHealthMonitor,
    
    FailoverProcessor,

    ConfigUiSupport,

    InProcJobManager,

    PreviewJobManager,

    ClientHealthManager,

    PortalManager,

    DbAgent,

    ResourceMonitor,

    VirtualDataModel,

    Authorization,

    APIServiceAgent,

    Analytics,

    Connections,

    LineageManager,

    DbItemCache,

    ProjectDeployment,

    PurgeManager,

    SingleJobManager,

    ResourceCatalog,

    PythonManager,

    AiProcessManager,

    PythonServerMonitor,

    McpServer,
    
    As2Manager,

    CapiManager,

    /// <summary>
    /// This name also appears in ServerJobType; the two enums are separate types, so their values
    /// are unrelated.
    /// </summary>
    AiToolFlow,
    ResourceCatalogAutoAdder,
    DataQuality,
    WebChat,
    ScheduledTaskWatcher,
    RtEventListenerManager,
    RealTimeChannel,
    RTEventSubscriberManager,
    Other,
    GrpcCommunicationService,
    DevServer,
    DeploymentManager,
    ConnectionArtifactExtractor,
    CatalogManager,
    AiServer,
    AiAgent,
}

/// <summary>
/// Represents the type of server component. Usually, a physical server will have one or more
/// of the following defined in its Node Type property.
/// </summary>
public enum ServerComponentGroupType
{
    /// <summary>
    /// None. Only Per Blades is assigned to the None group.
    /// </summary>
    None = 0,

    /// <summary>
    /// Every group has an explicit number, so the members can be reordered without changing stored
    /// values. All (9) is a value of its own and not a combination of the others.
    /// </summary>
    Inproc = 1,

    /// <summary>
    /// Consists of components processing requests from enterprise clients: ASERVICE-584
    /// </summary>
    InprolorlaVia = 2,

    /// <summary>
    /// This is the list of permanent service components: those that cannot be started and terminated dynamically.
    /// Each component type added to this group must also be added to ServerComponentTypes
    /// </summary>
    Service = 3,

    /// <summary>
    /// This tag is added by the service until server component group type is defined: ASERVICE-584
    /// </summary>
    Default = 4,

    /// <summary>
    /// This tag is added by the service manager when there's a need for single job executive type: ASERVICE-946
    /// </summary>
    SingleJobExecutive = 5,

    /// <summary>
    ///  This flag indicates the computing node has the capacity to host workers for distributed ETL
    /// </summary>
    Worker = 6,

    AiService = 7,

    Scheduler = 8,

    /// <summary>
    /// This is primarily for security purposes
    /// </summary>
    All = 9,
    Agent = 10,
    Publishing = 12
}

/// <summary>
/// Represents server component status
/// </summary>
public enum ServerComponentStatus
{
    Active,
    NotStarted,
    Paused,
    TerminatedDueToError,
    /// <summary>
    /// The component is not available on this server and will not run.
    /// </summary>
    Closed,

    // Other names under which callers refer to the states above.
}

public enum ServerConnectionStatus
{
    /// <summary>
    /// Server and client are connected
    /// </summary>
    Connected,

    /// <summary>
    /// Server and client are disconnected
    /// </summary>
    Disconnected,
    NotTested
}

/// <summary>
/// Represents the running statuses of the server
/// </summary>
public enum ServerStatus
{
    /// <summary>
    /// Status unknown.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Server is running.
    /// </summary>
    Running = 1,

    /// <summary>
    /// Server could be unexpectedly terminated.
    /// </summary>
    PresumedFailed = 2,

    /// <summary>
    /// Server has stopped running.
    /// </summary>
    NotRunning = 3,
}

/// <summary>
/// This operation doesn't require any additional data
/// </summary>
public enum ServerRequestType
{
    None,
    MonitoringInfo,
    JobTermination,
    SafeServerShutdown,
    ServerRestart,
    ServerPause,
    ServerResume,
    PullJob,
}

/// <summary>
/// Stores server statuses including error.
/// </summary>
public enum ServerStatusEvent
{
    /// <summary>
    /// No event.
    /// </summary>
    None = 0x0,
    /// <summary>
    /// The values are powers of two, like flags, but the enum has no Flags attribute. Combined
    /// values such as Startup | Error (0x5) are still legal, but they will print as a number rather
    /// than as member names.
    /// </summary>
    Startup = 0x1,
    Termination = 0x2,
    Error = 0x4
}

/// <summary>
/// Authentication type used for SFTP connections.
/// </summary>
public enum SftpAuthType
{
    /// <summary>
    /// The explicit numbers keep each authentication type stable even if the members are reordered.
    /// The description text is the label meant for display.
    /// </summary>
    [EnumDescription("Name and Password")]
    NamePassword = 0,

    [EnumDescription("Private Key")]
    PrivateKey = 1,

    [EnumDescription("X509 Certificate")]
    X509Cert = 2
}

public enum SignType
{
    /// <summary>
    ///  No signing was done.
    /// </summary>
    None = 0,

    /// <summary>
    /// None (0) means no signing step was performed at all. That is a different case from Unsigned
    /// (2), so do not fold the two together.
    /// </summary>
    Signed = 1,

    Unsigned = 2
}

/// <summary>
/// Represents the type of shared resource e.g. Source, Source lookup, Source filter, SQL/OLE/OLAP DB connection.
/// </summary>
public enum SharedItemType
{
    /// <summary>
    /// The space before each comma is only whitespace and has no effect on the values. Unknown is
    /// 0, so it is what an uninitialised field of this type holds.
    /// </summary>
    Unknown,
    Source ,
    Lookup ,
    Connection ,
    FilteredSource,
    SharedTransformation,
}

/// <summary>
/// Represents location of the type of shared resource e.g. Project or Repository.
/// </summary>
public enum SharedSourceLocation
{
    Unknown,
    Project,
    Repository,
    Server
}

/// <summary>
/// Represents whether it sorting will be in ASC or DESC.
/// </summary>
public enum SortOrder
{
    /// <summary>
    /// None is last, so it equals 2; default(SortOrder) is Ascending and not None.
    /// </summary>
    Ascending,
    Descending,
    None,
}

/// <summary>
/// NoAction is explicitly 0, so it is the default. The members after it follow on implicitly from 1
/// to 6 in the order declared.
/// </summary>
public enum SourceFileAction
{
    /// <summary>
    /// No action is performed on source file.
    /// </summary>
    NoAction = 0,

    /// <summary>
    /// Rename source file appending the job id.
    /// </summary>
    RenameFileAppendJobId,

    /// <summary>
    /// Rename source file appending date time.
    /// </summary>
    RenameFileAppendDateTime,

    /// <summary>
    /// Delete source file command.
    /// </summary>
    DeleteFile,

    /// <summary>
    /// Move source file from the staging directory to the failure directory.
    /// </summary>
    MoveFile,

    /// <summary>
    /// Move source file from the staging directory to the target directory.
    /// </summary>
    MoveAndRenameFileAppendJobId,

    /// <summary>
    /// Move source file from the staging directory to the backup directory and append date time.
    /// </summary>
    MoveAndRenameFileAppendDateTime,
}

public enum SqlAnywhereActionEnums
{
    /// <summary>
    /// The member names do not always match their descriptions. For example, the Start_Connect...
    /// members read "Start and connect", so use the description attribute as the label and keep the
    /// names as they are.
    /// </summary>
    [EnumDescription("Connect to a running database on this computer")]
    Connect_to_a_Running_DB_This_Computer,

    [EnumDescription("Connect to a running database on another computer")]
    Connect_to_a_Running_DB_Another_Computer,

    [EnumDescription("Connect to a running database in a cloud")]
    Connect_to_a_Running_DB_in_Cloud,

    [EnumDescription("Start and connect to a database on this computer")]
    Start_Connect_to_a_Running_DB_This_Computer,

    [EnumDescription("Start and connect to a database on another computer")]
    Start_Connect_to_a_Running_DB_Another_Computer,
}

/// <summary>
/// Specifies type of table valued expression - CROSS APPLY or OUTER APPLY.
/// </summary>
public enum SqlApplyType
{
    /// <summary>
    /// Represents CROSS APPLY.
    /// </summary>
    Cross,

    /// <summary>
    /// Represents OUTER APPLY.
    /// </summary>
    Outer,
}

/// <summary>
/// Represents binary operator type.
/// </summary>
public enum SqlBinaryOperatorType
{
    /// <summary>
    /// Equality operator.
    /// </summary>
    Equal,

    /// <summary>
    /// Less than operator.
    /// </summary>
    LessThan,

    /// <summary>
    /// Less than or equal to operator.
    /// </summary>
    LessThanOrEqual,

    /// <summary>
    /// Greater than operator.
    /// </summary>
    GreaterThan,

    /// <summary>
    /// Greater than or equal to operator.
    /// </summary>
    GreaterThanEqual,

    /// <summary>
    /// Not equal to operator.
    /// </summary>
    NotEqual,

    /// <summary>
    /// Is operator.
    /// </summary>
    Is,

    /// <summary>
    /// Is not operator.
    /// </summary>
    IsNot,

    /// <summary>
    /// IN operator.
    /// </summary>
    In,

    /// <summary>
    /// NOT IN operator.
    /// </summary>
    NotIn,

    /// <summary>
    /// EXISTS operator.
    /// </summary>
    Exists,

    /// <summary>
    /// NOT EXISTS operator.
    /// </summary>
    NotExists,

    /// <summary>
    /// BETEWEEN operator.
    /// </summary>
    Between,

    /// <summary>
    /// Multiplication operator.
    /// </summary>
    Multiply,

    /// <summary>
    /// Division operator.
    /// </summary>
    Divide,

    /// <summary>
    /// Modulo operator.
    /// </summary>
    Modulo,

    /// <summary>
    /// Addition operator.
    /// </summary>
    Plus,

    /// <summary>
    /// Subtraction operator.
    /// </summary>
    Minus,

    /// <summary>
    /// LIKE operator.
    /// </summary>
    Like,

    /// <summary>
    /// NOT LIKE operator.
    /// </summary>
    NotLike,

    /// <summary>
    /// AND operator.
    /// </summary>
    And,

    /// <summary>
    /// OR operator.
    /// </summary>
    Or,

    /// <summary>
    /// DURING operator.
    /// </summary>
    During,

    /// <summary>
    /// AS operator.
    /// </summary>
    As,

    /// <summary>
    /// CONCATENATE (||) operator.
    /// </summary>
    Concatenate,
    
    /// <summary>
    /// Unknown operator.
    /// </summary>
    Unknown,
    
    /// <summary>
    /// Cosine similarity operator.
    /// </summary>
    Similar,

    CosineSimilar,
    
    /// <summary>
    /// Euclidian distance operator.
    /// </summary>
    EuclideanDistance,
    
    /// <summary>
    /// Negative Inner Product operator.
    /// </summary>
    NegativeInnerProduct,
    
    /// <summary>
    /// L2 distance operator.
    /// </summary>
    L2Distance,
    
    /// <summary>
    /// MATCH operator.
    /// </summary>
    Match,
    EqualStrings,
    EqualIgnoreCase,
    StringEqual,
    NotLessThanEqual,
    NotGreaterThanEqual,
    MoreThan,
    LessThenEqual,
    LessThanEqualTo,
    LargerThanOrEqual,
    GreaterThanEqualTo,
    DotSimilarTo,
    AndString,
}

/// <summary>
/// Specifies where comment should be displayed with respect ro SQL statement.
/// </summary>
public enum SqlCommentPosition
{
    /// <summary>
    /// Comment should be placed before SQL statement.
    /// </summary>
    Before,

    /// <summary>
    /// Comment should be placed after SQL statement.
    /// </summary>
    After,
}

/// <summary>
/// Specifies SQL comment style.
/// </summary>
public enum SqlCommentStyle
{
    /// <summary>
    /// Two dashes (--) style.
    /// </summary>
    TwoDashes,

    /// <summary>
    /// Two slashes (//) sytle.
    /// </summary>
    TwoSlashes,

    /// <summary>
    /// Slash star (/* */) style.
    /// </summary>
    SlashStar,
}

/// <summary>
/// Specifies the set of actions that can be taken following an ON CONFLICT clause.
/// </summary>
public enum SqlConflictAction
{
    /// <summary>
    /// DO NOTHING.
    /// </summary>
    DoNothing,

    /// <summary>
    /// DO UPDATE.
    /// </summary>
    DoUpdate,
}

public enum SqlJoinType
{
    Inner,
    LeftOuter,
    RightOuter,
    FullOuter,
    Cross,
}

/// <summary>
/// Represents unary operator type.
/// </summary>
public enum SqlUnaryOperatorType
{
    /// <summary>
    /// Negation operator.
    /// </summary>
    Minus,

    /// <summary>
    /// Unary plus operator.
    /// </summary>
    Plus,

    /// <summary>
    /// NOT operator.
    /// </summary>
    Not,

    /// <summary>
    /// Unknown operator.
    /// </summary>
    Unknown,
}

public enum StagingProviders
{
    /// <summary>
    /// The description strings are the names shown to users; the member names act as identifiers.
    /// </summary>
    [EnumDescription("None")]
    None,

    [EnumDescription("Amazon S3 Bucket")]
    AmazonS3Bucket,

    [EnumDescription("Microsoft Azure Blob Storage")]
    MicrosoftAzureBlobStorage
}

public enum StatisticalTestMode
{
    /// <summary>
    /// None is declared last, so it equals 2 and is not the default; default(StatisticalTestMode)
    /// is DataTesting.
    /// </summary>
    DataTesting,

    ModelTesting,

    None,
    NonStatisticalTest,
}

/// <summary>
/// Represents the SCD Flow File type
/// </summary>
public enum StreamType
{
    Text,
    File,
    Mixed
}


/// <summary>
/// Specifies in which to use a qualifier in insert and update statements
/// </summary>
public enum StringQualifierForInsertAndUpdateStatements
{
    /// <summary>
    /// Use single quotes
    /// </summary>
    SingleQuotes,

    /// <summary>
    /// Use double quotes
    /// </summary>
    DoubleQuotes,

    /// <summary>
    /// Use pound signs
    /// </summary>
    PoundSign
}
/// <summary>
/// Enum representing the different Slowly Changing Dimension (SCD) types that can be assigned to a field.
/// SCD fields determine how the system handles historical data when changes occur in dimension tables.
/// </summary>
public enum ScdFieldType
{
    /// <summary>
    /// Indicates that the field is not used in the SCD process.
    /// </summary>
    [Display(Name = "Insert only")]
    [EnumDescription("Insert only")]
    NotUsed = 0,

    /// <summary>
    /// Identifies the field as an attribute of the dimension.
    /// </summary>
    [Display(Name = "Attribute")]
    [EnumDescription("Attribute")]
    Attribute,
    
    /// <summary>
    /// Identifies the field as a business key, which uniquely identifies records in the source system.
    /// </summary>
    [Display(Name = "Business key")]
    [EnumDescription("Business key")]
    BusinessKey,
    
    /// <summary>
    /// Indicates that the field should be updated directly without preserving historical records (Slowly Changing Dimension Type 1).
    /// </summary>
    [Display(Name = "SCD1 - Update")]
    [EnumDescription("SCD1 - Update")]
    Scd1,
    
    /// <summary>
    /// Marks a field that updates only the current record, preserving prior values for reporting purposes.
    /// </summary>
    [Display(Name = "SCD1 - Update current record")]
    [EnumDescription("SCD1 - Update current record")]
    Scd1Current,

    /// <summary>
    /// Identifies a field that updates the current record and inserts a new record to preserve history (Slowly Changing Dimension Type 2).
    /// </summary>
    [Display(Name = "SCD2 - Update and insert")]
    [EnumDescription("SCD2 - Update and insert")]
    Scd2,
    
    /// <summary>
    /// Identifies fields that should not be updated under any circumstances.
    /// </summary>
    [Display(Name = "Update not allowed")]
    [EnumDescription("Update not allowed")]
    NoUpdate,
    
    /// <summary>
    /// Identifies a field that indicates whether a record is currently active or inactive.
    /// </summary>
    [Display(Name = "Current record designator")]
    [EnumDescription("Current record designator")]
    WhetherActive,
    
    /// <summary>
    /// Marked as the primary key for the dimension.
    /// </summary>
    [Display(Name = "Surrogate key")]
    [EnumDescription("Surrogate key")]
    SurrogateKey,
    
    /// <summary>
    /// Indicates the field that should store the effective date of the record.
    /// </summary>
    [Display(Name = "Effective date")]
    [EnumDescription("Effective date")]
    EffectiveDate,
    
    /// <summary>
    /// Indicates the field that should store the effective date of the record with initial value.
    /// </summary>
    [Display(Name = "Effective date with initial value")]
    [EnumDescription("Effective date with initial value")]
    EffectiveDateWithDefault,
    
    /// <summary>
    /// Indicates the field that should store the expiration date of the record
    /// </summary>
    [Display(Name = "Expiration date")]
    [EnumDescription("Expiration date")]
    ExpirationDate,
    
    /// <summary>
    /// Used for designating fields in the target table related to record creation.
    /// </summary>
    [Display(Name = "Audit - Created")]
    [EnumDescription("Audit - Created")]
    CreateDtTm,
    
    /// <summary>
    /// Used for designating fields in the target table related to record last update date-time.
    /// </summary>
    [Display(Name = "Audit - Last changed")]
    [EnumDescription("Audit - Last changed")]
    UpdateDtTm,
    
    /// <summary>
    /// Used for designating fields in the target table related to record SCD1 change date-time.
    /// </summary>
    [Display(Name = "Audit - SCD1 change")]
    [EnumDescription("Audit - SCD1 change")]
    Scd1Change,
    
    /// <summary>
    /// Used for designating fields in the target table related to record SCD2 change date-time.
    /// </summary>
    [Display(Name = "Audit - SCD2 change")]
    [EnumDescription("Audit - SCD2 change")]
    Scd2Change,

    /// <summary>
    /// Indicates the field stores the version number for historical tracking.
    /// </summary>
    [Display(Name = "Version number")]
    [EnumDescription("Version number")]
    VersionNumber,

    /// <summary>
    /// Indicates the field stores the previous surrogate key.
    /// </summary>
    [Display(Name = "Previous surrogate key")]
    [EnumDescription("Previous surrogate key")]
    PreviousSurrogateKey,
    
    /// <summary>
    /// Indicates that the field should store the current value of the record (Slowly Changing Dimension Type 3).
    /// </summary>
    [Display(Name = "SCD3 - Current value")]
    [EnumDescription("SCD3 - Current value")]
    Scd3Current,
    
    /// <summary>
    /// Indicates that the field should store the original/orginal/previous value of the record (Slowly Changing Dimension Type 3).
    /// </summary>
    [Display(Name = "SCD3 - Previous value")]
    [EnumDescription("SCD3 - Previous value")]
    Scd3Original,
    
    /// <summary>
    /// Indicates that the field should store the current value of the record (Slowly Changing Dimension Type 6).
    /// </summary>
    [Display(Name = "SCD6 - Current value")]
    [EnumDescription("SCD6 - Current value")]
    Scd6Current,
    
    /// <summary>
    /// Indicates that the field should store the previous/original/orginal value of the record (Slowly Changing Dimension Type 6).
    /// </summary>
    [Display(Name = "SCD6 - Historical value")]
    [EnumDescription("SCD6 - Historical value")]
    Scd6Previous,
    
    /// <summary>
    /// Dummy value at NULL source version value.
    /// This handles potential interruptions due to NULL source version numbers, ensuring dataflow isn't broken.
    /// </summary>
    [Display(Name = "Unknown")]
    [EnumDescription("Unknown")]
    Unknown,
    
    /// <summary>
    /// Placeholder for cases when the source version value doesn't match the SCD dimension's latest value.
    /// </summary>
    [Display(Name = "Placeholder dimension")]
    [EnumDescription("Placeholder dimension")]
    PlaceHolderDimension,
    
    /// <summary>
    /// Load Date Time indicator for a Data Vault 2.0 Hub table
    /// </summary>
    [Display(Name = "Load Date Time")]
    [EnumDescription("Load Date Time")]
    LoadDateTime,
    
    /// <summary>
    /// Load Data Source indicator for a Data Vault 2.0 Hub table
    /// </summary>
    [Display(Name = "Load Data Source")]
    [EnumDescription("Load Data Source")]
    LoadDataSource,
    
    /// <summary>
    /// Primary Hash key indicator
    /// </summary>
    [Display(Name = "Primary Hash")]
    [EnumDescription("Primary Hash")]
    HashSurrogateKey,
    
    /// <summary>
    /// Record Hash indicator for a Data Vault 2.0 Satellite table
    /// </summary>
    [Display(Name = "Record Hash")]
    [EnumDescription("Record Hash")]
    SatelliteHash,
    
    /// <summary>
    /// Hub Hash Key indicator for a Data Vault 2.0 Link or Satellite tables
    /// </summary>
    [Display(Name = "Hub Hash Key")]
    [EnumDescription("Hub Hash Key")]
    HubHashKey,
    
        
    /// <summary>
    /// Transaction Id indicator
    /// </summary>
    [Display(Name = "Transaction Id")]
    [EnumDescription("Transaction Id")]
    TransactionId,
    
    /// <summary>
    /// Driving Key indicator for a Data Vault 2.0 Satellite table
    /// </summary>
    [Display(Name = "Driving Key")]
    [EnumDescription("Driving Key")]
    DrivingKey,

    /// <summary>
    /// Status indicator for a Data Vault 2.0 Satellite table
    /// </summary>
    [Display(Name = "Status")]
    [EnumDescription("Status")]
    StatusFlag,
    
    /// <summary>
    /// Multi-Active indicator for Data Vault 2.0 Satellite table
    /// </summary>
    [Display(Name = "Multi-Active Identifier")]
    [EnumDescription("Multi-Active Identifier")]
    MultiActiveIdentifier,
    [EnumDescription("Attribute Current")]AttributeCurrent,
    [EnumDescription("Business Field")]Business_Field,
    [EnumDescription("Custom field include in match key")]Custom_field_include_in_match_key,
    [EnumDescription("Custom field var mapping")]Custom_field_var_mapping,
    [EnumDescription("Foreign Key Field")]Foreign_Key_Field,
    [EnumDescription("Link Record Source")]LinkRecordSource,
    [EnumDescription("Normal Field")]NormalField,
    [EnumDescription("Primary Key")]PrimaryKey,
    [EnumDescription("Primary Key Field")]Primary_Key_Field,
    [EnumDescription("Secondary Key Field")]Secondary_Key_Field,
    [EnumDescription("Business Key Hash")]BusinessKeyHash,
    [EnumDescription("Checksum")]Checksum,
    [EnumDescription("Constant")]Constant,
    [EnumDescription("Default")]Default,
    [EnumDescription("Deleted Flag")]DeletedFlag,
    [EnumDescription("Ef Sat Driver Key")]EfSatDriverKey,
    [EnumDescription("Ef Sat Snapshot Timestamp")]EfSatSnapshotTimestamp,
    [EnumDescription("Eff Start Date")]Eff_Start_Date,
    [EnumDescription("Effectivity Period End")]EffectivityPeriodEnd,
    [EnumDescription("Effectivity Period Start")]EffectivityPeriodStart,
    [EnumDescription("Effectivity Satellite Active Flag Key")]EffectivitySatelliteActiveFlagKey,
    [EnumDescription("Effectivity Satellite Driver Key")]EffectivitySatelliteDriverKey,
    [EnumDescription("Entity Load Date Time")]EntityLoadDateTime,
    [EnumDescription("Entity Load Source")]EntityLoadSource,
    [EnumDescription("First Loaded Date")]FirstLoadedDate,
    [EnumDescription("Foreign Key Hash Binary")]ForeignKeyHashBinary,
    [EnumDescription("Hub Business Key Hash Key")]HubBusinessKeyHashKey,
    [EnumDescription("Hub Checksum")]HubChecksum,
    [EnumDescription("Incoming Row Identifier")]IncomingRowIdentifier,
    [EnumDescription("Is Active")]IsActive,
    [EnumDescription("Ldts Field")]LdtsField,
    [EnumDescription("Link Business Key")]LinkBusinessKey,
    [EnumDescription("Link Hash Key")]LinkHashKey,
    [EnumDescription("Load Date Created")]LoadDateCreated,
    [EnumDescription("Load Date End")]LoadDateEnd,
    [EnumDescription("Load Date Start")]LoadDateStart,
    [EnumDescription("Load Source Name")]LoadSourceName,
    [EnumDescription("Loaded")]Loaded,
    [EnumDescription("Loaded DTS")]LoadedDTS,
    [EnumDescription("Multi Active")]MultiActive,
    [EnumDescription("Multi Active Keys")]MultiActiveKeys,
    [EnumDescription("Origin")]Origin,
    [EnumDescription("Primary Key Fk")]PrimaryKeyFk,
    [EnumDescription("Primary Key Hash Binary")]PrimaryKeyHashBinary,
    [EnumDescription("Record Checksum")]RecordChecksum,
    [EnumDescription("Rsrc Field")]RsrcField,
    [EnumDescription("Sat Load Dts")]SatLoadDts,
    [EnumDescription("Satellite Field")]SatelliteField,
    [EnumDescription("Satellite Hash Key")]SatelliteHashKey,
    [EnumDescription("Satellite Loaded Date Key")]SatelliteLoadedDateKey,
    [EnumDescription("Snapshot")]Snapshot,
    [EnumDescription("Start Of Time Period")]StartOfTimePeriod,
    [EnumDescription("Time Period Number")]TimePeriodNumber,
    [EnumDescription("Time Period Type")]TimePeriodType,
    [EnumDescription("Type 2 SCD")]Type_2_SCD,
    [EnumDescription("Place Holder Expiry Date")]PlaceHolderExpiryDate,
    [EnumDescription("Created By")]CreatedBy,
    [EnumDescription("Modified By")]ModifiedBy,
    [EnumDescription("Parent Record Id")]ParentRecordId,
    [EnumDescription("Root Branch Id")]RootBranchId,
    [EnumDescription("Hierarchy Id Path")]HierarchyIdPath,
    [EnumDescription("Hierarchy Level Column")]HierarchyLevelColumn,
    [EnumDescription("Ou Left")]OuLeft,
    [EnumDescription("Ou Right")]OuRight,
    [EnumDescription("Implicit Effective Date")]ImplicitEffectiveDate,
    [EnumDescription("Manual Current Flag")]ManualCurrentFlag,
    [EnumDescription("Manual Effective To Date")]ManualEffectiveToDate,
    [EnumDescription("Manual Effective From Date")]ManualEffectiveFromDate,
    [EnumDescription("Effective Date Business Key")]EffectiveDateBusinessKey,
    [EnumDescription("System Generated")]SystemGenerated,
    [EnumDescription("Manual Version")]ManualVersion,
    [EnumDescription("SCD4 Current Type1")]SCD4CurrentType1,
    [EnumDescription("SCD4 Current Flag")]SCD4CurrentFlag,
    [EnumDescription("SCD4 History Effective Sequence")]SCD4HistoryEffectiveSequence,
    [EnumDescription("SCD4 History Is Current")]SCD4HistoryIsCurrent,
    [EnumDescription("SCD4 History Effective To Date")]SCD4HistoryEffectiveToDate,
    [EnumDescription("SCD4 History Effective From Date")]SCD4HistoryEffectiveFromDate,
    [EnumDescription("SCD4 History Surrogate Key")]SCD4HistorySurrogateKey,
    [EnumDescription("SCD4 History Is Deleted")]SCD4HistoryIsDeleted,
    [EnumDescription("SCD3 Current Effective To Date")]SCD3CurrentEffectiveToDate,
    [EnumDescription("SCD3 Current Effective From Date")]SCD3CurrentEffectiveFromDate,
    [EnumDescription("SCD3 Previous Value")]SCD3PreviousValue,
    [EnumDescription("SCD3 Effective Date Sequence")]SCD3EffectiveDateSequence,
    [EnumDescription("SCD3 Current Flag")]SCD3CurrentFlag,
    [EnumDescription("SCD3 Current Marker")]SCD3CurrentMarker,
    [EnumDescription("SCD3 Initial Value")]SCD3InitialValue,
    [EnumDescription("Change Comments")]ChangeComments,
    [EnumDescription("Inserted By Job ID")]InsertedByJobID,
    [EnumDescription("Updated By Job ID")]UpdatedByJobID,
    [EnumDescription("Job Action Date")]JobActionDate,
    [EnumDescription("Correction")]Correction,
    [EnumDescription("Batch ID")]BatchID,
    [EnumDescription("Row Operation")]RowOperation,
    [EnumDescription("Is Current Implicit")]IsCurrentImplicit,
    ALSDriverKeys,
    ActiveFlag,
    ActiveRowIdentifierField,
    Audit,
    CurrentRecordValue,
    CurrentRevisionStatus,
    CurrentRevisionValue,
    EndDate,
    ExpireNonCurrentRow,
    ForeignKey,
    HubKey,
    IsCurrentFlag,
    LinkedEntityKey,
    LoadDateKey,
    LoadSourceKey,
    NaturalKey,
    ParentForeignKey,
    PrimaryHashKey,
    PriorRevisionStatus,
    PriorRevisionValue,
    RelateEntitiesKey,
    RelatedEntitySk,
    RelatingEntitiesKey,
    RunYear,
    StartDate,
    TransactionDate
}

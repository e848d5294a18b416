using Selmerel.Core;

namespace Selmerel.Core{
public enum HostConnectionUsage
{
    /// <summary>
    /// Each value is a bit, but the enum has no Flags attribute.
    /// </summary>
    None = 0,
    ReadNoWait = 1,
    WriteWait = 2,
    WriteNoWait = 4,
    ReadWait = 8,
    Priority = 16,
    /// <summary>
    /// A connection that is not a repository connection.
    /// </summary>
    Other = 32,
    /// <summary>
    /// A connection for the system's own work; it does not wait while repository connections are
    /// suspended.
    /// </summary>
    System = 64,
    /// <summary>
    /// A repository connection whose failed commands are retried on a new connection.
    /// </summary>
    Repository = 128,
    /// <summary>
    /// A repository connection used for reads, retried on a new connection when it fails.
    /// </summary>
    RepositoryRead = 256,
    ReadOnly = 257,
    Security = 258,
    Temporary = 260,
    JobManager = 261,
    Dequeue = 262,
    ThreadSafeReader = 263,
    Report = 264,
    ServerConfigDatabase = 265,
    Server = 266,
    Metadata = 267,
    LongRunningOperation = 268,
    LongLived = 269,
    ApiProcessing = 270,
    ReportingWrite = 271,
    PortalUserRights = 272,
    ObjectRetrieval = 273,
    Admin = 274,
    ShortLived = 275,
    SaveJobInfo = 276,
    ReportingRead = 277,
    QueryExecution = 278,
    ProcessingShortcurtOnMake = 279,
    CommandProcessor = 280,
    Background = 281,
    WriterTemp = 282,
    TransactionalDataAccess = 283,
    SystemUI = 284,
    ServerManagement = 285,
    Scheduler = 286,
    Query = 287,
    Persister_Fast_noConnection = 288,
    OneTimeQuery = 289,
    LocalDatabase = 290,
    Internal = 291,
    ImportExport = 292,
    ForReading = 293,
    Create = 294,
    Command = 295,
    Clustering = 296,
    ApiHost = 297,
    WithTransaction = 298,
    User = 299,
    UnLimited = 300,
    Transfer = 301,
    SharedLongDuration = 302,
    Shared = 303,
    ServerMonitoring = 304,
    Sequential = 305,
    Select = 306,
    Runtime = 307,
    Records = 308,
    PlatformRepository = 309,
    Persister_Fast = 310,
    Persistence = 311,
    Operation = 312,
    OltpAndOlap = 313,
    Monitoring = 314,
    ManageTransferJobs = 315,
    JobLogs = 316,
    Interactive = 317,
    HostManagement = 318,
    General = 319,
    ForPersisterOperations = 320,
    Execution = 321,
    EventLog = 322,
    DmlTransactions = 323,
    Database = 324,
    DataTransferTask = 325,
    ConfigDatabase = 326,
    Cleanup = 327,
    Calculation = 328,
    BackgroundWork = 329,
    Automatic = 330,
    AutoCommit = 331,
    AdminUserRights = 332,
    RepositoryConfig = 333,
    Login = 334,
    DataModelMetadataRetrieval = 335,
    Design = 337,
    DesignTimeConnection = 338,
    Designer = 339,
    Short = 340,
    TransferServerRepository = 341
}}

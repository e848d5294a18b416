/*
 * Describes pluggable file storage. IFSProviderManager looks up an IFSProvider by FSProviderType,
 * the provider builds an IFSConnection from FtpConnectInfo, and each file operation then takes
 * that connection back as its first argument. IFSProviderAsync offers the same members as
 * task-returning methods but does not derive from IFSProvider, so an implementation may expose
 * either one or both. Providers report work through the FileActionPerformed delegate, and the
 * enums classify connection types, providers, authentication methods, error codes and path kinds.
 */
namespace Selmerel.Core.Files;

public enum ErrorCode
{
    FolderNotFound = 550,
    FileNotFound = 551,

    AzureNotFoundErrorCode = 129029,
    /// <summary>
    /// AzureNotFoundErrorCode and S3NotFoundErrorCode share 129029. A code of 129029 therefore
    /// equals both names, and ToString yields only one of them, so the two cannot be told apart
    /// once converted.
    /// </summary>
    S3NotFoundErrorCode = 129029,
    DropboxNotFoundErrorCode = 409,
    FileUnavailable = 450
}

/// <summary>
/// Members take the implicit values 0 to 5, so Global is the default. Only Global, Local and Direct
/// carry an EnumDescription.
/// </summary>
public enum FSConnectionType
{
    [EnumDescription("Global Connection")]
    Global,

    [EnumDescription("Local Connection")]
    Local,
    [EnumDescription("Direct")]Direct,
    FtpServer,
    Other,
    WEBSERVICE
}

/// <summary>
/// Values are explicit and have gaps such as 24, 26, 34 and 41 to 45, so casting an arbitrary
/// integer can produce a value with no named member. None = 0 is the default. Box, Custom and every
/// member from 33 upward have no EnumDescription.
/// </summary>
public enum FSProviderType
{
    [EnumDescription("None")] None = 0,
    [EnumDescription("This PC")] Local = 1,
    [EnumDescription("Amazon S3")] AmazonS3 = 2,
    [EnumDescription("Microsoft Azure Blob Storage")] Azure = 3,
    [EnumDescription("Mictrosoft Azure File Share")] AzureFileShare = 4,
    [EnumDescription("Microsoft Azure Data Lake Gen 2 (Preview)")] AzureDataLake = 5,
    [EnumDescription("Microsoft SharePoint Document Library")] Sharepoint = 6,
    [EnumDescription("DropBox")] Dropbox = 7,
    Box = 8,
    [EnumDescription("Microsoft One Drive")] OneDrive = 9,
    [EnumDescription("Google Cloud Storage (Preview)")] GoogleCloudStorage = 10,
    [EnumDescription("Google Drive")] GoogleDrive = 11,
    [EnumDescription("Google Drive native")] GoogleDriveNative = 12,
    [EnumDescription("FTP")] Ftp = 13,
    [EnumDescription("SFTP")] SSHFtp = 14,
    [EnumDescription("HDFS")] Hdfs = 15,
    [EnumDescription("SCP")] Scp = 16,
    [EnumDescription("Server Drives")] TransferServer = 17,
    [EnumDescription("Tenant")] Tenant = 18,
    [EnumDescription("SMB")] Smb = 19,
    Custom = 20,
    [EnumDescription("Catalog")] ResourceCatalog = 21,
    [EnumDescription("Email")] Email = 22,
    [EnumDescription("Lorlavia Server")] CPServer = 23,
    [EnumDescription("File System Provider Unc")]FileSystemProviderUnc = 25,
    [EnumDescription("Proxy")]Proxy = 27,
    [EnumDescription("Portable Execution")]PortableExecution = 28,
    [EnumDescription("Mailkit")]Mailkit = 29,
    [EnumDescription("Google Drive2")]GoogleDrive2 = 30,
    [EnumDescription("Data Sources")]DataSources = 31,
    [EnumDescription("Data Models")]DataModels = 32,
    AzureDataLakeStorageGen1 = 33,
    Copied = 35,
    File = 37,
    Filesystem = 38,
    LocalFileSystem = 40,
    disk = 46
}

/// <summary>
/// None is 0 and is therefore the value of an uninitialized field.
/// </summary>
public enum FtpAuthenticationMethod
{
    None,
    Basic,
    BearerToken
}

/// <summary>
/// A connection exposes its FtpConnectInfo and the Provider that owns it. Its token methods take no
/// connection argument, whereas the provider's matching methods receive the connection explicitly.
/// </summary>
public interface IFSConnection : IDisposable
{
    FtpConnectInfo ConnectInfo { get; }
    bool ForceRefresh { get; set; }
    IFSProvider Provider { get; }
    string SharedConnectionName { get; set; }
    FSConnectionType Type { get; set; }

    void TestConnection();
    string GetAuthorizationURL();
    string GetAccessToken();
    string GetRefreshToken(string code);
    void Open();
    void Close();
}

public interface IFSProgressInfoProvider
{
    FSProgressInfo GetProgressInfo();
}

public interface IFSProvider : IProvidesFileEvents
{
    FSProviderType ProviderType { get; }
    bool SupportsCaseSensitiveFileSystem { get; }
    bool CanRenameRootFolders { get; }
    bool SupportsDirectRead { get; }
    bool SupportsDirectWrite { get; }
    bool UseRoot { get; set; }
    bool UseCloudPath { get; set; }
    bool IncludeForwardSlashForDirectory { get; set; }

    void CheckForEmptyCredential(FtpConnectInfo connectInfo);

    /// <summary>
    /// Create a connection object information
    /// </summary>
    IFSConnection CreateConnection(FtpConnectInfo connectInfo);

    /// <summary>
    /// String used in different actions and sources and destinations
    /// </summary>
    string BuildString(FtpConnectInfo connectInfo);

    /// <summary>
    /// Create a connection object information
    /// </summary>
    IFSConnection CreateConnection(FtpConnectInfo connectInfo, bool useCache);

    bool CanModifyRootFolder(string rootPath, string localPath);
    /// <summary>
    /// Default arguments such as remoteName = null come from this interface declaration whenever
    /// the call is made through IFSProvider, regardless of any defaults an implementation declares.
    /// </summary>
    void Upload(IFSConnection connection, string localPath, string remoteFolder, string remoteName = null);
    void Download(IFSConnection connection, string remotePath, string localFolder, string localName = null);
    Stream OpenDirectStream(IFSConnection connection, string path, FileMode mode, FileAccess access);
    Stream Open(IFSConnection connection, string path, FileMode mode, FileAccess access);
    void Copy(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false);
    void DeleteFile(IFSConnection connection, string path);
    /// <summary>
    /// When recursive is omitted, a call through this interface passes false.
    /// </summary>
    void DeleteDirectory(IFSConnection connection, string path, bool recursive = false);
    void Rename(IFSConnection connection, string path, string newPath);
    void CreateFolder(IFSConnection connection, string folderPath);
    /// <summary>
    /// The result is an IEnumerable that may be a deferred sequence. Whether it can be enumerated
    /// after the connection is closed depends on the implementation.
    /// </summary>
    IEnumerable<FSItem> GetList(IFSConnection connection, ListOptions options);
    FSItem GetItem(IFSConnection connection, string item);
    bool DirectoryExists(IFSConnection connection, string path);
    /// <summary>
    /// These three token methods take the connection, while IFSConnection declares the same three
    /// without one.
    /// </summary>
    string GetAuthorizationURL(IFSConnection connection);
    string GetAccessToken(IFSConnection connection);
    string GetRefreshToken(IFSConnection connection, string code);
}

/// <summary>
/// Only the I/O members return Task. The capability flags, CheckForEmptyCredential and
/// CanModifyRootFolder stay synchronous, just as in IFSProvider.
/// </summary>
public interface IFSProviderAsync : IProvidesFileEvents
{
    FSProviderType ProviderType { get; }
    bool SupportsCaseSensitiveFileSystem { get; }
    bool CanRenameRootFolders { get; }
    bool SupportsDirectRead { get; }
    bool SupportsDirectWrite { get; }
    bool UseRoot { get; set; }
    bool UseCloudPath { get; set; }
    bool IncludeForwardSlashForDirectory { get; set; }
    void CheckForEmptyCredential(FtpConnectInfo connectInfo);

    bool CanModifyRootFolder(string rootPath, string localPath);

    /// <summary>
    /// Create a connection object information
    /// </summary>
    Task<IFSConnection> CreateConnectionAsync(FtpConnectInfo connectInfo);

    /// <summary>
    /// String used in different actions and sources and destinations
    /// </summary>
    Task<string> BuildStringAsync(FtpConnectInfo connectInfo);

    Task<IFSConnection> CreateConnectionAsync(FtpConnectInfo connectInfo, bool useCache);
    Task UploadAsync(IFSConnection connection, string localPath, string remoteFolder, string remoteName = null);
    Task DownloadAsync(IFSConnection connection, string remotePath, string localFolder, string localName = null);
    Task<Stream> OpenAsync(IFSConnection connection, string path, FileMode mode, FileAccess access);
    Task<Stream> OpenDirectStreamAsync(IFSConnection connection, string path, FileMode mode, FileAccess access);
    Task CopyAsync(IFSConnection connection, string sourcePath, string targetPath, bool overWrite = false);
    Task DeleteFileAsync(IFSConnection connection, string path);
    Task DeleteDirectoryAsync(IFSConnection connection, string path, bool recursive = false);
    Task RenameAsync(IFSConnection connection, string path, string newPath);

    Task CreateFolderAsync(IFSConnection connection, string folderPath);
    Task<IEnumerable<FSItem>> GetListAsync(IFSConnection connection, ListOptions options);
    Task<FSItem> GetItemAsync(IFSConnection connection, string item);
    Task<bool> DirectoryExistsAsync(IFSConnection connection, string path);
    Task<string> GetAuthorizationURLAsync(IFSConnection connection);
    Task<string> GetAccessTokenAsync(IFSConnection connection);
    Task<string> GetRefreshTokenAsync(IFSConnection connection, string code);
}

/// <summary>
/// The indexer is keyed by the FSProviderType enum, while IsInstalled and IsLicensed take a string
/// name rather than the enum.
/// </summary>
public interface IFSProviderManager
{
    IFSProvider this[FSProviderType name] { get; }
    bool IsInstalled(string name);
    bool IsLicensed(string name);
}

/// <summary>
/// FileActionPerformed is a nested delegate type exposed as a settable property, not an event, so
/// any holder of the interface can replace or invoke the whole delegate. Using += combines
/// handlers, but assigning with = discards earlier ones.
/// </summary>
public interface IProvidesFileEvents
{
    FileActionPerformed OnFileActionPerformed { get; set; }

    delegate void FileActionPerformed(string message);
}

public enum PathType
{
    File,
    Folder,
    Any,
}

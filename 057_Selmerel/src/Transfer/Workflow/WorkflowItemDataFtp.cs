/*
 * Holds the settings for an FTP workflow task: the connection, the local and remote paths, the
 * file action and the download options. Verify checks the paths and names that the chosen
 * FileAction needs. At run time, ApplyInboundMapValues writes mapped values onto these settings by
 * element name, CreateTaskProcessor hands the item to an FtpActionProcessor, and CreateOutput
 * turns the monitoring info into an outbound record of processed paths. GetState and SetState copy
 * settings to and from the FtpActionState shape, whose JSON schema GetSchemaForAction publishes.
 * SFTP-only settings live on the connection's protocol details and are read or written only while
 * the protocol is Sftp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("FtpTask")]
    public class WorkflowItemDataFtp : WorkflowItemDataBuiltIn, IFlowItemDataFtp, ISupportMcpTool
    {
        public WorkflowItemDataFtp()
        {
            Connection = new FtpConnectInfo();
            DownloadOptions = new RemoteFileDownloadOptions();
            LocalPath = new FilePath();
            RemotePath = new FilePath();
            OutboundType = typeof(WorkflowItemDataFtpOutbound);
            InboundType = typeof(WorkflowItemDataFtpInbound);
        }

        public RemoteFileDownloadOptions DownloadOptions { get; set; }

        /// <summary>
        /// SFTP-only. With any other protocol, or no connection, the getter returns an empty string
        /// and the setter discards the value. Under Sftp, Connection.Details is cast to
        /// SftpProtocolDetails.
        /// </summary>
        [Parameterize(24)]
        public string AuthenticationFilePath
        {
            get
            {
                if (Connection?.Protocol == FtpProtocol.Sftp)
                {
                    return ((SftpProtocolDetails)Connection.Details).AuthenticationFile.Path;
                }

                return string.Empty;
            }
            set
            {
                if (Connection?.Protocol == FtpProtocol.Sftp)
                {
                    ((SftpProtocolDetails)Connection.Details).AuthenticationFile.SetPath(value);
                }
            }
        }

        /// <summary>
        /// Follows the same Sftp-only rule as AuthenticationFilePath, but reads and writes the
        /// passphrase's Value.
        /// </summary>
        [Parameterize(40)]
        public string FilePassphrase
        {
            get
            {
                if (Connection?.Protocol == FtpProtocol.Sftp)
                {
                    return ((SftpProtocolDetails)Connection.Details).AuthenticationFilePassphrase.Value;
                }

                return string.Empty;
            }
            set
            {
                if (Connection?.Protocol == FtpProtocol.Sftp)
                {
                    ((SftpProtocolDetails)Connection.Details).AuthenticationFilePassphrase.Value = value;
                }
            }
        }

        [ParameterContainer(56)]
        public FtpConnectInfo Connection { get; set; }

        public FtpFileAction FileAction { get; set; }

        [Parameterize(60)]
        public FilePath LocalPath { get; set; }

        [Parameterize(62)]
        public string NewFileName { get; set; }

        [Parameterize(64)]
        public FilePath RemotePath { get; set; }

        public bool LeaveConnectionOpen { get; set; }

        /// <summary>
        /// Only LocalPath is added to the base class's paths; RemotePath is not.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { LocalPath });

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Any FileAction not listed below adds no checks beyond those in base.Verify.
            switch (FileAction)
            {
                case FtpFileAction.DownloadFile:
                    // Local paths are checked with true as the fourth argument and remote paths
                    // with false. DownloadFile is the only action that also passes a fifth
                    // argument.
                    VerifyRequiredFilePathProperty("Local path", LocalPath, verifier, true, true);
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    break;

                case FtpFileAction.UploadFile:
                    VerifyRequiredFilePathProperty("Local path", LocalPath, verifier, true);
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    break;

                case FtpFileAction.UploadFileWithUniqueName:
                    VerifyRequiredFilePathProperty("Local path", LocalPath, verifier, true);
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    // Both the unique-name upload and Rename require a new file name on top of the
                    // remote path.
                    VerifyRequiredStringProperty("New file name", NewFileName, verifier);
                    break;

                case FtpFileAction.DeleteFile:
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    break;

                case FtpFileAction.Rename:
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    VerifyRequiredStringProperty("New file name", NewFileName, verifier);
                    break;

                case FtpFileAction.RemoveDirectory:
                    VerifyRequiredFilePathProperty("Remote path", RemotePath, verifier, false);
                    break;
            }
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) =>
            new FtpActionProcessor(context, this);

        public override object CreateOutput(ITaskMonitoringInfo info) =>
            new WorkflowItemDataFtpOutbound(info);

        /// <summary>
        /// The mappedValue argument is not read; each value is looked up by its key's element name
        /// instead. String fields take the value "as string", so a non-string value becomes null.
        /// Numeric, boolean and enum fields are parsed from ToString(), and a null value or a
        /// failed parse leaves the current setting unchanged. For example, a Port value of 21
        /// becomes "21" and then 21, while "abc" keeps the old port.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            foreach (var key in inboundMappedValues.Keys)
            {
                switch (key.MetaElement.Name)
                {
                    case "LocalPath":
                        LocalPath?.SetPath(inboundMappedValues[key] as string);
                        break;
                    case "RemotePath":
                        RemotePath?.SetPath(inboundMappedValues[key] as string);
                        break;
                    case "NewFileName":
                        NewFileName = inboundMappedValues[key] as string;
                        break;
                    case "Username":
                        if (Connection is not null)
                            Connection.UserName = new EncryptedString { Value = inboundMappedValues[key] as string };
                        break;
                    case "Password":
                        if (Connection is not null)
                            Connection.Password = new EncryptedString { Value = inboundMappedValues[key] as string };
                        break;
                    case "ServerUrl":
                        if (Connection is not null)
                            Connection.Url = inboundMappedValues[key] as string;
                        break;
                    case "Port":
                        if (Connection is not null && inboundMappedValues[key] is not null && int.TryParse(inboundMappedValues[key].ToString(), out int port))
                            Connection.Port = port;
                        break;
                    case "RequireSSL":
                        if (Connection is not null && inboundMappedValues[key] is not null && bool.TryParse(inboundMappedValues[key].ToString(), out bool requireSSL))
                            Connection.RequireSSL = requireSSL;
                        break;
                    case "Timeout":
                        if (Connection is not null && inboundMappedValues[key] is not null && int.TryParse(inboundMappedValues[key].ToString(), out int timeout))
                            Connection.Timeout = timeout;
                        break;
                    case "RetryCount":
                        if (Connection is not null && inboundMappedValues[key] is not null && int.TryParse(inboundMappedValues[key].ToString(), out int retryCount))
                            Connection.RetryCount = retryCount;
                        break;
                    case "FTPProtocol":
                        // Parsing ignores case, so "sftp" becomes FtpProtocol.Sftp.
                        if (Connection is not null && inboundMappedValues[key] is not null && Enum.TryParse(inboundMappedValues[key].ToString(), true, out FtpProtocol protocol))
                            Connection.Protocol = protocol;
                        break;
                    case "EmailProtocol":
                        if (Connection is not null && inboundMappedValues[key] is not null && Enum.TryParse(inboundMappedValues[key].ToString(), true, out EmailProtocol emailProtocol))
                            Connection.EmailProtocol = emailProtocol;
                        break;
                    case "WebProtocol":
                        if (Connection is not null)
                            Connection.WebProtocol = inboundMappedValues[key] as string;
                        break;
                    case "AuthenticationFilePath":
                        // The protocol is checked at the moment this key is reached. If
                        // "FTPProtocol" is mapped in the same call, whether it is applied first
                        // depends on the order in which the keys are enumerated.
                        if (Connection?.Protocol == FtpProtocol.Sftp)
                            ((SftpProtocolDetails)Connection.Details).AuthenticationFile.SetPath(inboundMappedValues[key] as string);
                        break;
                    case "FilePassphrase":
                        if (Connection?.Protocol == FtpProtocol.Sftp)
                            ((SftpProtocolDetails)Connection.Details).AuthenticationFilePassphrase.Value = inboundMappedValues[key] as string;
                        break;
                    default:
                        // A mapped element with no matching case stops the whole call, and keys
                        // not yet visited are left unapplied.
                        throw new TransferException(string.Format(Localizable.Messages.InvalidMappedPathP0.Text, key), Name);
                }
            }
        }
        /// <summary>
        /// The schema comes from the FtpActionState class, so adding or renaming a property there
        /// changes what this returns.
        /// </summary>
        public virtual string GetSchemaForAction() 
        {
            var schema = JsonSchema.FromType<FtpActionState>();

            return schema.ToJson();
        }

        /// <summary>
        /// Snapshots the settings into an FtpActionState. With no connection, the numbers become 0,
        /// RequireSSL becomes false and the protocol strings become null. Enums are written as
        /// their names, and the password and file passphrase are not included.
        /// </summary>
        public virtual object GetState()
        {
            var state = new FtpActionState 
            {
                FileAction = FileAction.ToString(),
                LocalPath = LocalPath?.UncPath,
                RemotePath = RemotePath?.UncPath,
                NewFileName = NewFileName,
                LeaveConnectionOpen = LeaveConnectionOpen,
                DownloadOptions = DownloadOptions,
                Connection = new FtpConnectionDtoState
                {
                    Url = Connection?.Url,
                    Port = Connection?.Port ?? 0,
                    UserName = Connection?.UserName?.Value,
                    RequireSSL = Connection?.RequireSSL ?? false,
                    Timeout = Connection?.Timeout ?? 0,
                    RetryCount = Connection?.RetryCount ?? 0,
                    Protocol = Connection?.Protocol.ToString(),
                    EmailProtocol = Connection?.EmailProtocol.ToString(),
                    WebProtocol = Connection?.WebProtocol,
                    AuthenticationFilePath = AuthenticationFilePath
                }
            };

            return state;
        }

        /// <summary>
        /// Applies a JSON FtpActionState on top of the current settings. Some fields change only
        /// when a usable value is given, while others are always overwritten. Any exception, such
        /// as malformed JSON, is caught and returned as a failure response instead of being thrown.
        /// </summary>
        public virtual McpSetStateResponse SetState(string state)
        {

            try
            {
                FtpActionState ftpState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    ftpState = Newtonsoft.Json.JsonConvert.DeserializeObject<FtpActionState>(state);
                }

                // Covers null, empty or whitespace input, and JSON such as "null" that
                // deserializes to no object.
                if (ftpState == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        details: new { errorType = "ValidationError", message = "SetState failed: The provided state is null or invalid.", details = "State object is null or could not be deserialized" },
                        errorType: McpStateErrorType.Schema);
                }

                var originalState = GetState();

                // An empty or unrecognized action name leaves FileAction as it was. Matching
                // ignores case.
                if (!string.IsNullOrEmpty(ftpState.FileAction) && Enum.TryParse(ftpState.FileAction, true, out FtpFileAction fileAction))
                {
                    FileAction = fileAction;
                }

                // An empty path in the state keeps the existing path, so paths cannot be cleared
                // through this method.
                if (!string.IsNullOrEmpty(ftpState.LocalPath))
                {
                    LocalPath ??= new FilePath();
                    LocalPath.SetPath(ftpState.LocalPath);
                }

                if (!string.IsNullOrEmpty(ftpState.RemotePath))
                {
                    RemotePath ??= new FilePath();
                    RemotePath.SetPath(ftpState.RemotePath);
                }

                // Always overwritten, so a state without NewFileName clears it and a missing
                // LeaveConnectionOpen becomes false.
                NewFileName = ftpState.NewFileName;
                LeaveConnectionOpen = ftpState.LeaveConnectionOpen;

                if (ftpState.DownloadOptions != null)
                {
                    DownloadOptions = ftpState.DownloadOptions;
                }

                if (ftpState.Connection != null)
                {
                    Connection ??= new FtpConnectInfo();
                    Connection.Url = ftpState.Connection.Url ?? string.Empty;
                    // Port, timeout and retry count are copied as they are, so a state that leaves
                    // them out sets them to 0.
                    Connection.Port = ftpState.Connection.Port;
                    Connection.UserName = new EncryptedString { Value = ftpState.Connection.UserName ?? string.Empty };
                    Connection.RequireSSL = ftpState.Connection.RequireSSL;
                    Connection.Timeout = ftpState.Connection.Timeout;
                    Connection.RetryCount = ftpState.Connection.RetryCount;
                    Connection.WebProtocol = ftpState.Connection.WebProtocol ?? string.Empty;

                    // Protocol is set before the SFTP step below, so a single state that switches
                    // to Sftp can also set the authentication file.
                    if (!string.IsNullOrEmpty(ftpState.Connection.Protocol) && Enum.TryParse(ftpState.Connection.Protocol, true, out FtpProtocol protocol))
                    {
                        Connection.Protocol = protocol;
                    }

                    if (!string.IsNullOrEmpty(ftpState.Connection.EmailProtocol) && Enum.TryParse(ftpState.Connection.EmailProtocol, true, out EmailProtocol emailProtocol))
                    {
                        Connection.EmailProtocol = emailProtocol;
                    }

                    // The passphrase is not part of FtpActionState, so this method never changes
                    // it.
                    if (Connection.Protocol == FtpProtocol.Sftp && !string.IsNullOrEmpty(ftpState.Connection.AuthenticationFilePath))
                    {
                        ((SftpProtocolDetails)Connection.Details).AuthenticationFile.SetPath(ftpState.Connection.AuthenticationFilePath);
                    }
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(
                    details: new { errorType = "DeserializationError", message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}", details = ex.ToString() },
                    errorType: McpStateErrorType.Schema);
            }
        }
    }

    /// <summary>
    /// Its property names match the cases handled in WorkflowItemDataFtp.ApplyInboundMapValues.
    /// Renaming one here without renaming that case makes its mapping throw.
    /// </summary>
    public class WorkflowItemDataFtpInbound
    {
        public bool RequireSSL { get; set; }
        public string ServerUrl { get; set; }
        public int Port { get; set; }
        public string WebProtocol { get; set; }
        public string RemotePath { get; set; }
        public int? Timeout { get; set; }
        public int? RetryCount { get; set; }
        public FtpProtocol FTPProtocol { get; set; }
        public EmailProtocol EmailProtocol { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string LocalPath { get; set; }
        public string NewFileName { get; set; }
        public string AuthenticationFilePath { get; set; }
        public string FilePassphrase { get; set; }
    }

    /// <summary>
    /// Reports which local and remote files the FTP action handled.
    /// </summary>
    public class WorkflowItemDataFtpOutbound : WorkflowOutboundBase
    {
        public string ProcessedLocalPath { get; set; }
        public string ProcessedRemotePath { get; set; }
        /// <summary>
        /// Leaves both processed paths null.
        /// </summary>
        public WorkflowItemDataFtpOutbound()
        {

        }

        public WorkflowItemDataFtpOutbound(ITaskMonitoringInfo info) : base(info)
        {
            // Any other monitoring info type passes only through the base constructor, and both
            // paths stay null.
            if (info is FtpMonitoringInfo monitoringInfo)
            {
                ProcessedLocalPath = monitoringInfo.LocalFile;
                ProcessedRemotePath = monitoringInfo.RemoteFile;
            }
        }
    }

    /// <summary>
    /// Data shape used by GetState, SetState and the published schema. Enums are carried as strings
    /// and parsed without regard to case when applied.
    /// </summary>
    public class FtpActionState
    {
        public string FileAction { get; set; }
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
        public string NewFileName { get; set; }
        public bool LeaveConnectionOpen { get; set; }
        public RemoteFileDownloadOptions DownloadOptions { get; set; }
        public FtpConnectionDtoState Connection { get; set; }
    }
    public class FtpConnectionDtoState
    {
        public string Url { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public bool RequireSSL { get; set; }
        public int Timeout { get; set; }
        public int RetryCount { get; set; }
        public string Protocol { get; set; }
        public string EmailProtocol { get; set; }
        public string WebProtocol { get; set; }
        public string AuthenticationFilePath { get; set; }
    }
}

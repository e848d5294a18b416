/*
 * Runs one configured FTP or SFTP file action for a workflow step and reports its progress and
 * outcome through an FtpMonitoringInfo. Either StartTask sets the paths and retry count, from Data
 * or from a record, and then calls RunTask. RunTask calls PerformFtpAction, which gets a wrapper
 * from RemoteFileWrapperFactory, hooks its progress events and connects with retries. It then
 * dispatches on Data.FileAction and at the end disconnects unless Data.LeaveConnectionOpen is set.
 * Each action turns an FtpException or SftpException into a TransferException with a formatted
 * path message, and RunTask records any failure as ErrorInfo, raises it as unhandled, and then
 * raises completion.
 */
using Selmerel.Core;
using Selmerel.Transfer.General;
using Rebex.Net;
using ErrorInfo = Selmerel.Core.ErrorInfo;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Both StartTask entries must set LocalPath, RemotePath, NewFileName and RetryCount before
/// RunTask, since Connect and several actions read those fields.
/// </summary>
internal class FtpActionProcessor : FileActionProcessorBase
{
    private readonly MetaObject Meta;

    public FtpActionProcessor(WorkflowRuntimeContext context, IFlowItemDataFtp data)
        : base(context, data)
    {
        Data = data;
        // _Ftp_BatchTransferProgress casts TaskMonitoringInfo back to FtpMonitoringInfo, so it
        // must stay this type.
        TaskMonitoringInfo = new FtpMonitoringInfo
        {
            Name = Name
        };

        Meta = FtpActions.BuildMeta(data);
    }

    public IFlowItemDataFtp Data { get; set; }
    /// <summary>
    /// Size of the file being transferred, set when a batch file transfer starts and used as the
    /// divisor in _Ftp_TransferProgress.
    /// </summary>
    private long _currentFileLength;
    private IRemoteFileWrapper _Ftp;
    private RemoteFileWrapperFactory _FtpObjectFactory;
    private string LocalPath;
    private string NewFileName;
    private string RemotePath;
    /// <summary>
    /// Number of extra connection attempts Connect allows after the first one fails.
    /// </summary>
    private int RetryCount;

    protected override void StartTask()
    {
        LocalPath = Data.LocalPath.UncPath;
        RemotePath = Data.RemotePath.UncPath;
        NewFileName = Data.NewFileName;
        RetryCount = Data.Connection.RetryCount;
        RunTask();
    }

    private void RunTask()
    {
        try
        {
            PerformFtpAction();
        }
        catch (FtpException ftpEx)
        {
            if (ftpEx.Response?.Code == 530) // 530 code indicates invalid username/password combination
            {
                // The localized invalid-password message replaces the server error, so this
                // ErrorInfo does not carry the FtpException itself.
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(new Exception(Messages.InvalidFtpPassword.Text));
            }
            else
            {
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ftpEx);
            }

            RaiseUnhandledException(TaskMonitoringInfo.ErrorInfo);
        }
        catch (Exception e)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(e);
            RaiseUnhandledException(TaskMonitoringInfo.ErrorInfo);
        }
        finally
        {
            // Runs after success and after either catch, so completion is signalled once per run
            // whatever the outcome.
            RaiseCompleted();
        }
    }

    /// <summary>
    /// Entry used with record input: these three paths are taken from the record and used in
    /// place of the configured ones.
    /// </summary>
    public void StartTask(RecordObject input)
    {
        LocalPath = input.GetString("LocalPath");
        RemotePath = input.GetString("RemotePath");
        NewFileName = input.GetString("NewFileName");
        // The retry count still comes from the configured connection, not from the record.
        RetryCount = Data.Connection.RetryCount;
        RunTask();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
    }

    private void PerformFtpAction()
    {
        try
        {
            // The wrapper must exist and have its events hooked before Connect sets its Tag and
            // the chosen action starts transferring.
            InitFtpObject();
            Connect();
            switch (Data.FileAction)
            {
                case FtpFileAction.DownloadFile:
                    DownloadFiles();
                    break;

                case FtpFileAction.UploadFile:
                    UploadFiles();
                    break;
                case FtpFileAction.Rename:
                    Rename();
                    break;
                case FtpFileAction.RemoveDirectory:
                    RemoveDirectory();
                    break;
                case FtpFileAction.DeleteFile:
                    DeleteFiles();
                    break;
                case FtpFileAction.UploadFileWithUniqueName:
                    UploadWithUniqueName();
                    break;

                default:
                    // Any FileAction value without a case ends here and still passes through the
                    // finally block before reaching RunTask's handlers.
                    throw new TransferException(
                        string.Format(Messages.InvalidFTPFileActionTypeP0.Text, Data.FileAction), Name);
            }
        }
        finally
        {
            var state = _Ftp.GetConnectionState();

            // The connection is closed only when it is still open and the step is not set to leave
            // it open; otherwise the wrapper keeps its session.
            if (state.Connected && !Data.LeaveConnectionOpen)
            {
                _Ftp.Disconnect();
                TaskMonitoringInfo.TraceHelper.Add(string.Format(Messages.DisconnectedFTPConnectionFromP0.Text,
                    Data.Connection.Url));
            }
        }
    }

    private void InitFtpObject()
    {
        _FtpObjectFactory = new RemoteFileWrapperFactory(Context);

        // Create FTP object.
        _Ftp = _FtpObjectFactory.GetWrapper(Data.Connection);

        // Apparently, sessions can only be used by one thread at a time.
        if (_Ftp.Tag != null)
        {
            _Ftp = _FtpObjectFactory.GetWrapper(Data.Connection, true);
            // Tag already owned by active flow item. Create a new one.
        }

        // The log path is traced only for wrappers derived from RemoteFileWrapperBase whose
        // logging is not Off, since that type exposes LogFilePath.
        if (_Ftp is RemoteFileWrapperBase wrapper && _Ftp.LogLevel != LoggingLevel.Off)
        {
            TaskMonitoringInfo.TraceHelper.Add(string.Format(Messages.WritingToLogFileAtP0.Text,
                wrapper.LogFilePath.UncPath));
        }


        // These handlers are removed again in UnhookEvents when the processor is disposed.
        _Ftp.BatchTransferProgress += _Ftp_BatchTransferProgress;
        _Ftp.TransferProgress += _Ftp_TransferProgress;
        _Ftp.BatchProblemDetected += _Ftp_BatchProblemDetected;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            UnhookEvents();
        }
    }

    /// <summary>
    /// Does nothing if InitFtpObject never assigned _Ftp.
    /// </summary>
    private void UnhookEvents()
    {
        if (_Ftp == null)
        {
            return;
        }

        _Ftp.BatchTransferProgress -= _Ftp_BatchTransferProgress;
        _Ftp.TransferProgress -= _Ftp_TransferProgress;
        _Ftp.BatchProblemDetected -= _Ftp_BatchProblemDetected;
    }

    private void UploadWithUniqueName()
    {
        try
        {
            // Both paths come from Data rather than the fields set by StartTask; the local side
            // uses the UNC form, the remote side the plain Path.
            _Ftp.PutFileUnique(Data.LocalPath.UncPath, Data.RemotePath.Path);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseOnePathError(UploadUniqueError, Data.LocalPath.UncPath, ex);
        }
    }

    private void RemoveDirectory()
    {
        try
        {
            _Ftp.RemoveDirectory(RemotePath);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseOnePathError(RemoveDirectoryError, RemotePath, ex);
        }
    }

    private void DeleteFiles()
    {
        try
        {
            _Ftp.DeleteFile(RemotePath);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseOnePathError(DeleteFileError, RemotePath, ex);
        }
    }

    private void Rename()
    {
        try
        {
            _Ftp.Rename(RemotePath, NewFileName);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseTwoPathError(RenameError, RemotePath, NewFileName, ex);
        }
    }

    /// <summary>
    /// Always throws: the format is filled with both paths, then ". " and the inner message are
    /// appended, the original exception is kept as inner and Name identifies the step.
    /// </summary>
    private void RaiseTwoPathError(string errorFormatStr, string pathA, string pathB, Exception ex)
    {
        throw new TransferException(
            string.Format(errorFormatStr, pathA, pathB) + ". " + ex.Message, ex, Name);
    }

    /// <summary>
    /// Same as RaiseTwoPathError for formats with a single path placeholder.
    /// </summary>
    private void RaiseOnePathError(string errorFormatStr, string path, Exception ex)
    {
        throw new TransferException(string.Format(errorFormatStr, path) + ". " + ex.Message, ex, Name);
    }

    private void DownloadFiles()
    {
        try
        {
            // Paths are read from Data directly, so a record given to StartTask(RecordObject) does
            // not change where downloads go.
            _Ftp.GetFiles(Data.RemotePath.Path, Data.LocalPath.UncPath);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseTwoPathError(DownloadError, Data.RemotePath.Path, Data.LocalPath.UncPath, ex);
        }
    }

    private void UploadFiles()
    {
        try
        {
            // The local path is mapped through Context.GetPubLocalPath, while an error message
            // still reports the unmapped UNC path.
            var path = Context.GetPubLocalPath(Data.LocalPath.UncPath);

            _Ftp.PutFiles(path, Data.RemotePath.Path);
        }
        catch (NetworkSessionException ex) when (ex is FtpException or SftpException)
        {
            RaiseTwoPathError(UploadError, Data.LocalPath.UncPath, Data.RemotePath.Path, ex);
        }
    }

    private void Connect()
    {
        var attemptCount = 0;
        var done = false;

        // Up to RetryCount + 1 attempts are allowed here; the catch below rethrows once
        // attemptCount exceeds RetryCount, so with RetryCount 0 the first failure is rethrown.
        while (attemptCount <= RetryCount && !done)
        {
            try
            {
                attemptCount++;

                // A wrapper tagged by a different flow item is refused; the throw is caught below
                // and counted as a failed attempt like any connect error.
                if (_Ftp.Tag != null && (string)_Ftp.Tag != Data.Name)
                {
                    throw new TransferException(
                        $"FTP object already owned by {_Ftp.Tag} and is trying to be used by {Data.Name}");
                }

                _Ftp.Tag = Data.Name;

                // Connect and Login are each skipped when already done, so a retry resumes after
                // the step that last succeeded.
                if (!_Ftp.GetConnectionState().Connected)
                {
                    TaskMonitoringInfo.TraceHelper.Add(string.Format(Messages.EstablishingFTPConnectionToP0.Text,
                        Data.Connection.Url));
                    _Ftp.Connect(Data.Connection);
                    TaskMonitoringInfo.TraceHelper.Add(Messages.Connected_LoggingIn.Text);
                }

                if (!_Ftp.IsAuthenticated)
                {
                    _Ftp.Login(Data.Connection);
                    TaskMonitoringInfo.TraceHelper.Add(Messages.LoginSuccessful.Text);
                }

                done = true;
            }
            catch (Exception ex)
            {
                // With RetryCount 2, failures of attempts 1 and 2 are traced and retried at once
                // with no delay, and the third failure, with attemptCount 3 above 2, is rethrown.
                TaskMonitoringInfo.TraceHelper.Add(
                    $"Attempt {attemptCount} failed for FTP object {_Ftp.Tag}. Error: {ex.Message}");
                if (attemptCount > RetryCount)
                {
                    throw;
                }
            }
        }
    }

    private void _Ftp_BatchTransferProgress(object sender, RemoteFileBatchTransferProgressEventArgs e)
    {
        string from, to;
        // Downloads trace as remote to local; every other state traces as local to remote.
        if (e.State == FtpTransferState.Downloading)
        {
            from = e.RemotePath;
            to = e.LocalPath;
        }
        else
        {
            from = e.LocalPath;
            to = e.RemotePath;
        }


        var data = (FtpMonitoringInfo)TaskMonitoringInfo;
        data.LocalFile = e.LocalPath;
        data.RemoteFile = e.RemotePath;
        data.FilesProcessedCount = e.FilesTransferred;

        switch (e.Operation)
        {
            // FilesProcessed + 1 numbers the file being started, so the first of 3 traces as 1 of
            // 3; on FileTransferred the count already includes it.
            case RemoteFileBatchTransferOperation.FileTransferStarting:
                TaskMonitoringInfo.TraceHelper.Add(string.Format(
                    Messages.StartingTransferFromP0ToP1_FileP2OfP3.Text,
                    from, to, e.FilesProcessed + 1, e.FilesTotal));
                _currentFileLength = e.CurrentFileLength;
                break;

            case RemoteFileBatchTransferOperation.FileTransferred:
                TaskMonitoringInfo.TraceHelper.Add(string.Format(
                    Messages.TransferFromP0ToP1Completed_FileP2P3.Text,
                    from, to, e.FilesProcessed, e.FilesTotal));
                break;
        }
    }

    private void _Ftp_TransferProgress(object sender, RemoteFileTransferProgressEventArgs e)
    {
        var path = e.State == FtpTransferState.Downloading ? e.RemotePath : e.LocalPath;
        // Decimal division avoids integer truncation: 500 of 2000 bytes gives 0.25, times 100 is
        // 25; a zero length yields 0 instead of dividing by zero.
        var percentage = _currentFileLength == 0 ? 0 : (double)((decimal)e.BytesTransferred / _currentFileLength) * 100;

        if (percentage > 100)
        {
            percentage = 100; //Caps percentage at 100%
        }

        TaskMonitoringInfo.PercentCompleted = percentage;

        // "###" has no zero placeholder, so 25.6 prints as 26 and 0 prints as nothing; other
        // states leave NormalProgress unchanged.
        switch (e.State)
        {
            case FtpTransferState.Downloading:
            case FtpTransferState.Uploading:
                ((TaskMonitoringInfo)TaskMonitoringInfo).NormalProgress = string.Format(Strings.P1OfFileP0Transfered_P2Bytes, path,
                    percentage.ToString("###"), e.BytesTransferred);
                break;
        }
    }

    private void _Ftp_BatchProblemDetected(object sender, FtpBatchTransferProblemDetectedEventArgs e)
    {
    }

    /// <summary>
    /// Localized format strings read once at type initialization and passed to RaiseOnePathError or
    /// RaiseTwoPathError according to how many paths they name.
    /// </summary>
    private static readonly string RenameError = Messages.CouldNotRenameP0ToP1.Text;
    private static readonly string DownloadError = Messages.CouldNotDownloadP0ToP1.Text;
    private static readonly string UploadError = Messages.CouldNotUploadP0ToP1.Text;
    private static readonly string RemoveDirectoryError = Messages.CouldNotRemoveDirectoryP0.Text;
    private static readonly string DeleteFileError = Messages.CouldNotDeleteFileP0.Text;
    private static readonly string UploadUniqueError = Messages.CouldNotUploadP0WithAUniqueName.Text;
}

/// <summary>
/// Monitoring data for an FTP step; the batch progress handler fills in the current local and
/// remote file and the number of files transferred so far.
/// </summary>
public class FtpMonitoringInfo : TaskMonitoringInfo
{
    public string LocalFile { get; set; }
    public string RemoteFile { get; set; }
    public int FilesProcessedCount { get; set; }
}

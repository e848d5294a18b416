/*
 * Lists files on a remote FTP location as records, one record per entry.
 * `FtpFileSystemReader.Open` connects with retries and lists the remote path, optionally including
 * subdirectories. It keeps the entries that match the wildcard filter, drops directories unless
 * they are wanted, and disconnects. `ReadNextRecord` then walks that in-memory array. In the
 * transformation role, `FtpFileSystemSetProcessor` creates one reader per task. Each reader's path
 * can come from the task's "Input" object. Its output record pairs the file record with the task's
 * second referenced object.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Dataflow;

internal class FtpFileSystemSetProcessor : ReaderSetProcessorBase
{
  private readonly DataflowItemDataSourceFtpFileSystem Data;

  public FtpFileSystemSetProcessor(DataflowRuntimeContext context, DataflowItemDataSourceFtpFileSystem fileSystem)
    : base(context, fileSystem)
  {
    Data = fileSystem;
  }

  protected override IReader CreateReader(IDataflowTask task)
  {
    // The path chosen for this task is given to the reader only; the shared item data keeps the
    // configured path.
    IReader reader = new FtpFileSystemReader(Context, Data, RemotePathMapped(task.Mapped));

    return reader;
  }

  private FilePath RemotePathMapped(IDataObject dataMapped)
  {
    var inputMapped = dataMapped.GetReferencedOrNull("Input");

    if (inputMapped is null)
    {
      // Without an "Input" object, or without a `RemotePath` value in it, the configured path is
      // used.
      return Data.RemotePath;
    }

    var remotePath = inputMapped.GetValueSafe("RemotePath");

    return remotePath is not null ? new FilePath(remotePath.ToString(), true) : Data.RemotePath;
  }

  protected override RecordObject BuildOutput(IDataflowTask task, RecordObject obj)
  {
    var outboundMeta = Data.OutboundMeta;

    var root = new RecordObject(outboundMeta, Context);
    // The file record is re-typed to the first referenced meta of the outbound meta, so it fits
    // slot 0 of the root.
    obj.Meta = Data.OutboundMeta.GetReferencedAt(0);

    root.SetReferenced(obj, 0);
    // The task's mapped object at index 1 is carried through unchanged next to the listed file.
    root.SetReferenced(task.Mapped.GetReferenced(1), 1);

    return root;
  }
}

internal class FtpFileSystemReader : BaseReader
{
  private IRemoteFileWrapper _Ftp;
  private FtpFileStruct[] _FtpFileInfos;
  private int _NextRecord;
  private FilePath _RemotePath;
  public FtpFileSystemReader(IFlowRuntimeContext context, DataflowItemDataSourceFtpFileSystem fileSystem, FilePath? remotePath = null)
  {
    Context = context;
    Data = fileSystem;
    _RemotePath = remotePath ?? fileSystem.RemotePath;
  }

  private DataflowItemDataSourceFtpFileSystem Data { get; }

  /// <summary>
  /// Fixes the path to remove quotes and replace backslashes with forward slashes.
  /// </summary>
  /// <param name="path">Provided path to fix</param>
  /// <returns>"Fixed" version of the provided path</returns>
  private string? FixRemotePath(string? path) => path?.Trim('"')?.Replace("\\", "/");

  public override void Open()
  {
    try
    {
      _Ftp = new RemoteFileWrapperFactory(null).GetWrapper(Data.Connection);

      Connect();

      var list = new List<FtpFileStruct>();

      String? filter = null;

      if (!string.IsNullOrEmpty(Data.Filter))
      {
        filter = Data.Filter;
      }

      // We explicitly want to fix the remote path as user might have just added it in the UI in Windows format.
      _RemotePath.Path = FixRemotePath(_RemotePath.Path) ?? _RemotePath.Path;

      var fileStructs = _Ftp.GetList(_RemotePath.Path, null, Data.SearchInSubdirectories);
      foreach (var fileStruct in fileStructs)
      {
        // A null or empty filter keeps every entry; otherwise entry names are matched against the
        // wildcard pattern.
        if (string.IsNullOrEmpty(filter) || CloudHelper.MatchesWildcard(fileStruct.Name, filter))
        {
          list.Add(fileStruct);
        }
      }

      _FtpFileInfos = list.ToArray();

      if (!Data.IncludeEntriesForDirectories)
      {
        _FtpFileInfos = _FtpFileInfos.Where(f => !f.IsDirectory).ToArray();
      }

      _IsOpen = true;
    }
    catch (Exception ex)
    {
      throw new TransferException(string.Format(Messages.CannotAccessP0_P1.Text, _RemotePath.Path, ex.Message), ex, Name);
    }
    finally
    {
      // Runs on success too, since the listing is kept in `_FtpFileInfos` and reading needs no
      // connection.
      Disconnect();
    }
  }

  private void Connect()
  {
    var retryAttempt = 0;
    var isConnected = false;
    // Makes at most `RetryCount` attempts, and always at least one. With `RetryCount` 3, the third
    // failure is rethrown; with 0, the first failure is.
    while (retryAttempt <= Data.Connection.RetryCount && !isConnected)
    {
      try
      {
        retryAttempt++;

        Context.AddTrace(string.Format(Messages.EstablishingFTPConnectionToP0.Text, Data.Connection.Url));

        _Ftp.Connect(Data.Connection);

        Context.AddTrace(Messages.Connected_LoggingIn.Text);

        _Ftp.Login(Data.Connection);

        Context.AddTrace(Messages.LoginSuccessful.Text);
        isConnected = true;
      }
      catch (Exception ex)
      {
        Context.AddTrace($"Attempt {retryAttempt} failed for FTP {_Ftp.Tag}. Error: {ex.Message}");

        var isLastAttempt = retryAttempt >= Data.Connection.RetryCount;

        if (isLastAttempt)
        {
          throw;
        }
      }
    }
  }

  private void Disconnect() => _Ftp?.Disconnect();

  protected override void OnClose()
  {
  }

  protected override RecordObject? ReadNextRecord()
  {
    try
    {
      // Returns null before `Open` succeeds and after the last listed entry, which ends the read.
      if (!_IsOpen)
      {
        return null;
      }

      if (_NextRecord >= _FtpFileInfos.Length)
      {
        return null;
      }

      var ftpFileInfo = _FtpFileInfos[_NextRecord++];
      var record = FtpFileProcessor.CreateRecord(ftpFileInfo);

      return record;
    }
    catch (Exception ex)
    {
      throw new TransferException(ex.Message, ex, Name);
    }
  }
}

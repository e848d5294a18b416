/*
 * Entries are kept as byte arrays in an ArchiveDict. Reads return a MemoryStream over the stored
 * bytes, and write streams are not supported. The constructor initializes the dictionary before
 * running the base Init. OnClose closes and disposes the dictionary before uploading and before
 * the base close runs.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Archive stored as a single database file. Cloud files are handled through a local copy that is
/// uploaded on close unless the archive is read-only.
/// </summary>
public class LorlaviaArchiveSqlite : LorlaviaArchive
{
    private readonly ArchiveDict Archive;
    private string CarFileName { get; }
    private ConfigFile _configFile;
    private readonly bool _isReadonly;

    public LorlaviaArchiveSqlite(string filePath, string configFilePath, bool isReadonly = true, bool isRunTime = false, IFileContext fileContext = null)
        : base(filePath, configFilePath, isReadonly, isRunTime)
    {
        CarFileName = FilePath.GetFileName(filePath);
        _isReadonly = isReadonly;
        var carFilePath = filePath;
        if (filePath.IsCloudPath())
        {
            var extension = FilePath.GetExtension(filePath);
            try
            {
                carFilePath = CloudPath.GetLocalCopy(filePath, extension, fileContext);
            }
            catch (CPException)
            {
                // A cloud file that cannot be fetched is fatal only for a read-only archive; a
                // writable one is built on a temp file with the same extension.
                if (isReadonly)
                    throw new TransferException(string.Format(Localizable.Messages.FileP0NotFoundInRepository.Text, filePath));
                carFilePath = TempFileManager.GetTempFileName("FSTemp", extension);
            }
        }

        Archive = new ArchiveDict(carFilePath, false, 10, isReadOnly: isReadonly) { FileContext = fileContext };
        
        Archive.Initialize();
        Init();
    }

    ~LorlaviaArchiveSqlite()
    {
        Dispose(false);
    }

    /// <summary>
    /// The config is fetched from the base once and then kept for the archive's lifetime.
    /// </summary>
    public override ConfigFile ConfigFile => _configFile ??= base.ConfigFile;

    protected override Stream CreateWriteStream(string filePath, IFileContext context)
    {
        throw new NotSupportedException();
    }

    public override void AddFile(string filePath, string key)
    {
        var data = FilePath.ReadAllBytes(filePath);
        Archive[key] = data;
    }

    public override void AddFile(string filePath, string key, MemoryStream stream)
    {
        // The caller's stream is disposed here once its bytes are copied.
        using (stream)
            Archive[key] = stream.ToArray();
    }

    public override bool DoesFileExist(string filePath)
    {
        // Existence is checked against FileMap rather than against the dictionary itself.
        return FileMap.ContainsKey(filePath);
    }

    protected override Stream CreateReadStreamImp(string filePath, IFileContext context = null)
    {
        MemoryStream memoryStream = Archive.TryGetValue(filePath, out var value) ? new MemoryStream(value): default;
        if (memoryStream == null)
            throw new TransferException(string.Format(Localizable.Messages.FileP0NotFoundInRepository.Text, filePath));

        return memoryStream;
    }

    protected override void OnClose()
    {
        Archive?.Close();
       ((DisposableBase)Archive)?.Dispose();
        // Archive.FilePath is the local copy, which is uploaded to the cloud path's directory
        // under the original file name.
        if(!_isReadonly && Path.IsCloudPath())
            CloudPath.Upload(Archive.FilePath, FilePath.GetDirectoryName(Path, true), CarFileName);

        base.OnClose();
    }
    
    protected override void Dispose(bool disposing)
    {
        // Only an explicit Dispose closes the archive; the finalizer passes false and so skips
        // Close.
        if (disposing)
            Close();
        
        base.Dispose(disposing);
    }

    protected override void OnReset()
    {
        base.OnReset();
        Archive?.Reset();
    }
}

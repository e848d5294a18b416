/*
 * Hands out one SharedExcelFile per file path, so several destinations in a job write into the
 * same workbook. Get looks the path up case-insensitively under a lock and creates the entry on
 * first use. OnClose closes every file not yet closed and writes a job trace line for each one.
 * OnReset empties the map.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal class SharedExcelFileManager(JobMonitoringInfoBase monitoringInfo, TraceWriter traceWriter) : Processor, ISharedExcelFileManager
{
    private readonly object _Locker = new object();
    private readonly TraceWriter _TraceWriter = traceWriter;
    private readonly JobMonitoringInfoBase MonitoringInfo = monitoringInfo;
    private readonly ConcurrentDictionary<string, SharedExcelFile> SharedFiles = new();

    public SharedExcelFileManager(SharedExcelFileManager contextSharedExcelFileManager) : this(
        contextSharedExcelFileManager.MonitoringInfo, contextSharedExcelFileManager._TraceWriter)
    {
        // The copy shares the source's dictionary instance, so files registered through either
        // manager are seen by both.
        SharedFiles = contextSharedExcelFileManager.SharedFiles;
    }

    private IServerComponentHost Host => MonitoringInfo.Host;

    public override TraceWriter TraceWriter => _TraceWriter;

    public SharedExcelFile Get(string filePath, IFileContext context, bool loadExisting = false)
    {
        // Upper-casing the key makes "C:\Out\a.xlsx" and "c:\out\A.XLSX" map to the same entry.
        var fileKey = filePath.ToUpper();

        SharedExcelFile sharedFile;
        lock (_Locker)
        {
            if (SharedFiles.TryGetValue(fileKey, out sharedFile))
            {
                // A path already in use must be requested with the same append mode it was created
                // with; a mismatch throws instead of returning the shared file.
                if (loadExisting != sharedFile.Append)
                {
                    throw new TransferException(
                        string.Format(Localizable.Messages.ExcelFileP0IsUsedByMultipleDestinations_AppendIsNotAllowedInThatCase.Text,
                            filePath), null);
                }

                return sharedFile;
            }

            sharedFile = new SharedExcelFile(filePath, loadExisting, TraceWriter, context);
            SharedFiles.TryAdd(fileKey, sharedFile);
        }

        return sharedFile;
    }

    protected override void OnReset()
    {
        base.OnReset();

        lock (_Locker)
        {
            SharedFiles?.Clear();
        }
    }

    public void AddFilePathTrace(string filePath, string fileType)
    {
        MonitoringInfo.TraceWriter.WriteJobTrace($"{fileType}  {FilePath.ToClientTrace(Host, filePath)}", TraceSeverity.Info, TraceEvent.SubJobStart);
    }

    protected override void OnClose()
    {
        lock (_Locker)
        {
            foreach (var sharedFile in SharedFiles.Values)
            {
                if (!sharedFile.IsClosed)
                {
                    sharedFile.Close();

                    // The trace line is written only when MonitoringInfo is set, since
                    // AddFilePathTrace reads its TraceWriter.
                    if (MonitoringInfo != null)
                    {
                        AddFilePathTrace(sharedFile.FilePath, Localizable.Strings.Destination);
                    }
                }
            }
        }
    }
}

/*
 * Serves preview records to a caller page by page as an AObject. The constructor picks the record
 * source: a SQLite temp file with its meta when the license allows an embedded server, and
 * otherwise the host database rows for the process id. GetData reads a page from that source and
 * disposes the preview data once the page shows nothing more remains.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Provides a read-only stream of records for the data preview
/// </summary>
public class PreviewDataReader
{
    private readonly IServerComponentHost _host;
    private readonly PreviewRecordReaderBase _reader;
    private readonly string _previewTempFilePath;
    private readonly IMetaObject _previewMeta;

    public PreviewDataReader(IServerComponentHost host, long processId, string tempFilePath = null, IMetaObject previewMeta = null)
    {
        _host = host;
        _previewTempFilePath = tempFilePath;
        _previewMeta = previewMeta;

        if (JaldaLinContext.Client.LicenseManager?.AllowEmbeddedServer == true)
        {
            _reader = new PreviewRecordReaderSqlite(_previewTempFilePath, _previewMeta);
        }
        else
        {
            _reader = new PreviewRecordReaderDatabase(_host.DbInfo, processId);
        }
    }

    public AObject GetData(PreviewDataRequest requestInfo)
    {
        if (requestInfo.StartIndex < 0) return null;

        var target = new AObject();

        var hasMore = false;
        var converted = true;

        foreach (var record in _reader.Read(requestInfo.StartIndex, requestInfo.MaxCount))
        {
            // The type is built once, from the first record's meta, and an empty page leaves the
            // target without a type.
            if (converted)
            {
                AObjectConversion.ToAType(record.Meta, target);
                converted = false;
            }

            record.Data.SetType(target);
            record.Data.HasErrors = record.HasError;

            target.rows.Add(record.Data);
        }

        // With MaxCount 50, a page of 50 rows keeps the data for the next request, while a page of
        // 30 disposes it. An empty page also disposes it.
        hasMore = requestInfo.MaxCount > 0 && target.rows.Count >= requestInfo.MaxCount;

        // The preview data is disposed once a page comes back with fewer records than requested,
        // or after a request for all records (MaxCount 0).
        if (!hasMore)
        {
            DisposePreviewData();
        }

        return target;
    }

    public PreviewJobInfo GetPreviewMonitoringInfo(long jobid)
    {
        var monitoringInfoReader = new PreviewJobInfoPersister(_host.DbInfo);
        using (var context = _host.CreateAndOpenConnection(HostConnectionUsage.None))
        {
            var result = monitoringInfoReader.Load(jobid, context);

            return result;
        }
    }

    public void DisposePreviewData() => _reader?.DisposePreviewData();
}

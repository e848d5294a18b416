/*
 * View process that adds each returned record to a DataProfile with case-insensitive unique
 * statistics. Preview requests return the current profile as an AObject. On close, the profile is
 * converted to data objects and written through a database preview writer keyed by the process Id.
 * Visualization is not supported.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server;

internal class DataflowProfileServerProcess : DataflowViewServerProcess
{
    private DataProfile Profile;

    public DataflowProfileServerProcess(IServerComponentHost host, Job job) : base(host, job)
    {
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Recreated on every initialize, after base.OnInitialize has built the preview pipeline.
        Profile = new DataProfile(FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive);
    }

    public override PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
    {
        // Built from the profile as it stands at call time, so a request during the run sees
        // partial statistics.
        AObject data = new ObjectProfileDataSetBuilder().ToAObject(Profile.DisplayDestination);

        return new PreviewResponse
        {
            Data = data,
            MoreRecords = false
        };
    }

    protected override void ProcessRecord(RecordObject obj)
    {
        Profile.Add(obj);
    }

    public override VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo)
    {
        throw new NotSupportedException();
    }

    protected override void OnClose()
    {
        try
        {
            // The profile is written before the base close; exceptions from either are reported
            // rather than thrown.
            WriteProfiledDataToDatabase();
            base.OnClose();
        }
        catch (Exception exception)
        {
            RaiseUnhandledException(exception);
        }
    }

    private void WriteProfiledDataToDatabase()
    {
        AObject data = new ObjectProfileDataSetBuilder().ToAObject(Profile.DisplayDestination);
        var dataObjectList = data.ToDataObjects();

        PreviewRecordWriterDatabase previewDbWriter = new PreviewRecordWriterDatabase(Host.DbInfo, Id);

        previewDbWriter.Initialize();
        previewDbWriter.Start();
        previewDbWriter.UnhandledException += PreviewRecordWriterUnhandledException;

        foreach (var dataObject in dataObjectList)
        {
            // Each data object is wrapped as a RecordObject, the form the writer's Add takes.
            previewDbWriter.Add(new RecordObject(dataObject));
        }

        previewDbWriter?.Close();
        previewDbWriter?.Dispose();
    }

    private void PreviewRecordWriterUnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }
}

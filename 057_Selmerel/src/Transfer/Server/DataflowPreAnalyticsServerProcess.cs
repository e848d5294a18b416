/*
 * View process that adds each returned record to a PreAnalyticsTest and answers preview requests
 * with the object that test builds, in one block. Visualization is not supported.
 */
using Selmerel.Core;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server;

internal class DataflowPreAnalyticsServerProcess : DataflowViewServerProcess
{
    private PreAnalyticsTest Test;

    public DataflowPreAnalyticsServerProcess(IServerComponentHost host, Job job) : base(host, job)
    {
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Created after base.OnInitialize has built the preview pipeline.
        Test = new PreAnalyticsTest();
    }


    public override PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
    {
        AObject data = Test.getAObject();

        return new PreviewResponse
        {
            Data = data,
            MoreRecords = false
        };
    }

    protected override void ProcessRecord(RecordObject obj)
    {
        Test.Add(obj);
    }

    public override VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo)
    {
        throw new NotSupportedException();
    }
}

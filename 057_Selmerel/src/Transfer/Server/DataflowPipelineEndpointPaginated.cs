/*
 * Endpoint variant for responses delivered in pages. The paginated response item's processor
 * raises PageProcessed for each page, and each page is sent to the caller through Release.
 * IsRunning records whether more pages remain, so the next request either starts the pipeline or
 * resumes the pagination processor.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class DataflowPipelineEndpointPaginated : DataflowPipelineEndpoint
{
    public DataflowPipelineEndpointPaginated(Job job, IServerComponentHost host, DataflowChain chain) : base(job, host, chain)
    {
    }


    /// <summary>
    /// Set only when the paginated item's processor implements IReleasePagedRecords; otherwise it
    /// stays null and resuming does nothing.
    /// </summary>
    private IReleasePagedRecords PaginationProcessor { get; set; }

    public bool IsRunning { get; private set; }


    protected override void OnInitialize()
    {
        Processed = Mapped = null;
        PaginationProcessor = null;
        IsRunning = false;
        base.OnInitialize();
    }

    protected override void AttachResponseEventHandler()
    {
        base.AttachResponseEventHandler();
        // The cast is valid because OnInitialize keeps only items with REST response data in
        // ResponseItems.
        DataflowChainItem okItem = ResponseItems?
            .FirstOrDefault(x => ((DataflowItemDataRestResponse)x.Action.ItemData).IsPaginated());

        RegisterPagedAction(okItem);
    }

    private void RegisterPagedAction(DataflowChainItemBase okItem)
    {
        if (okItem?.Processor is not IReleasePagedRecords pagedReader)
        {
            return;
        }

        PaginationProcessor = pagedReader;
        PaginationProcessor.PageProcessed += PageReleased;
    }

    protected override void StopSuspending()
    {
        IsRunning = false;
    }

    protected override void OnReset()
    {
        base.OnReset();
        IsRunning = false;
    }

    private void PageReleased(object sender, EventArgsPagedProcessor e)
    {
        // Example: a page with IsLastPage false keeps IsRunning true, so the next ProcessRequest
        // resumes. On the last page the pipeline closes before Release sends that final page.
        IsRunning = !e.IsLastPage;
        Processed = e.Record;
        if (!IsRunning)
        {
            Close();
        }

        Release();
    }


    protected override void StartProcessing()
    {
        if (!IsRunning)
        {
            StartPipeline();
        }
        else
        {
            ResumePagination();
        }
    }

    private void ResumePagination()
    {
        PaginationProcessor?.Resume();
    }
}

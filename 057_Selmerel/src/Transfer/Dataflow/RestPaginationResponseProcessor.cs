/*
 * Collects mapped response records and, while a cursor is held, releases them in pages instead of
 * as one final response. Each Process call adds the task's record to a PaginatedResponseBag. Once
 * the bag holds PageSize plus one records, the collected content is built into a response record
 * and raised through PageProcessed, ClearReleased is called on the bag, and the calling thread
 * blocks until Resume sets CanContinuePaging. OnStarting creates the cursor from the API runtime
 * context; without a cursor there is no page limit. EndOfInput emits the final record with an
 * empty cursor.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;
using CursorInfo = Selmerel.Transfer.Server.CursorInfo;

namespace Selmerel.Transfer.Dataflow;

internal class RestPaginationResponseProcessor : RestResponseProcessor, IRequiresStartofInputNotification,
    IReleasePagedRecords
{
    /// <summary>
    /// Set by Resume and reset by WaitForPagination, so each Resume lets one blocked page continue.
    /// </summary>
    public bool CanContinuePaging;
    private CursorInfo CursorInfo;
    private readonly MetaObject MetaObjectWithCursor;
    public event EventHandler<EventArgsPagedProcessor> PageProcessed;

    /// <summary>
    /// Added to PageSize in IsPageLimit, so with a page size of 50 a page is released when the bag
    /// holds 51 records.
    /// </summary>
    private int PeekToEof = 1;

    public RestPaginationResponseProcessor(DataflowItemDataRestResponse output, IFlowRuntimeContext context) : base(
        output, context)
    {
        CursorInfo = null;
        MetaObjectWithCursor = new RestPublishingLayoutHandler(output).BodyMetaWithCursor();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Runs after the base so that this bag, sized to the configured page size, replaces the
        // plain ResponseBag the base creates.
        ResponseHandler = new PaginatedResponseBag(RestResponse.ResponseOptions.PageSize);
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Without a cursor no page limit applies until OnStarting supplies a new one.
        CursorInfo = null;
    }

    public void Resume()
    {
        CanContinuePaging = true;
        // Clearing CursorInfo lets the next OnStarting build a fresh cursor, because OnStarting
        // creates one only when none is held.
        CursorInfo = null;
    }

    public void OnStarting(ApiRuntimeContext runtimeContext)
    {
        if (CursorInfo == null && runtimeContext != null)
        {
            CursorInfo = new CursorInfo(runtimeContext, RestResponse.ResponseOptions.PageSize);
        }
    }

    public override void Process(IDataflowTask task)
    {
        base.Process(task);
        if (!IsPageLimit())
            return;
        StartReleasing();
    }

    private void StartReleasing()
    {
        ReleasePage();
        ResponseHandler.ClearReleased();
        // Blocks this thread, polling every 10 ms, until another caller invokes Resume.
        WaitForPagination();
    }

    private void WaitForPagination()
    {
        while (!CanContinuePaging)
        {
            Thread.Sleep(10);
        }

        CanContinuePaging = false;
    }

    private bool IsPageLimit()
    {
        // False whenever there is no cursor, so a run without one collects everything until
        // EndOfInput.
        return CursorInfo?.Cursor != null && ResponseHandler.RecordCount == CursorInfo.PageSize + PeekToEof;
    }

    private void ReleasePage()
    {
        var record = (RecordObject)BuildResponseRecord();
        InvokeRelease(record);
    }

    /// <summary>
    /// Overrides the base response info so the page's Content field holds a JSON document of the
    /// collected items plus the cursor.
    /// </summary>
    protected override void AddResponseInfo(RecordObject[] input, RecordObject output, bool isLastPage)
    {
        var responseInfoBuilder = new ResponseInfoBuilder(input, this);
        responseInfoBuilder.BuildPageResponseInfo(
            output, NodeResponseInfoIndex)
            .SetValueSafe("Content", GetPageContent(input, isLastPage));
    }

    private string GetPageContent(RecordObject[] input, bool isLastPage)
    {
        var finalMeta = new RecordObject(MetaObjectWithCursor);

        // The first referenced meta of the cursor layout is the root that holds the Cursor value
        // and, in its first child collection, the items.
        var root = new RecordObject(MetaObjectWithCursor.Referenced[0]);
        finalMeta.SetReferenced(root, 0);
        root.SetValueSafe("Cursor", GetCursor(isLastPage));

        input
            .SelectMany(FindInputItems)
            .ForEach(obj => { root.Children[0].Add(obj); });
        return finalMeta.ToJson();
    }

    private string GetCursor(bool isLastPage)
    {
        // The last page gets an empty cursor; other pages take the value of the cursor's E member.
        return isLastPage ? string.Empty : CursorInfo.Cursor.E;
    }

    private void InvokeRelease(RecordObject record, bool isLastPage = false)
    {
        PageProcessed?.Invoke(this, new EventArgsPagedProcessor { Record = record, IsLastPage = isLastPage });
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Only the completing call builds output, and it passes isLastPage so the Content cursor
        // is empty.
        if (!endOfInputComplete) return;
        var record = (RecordObject)BuildResponseRecord(true);
        RaiseTaskCompleted(record, false);
    }
}

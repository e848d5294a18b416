/*
 * Gathers mapped records during a dataflow run and, when input ends, combines them into one
 * response record shaped by the response's OutboundMeta. Process stores each usable record in a
 * ResponseBag. EndOfInput then builds the response info and headers from the collected records,
 * and adds the body unless the layout has no body slot or the runtime is an API runtime.
 * AddResponseInfo is overridable, which the paginated subclass uses to add page content.
 */
using System.Collections;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class RestResponseProcessor : RestOutputProcessorBase
{
    protected ResponseBag ResponseHandler;
    protected readonly DataflowRuntimeContext RuntimeContext;

    public RestResponseProcessor(DataflowItemDataRestResponse output, IFlowRuntimeContext context) : base(
        output, context)
    {
        RuntimeContext = (DataflowRuntimeContext)context;
        ResponseHandler = new ResponseBag();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        ResponseHandler = new ResponseBag();
    }

    protected override void OnReset()
    {
        ResponseHandler.ClearReleased();
    }

    public override void Process(IDataflowTask task)
    {
        // Records are skipped when there is no mapped record, or when
        // DoNotProcessRecordsWithErrors is set and the record has errors.
        if (task.Mapped == null || RestResponse.DoNotProcessRecordsWithErrors && task.Mapped.HasErrors)
            return;
        ResponseHandler.Process(task);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        if (!endOfInputComplete) return;
        IDataObject record = BuildResponseRecord();
        RaiseTaskCompleted(record, false);
    }

    protected IDataObject BuildResponseRecord(bool isLastPage = false)
    {
        var responseMetaBody = ResponseHandler.GetRecords().ToArray();

        // With no collected records null is returned, and EndOfInput then raises completion with a
        // null record.
        if (responseMetaBody.Length == 0)
            return null;

        var record = Context.GetFromCacheOrCreate(RestResponse.OutboundMeta);

        BuildResponseRecord(responseMetaBody, record, isLastPage);
        return record;
    }

    private void BuildResponseRecord(RecordObject[] input, RecordObject output, bool isLastPage)
    {
        IList childCollection = null;

        // static Info (except body)
        AddResponseInfo(input, output, isLastPage);
        // Headers come from the first collected record only; input is non-empty here because the
        // caller returns earlier on zero records.
        AddHeaders(output, input.First());

        // no body, only headers and meta-info are returned as output
        if (NodeJsonBodyIndex < 0 || RuntimeContext.IsApiRuntime) return;

        // Body
        RecordObject body = Context.GetFromCacheOrCreate(output.GetReferenced(NodeJsonBodyIndex));
        output.SetReferenced(body, NodeJsonBodyIndex);

        // With an item collection, every non-null collected item takes the output items' meta and
        // is added to the body's first child collection; CDataObject items also get the output
        // path.
        if (HasItemCollection)
        {
            childCollection = body.Children[0];

            // childCollection can be empty in error scenarios
            if (input.Length == 0) return;
            input
                .SelectMany(FindInputItems)
                .ForEach(toRelease =>
                {
                    if (toRelease == null)
                        return;
                    toRelease.Meta = OutputItemsPath.Meta;
                    if(toRelease is CDataObject info)
                        info.Path = OutputItemsPath;
                    childCollection?.Add(toRelease);
                });
        }
        else
        {
            // Without a collection, only the first item found becomes the body, replacing the
            // cached body record set above.
            var child = (IEditableObject)input
                .SelectMany(FindInputItems)
                .FirstOrDefault();

            if (child == null) return;

            // This path is used in the solitary nested fields case.
            output.SetReferenced(child, NodeJsonBodyIndex);
        }
    }
}

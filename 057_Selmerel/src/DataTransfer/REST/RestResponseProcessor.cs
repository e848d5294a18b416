/*
 * Collects the records of incoming tasks in a ResponseBag and, once input is complete, builds one
 * response record from them and raises it as the task result. An empty bag gives the configured
 * default empty response. Otherwise a cached outbound record receives response info, headers from
 * the first input record and, outside API runtime, a JSON body made of the items found in the
 * inputs.
 */
using System.Collections;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

internal class RestResponseProcessor : RestOutputProcessorBase
{
    protected readonly DataflowRuntimeContext RuntimeContext;
    /// <summary>
    /// Recreated on each initialize, so records do not carry over between runs; OnReset clears only
    /// released ones.
    /// </summary>
    protected ResponseBag ResponseHandler;

    public RestResponseProcessor(DataflowItemDataRestResponse output, IFlowRuntimeContext context)
        : base(output, context)
    {
        // The cast throws InvalidCastException for any other IFlowRuntimeContext.
        RuntimeContext   = (DataflowRuntimeContext) context;
        this.ResponseHandler = new ResponseBag();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        this.ResponseHandler = new ResponseBag();
    }

    protected override void OnReset()
    {
        ResponseHandler.ClearReleased();
    }

    public override void Process(IDataflowTask task)
    {
        // Records with errors are dropped only when the response is set to skip them.
        if (task.Mapped is null || (RestResponse.DoNotProcessRecordsWithErrors && task.Mapped.HasErrors))
        {
            return;
        }

        this.ResponseHandler.Process(task);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // When endOfInputComplete is false nothing is built or raised.
        if (!endOfInputComplete)
        {
            return;
        }

        var output = this.BuildResponseRecord(Context.Host);

        RaiseTaskCompleted(output, false);
    }

    protected IDataObject BuildResponseRecord(IServerComponentHost host, bool isLastPage = false)
    {
        var input = ResponseHandler.GetRecords().ToArray();

        if (input.Length == 0)
        {
            return GetEmptyResponse();
        }

        var output = Context.GetFromCacheOrCreate(RestResponse.OutboundMeta);

        BuildResponseRecord(host, input, output, isLastPage);

        return output;
    }

    private RecordObject GetEmptyResponse()
    {
        var emptyResponseModel = RestResponse.EmptyResponseModel;
        var emptyResponseInfoBuilder = EmptyResponseFactory.GetBuilder(RestResponse, emptyResponseModel);
        return emptyResponseInfoBuilder.GetDefaultResponse();
    }

    private void BuildResponseRecord(IServerComponentHost host, RecordObject[] input, RecordObject output, bool isLastPage)
    {
        AddResponseInfo(host, input, output, isLastPage);
        AddHeaders(output, input.First());

        // A negative body index means the output has no JSON body, and in API runtime the body is
        // not built here.
        if (NodeJsonBodyIndex < 0 || RuntimeContext.IsApiRuntime)
        {
            return;
        }

        // Checks for nodejsonbody
        var body = Context.GetFromCacheOrCreate(output.GetReferenced(NodeJsonBodyIndex));
        output.SetReferenced(body, NodeJsonBodyIndex);

        IList childCollection = null;

        // With an item collection, each item found gets the output items path's metadata, and its
        // path too when it is a CDataObject, and is appended to the body's first child collection.
        // Without one, only the first item found becomes the body, and nothing is set if none is
        // found.
        if (HasItemCollection)
        {
            childCollection = body.Children[0];

            if (input.Length == 0)
            {
                return;
            }

            input.SelectMany(FindInputItems)
                .ForEach(toRelease =>
                {
                    if (toRelease is null)
                    {
                        return;
                    }

                    toRelease.Meta = OutputItemsPath.Meta;

                    if (toRelease is CDataObject edc)
                    {
                        edc.Path = OutputItemsPath;
                    }

                    childCollection?.Add(toRelease);
                });
        }
        else if (input.SelectMany(FindInputItems).FirstOrDefault() is IEditableObject toSet)
        {
            output.SetReferenced(toSet, NodeJsonBodyIndex);
        }
    }
}

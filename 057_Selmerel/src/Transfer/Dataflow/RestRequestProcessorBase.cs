/*
 * Reshapes a mapped dataflow record into the REST request's outbound layout and mirrors its
 * parameter, header and request-info parts into the request item's ContextData. OnInitialize must
 * run first, because it finds where the Parameters, RequestInfo, Body and Headers slots sit in
 * both the outbound meta and the context meta; a negative position makes the matching step skip.
 * BuildOutput then edits the task's mapped record in place, swapping each user-mapped part for a
 * cached record from the runtime context that takes the user's values and messages. Process does
 * nothing here, so callers use BuildOutput directly.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class RestRequestProcessorBase : AsyncSetProcessorBase
{
    protected readonly DataflowItemDataRestRequest _RestRequest;

    /// <summary>
    /// Slot positions in OutboundMeta, set by SetIndexInformation; a negative value means the slot
    /// is absent.
    /// </summary>
    protected int _IndexOfParams;
    protected int _IndexOfRequestInfo;
    protected int _IndexOfRequestBody;
    protected int _IndexOfHeaders;
    /// <summary>
    /// Slot positions in the ContextData meta; there is no Body position because the body is not
    /// mirrored into the context.
    /// </summary>
    protected int _IndexofParamsInContext;
    protected int _IndexofRequestInfoInContext;
    protected int _IndexofHeadersInContext;

    public RestRequestProcessorBase(DataflowItemDataRestRequest dataflowItemDataRestInput,
        DataflowRuntimeContext context) :
        base(dataflowItemDataRestInput.Name)
    {
        Context = context;
        _RestRequest = dataflowItemDataRestInput;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        SetIndexInformation();
    }

    public override void Process(IDataflowTask task)
    {
    }

    private void SetIndexInformation()
    {
        _IndexOfParams = GetIndex("Parameters");
        _IndexOfRequestInfo = GetIndex("RequestInfo");
        _IndexOfRequestBody = GetIndex("Body");
        _IndexOfHeaders = GetIndex("Headers");

        _IndexofParamsInContext = GetIndexInContext("Parameters");
        _IndexofRequestInfoInContext = GetIndexInContext("RequestInfo");
        _IndexofHeadersInContext = GetIndexInContext("Headers");
    }

    private int GetIndexInContext(string constraint)
    {
        return _RestRequest.ContextData.Meta.GetReferencedIndex(constraint);
    }

    private int GetIndex(string constraint)
    {
        return _RestRequest.OutboundMeta.GetReferencedIndex(constraint);
    }

    public RecordObject BuildOutput(IDataflowTask task)
    {
        if (task.Mapped == null) return null;
        // The returned record is the task's own mapped record with its Meta switched to the
        // outbound layout, so the caller's object changes too.
        var record = task.Mapped;
        record.Meta = _RestRequest.OutboundMeta;
        AddParameters(task, record);
        AddHeaders(task, record);
        AddRequestInfo(task, record);
        AddRequestBody(task, record);

        return record;
    }

    private void AddHeaders(IDataflowTask task, RecordObject record)
    {
        if (_IndexOfHeaders < 0)
            return;
        var Info = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfHeaders));
        // The user's part is read before SetReferenced below replaces that slot, because record
        // and task.Mapped are the same object.
        var userMapped = task.Mapped.GetReferencedOrNull(_IndexOfHeaders);
        // For example, with nothing mapped and an all-empty cached record, the Headers slot stays
        // unset and ContextData is not updated.
        if (userMapped == null &&
            Info.AreAllValuesNullOrEmpty()) // Don't add empty Info; parameters, header, request info
            return;
        record.SetReferenced(Info, _IndexOfHeaders);
        Fill(Info, userMapped);
        SetContextParameters(Info, _IndexofHeadersInContext);
    }

    private void AddParameters(IDataflowTask task, RecordObject record)
    {
        if (_IndexOfParams < 0)
            return;
        var Info = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfParams));
        var userMapped = task.Mapped.GetReferencedOrNull(_IndexOfParams);
        if (userMapped == null &&
            Info.AreAllValuesNullOrEmpty()) // Don't add empty Info; parameters, header, request info
            return;
        record.SetReferenced(Info, _IndexOfParams);
        Fill(Info, userMapped);
        SetContextParameters(Info, _IndexofParamsInContext);
    }

    private void Fill(RecordObject Info, IDataObject userMapped)
    {
        if (userMapped == null)
            return;
        // Copies the source values from position 0, then appends any messages the source carries
        // as a RecordObject.
        Info.SetValues(userMapped.GetValues(), 0);
        SetMessages(Info, userMapped);
    }

    private void AddRequestInfo(IDataflowTask task, RecordObject record)
    {
        if (_IndexOfRequestInfo < 0)
            return;
        var Info = Context.GetFromCacheOrCreate(record.Meta.GetReferencedAt(_IndexOfRequestInfo));

        var userInfo = task.Mapped.GetReferencedOrNull(_IndexOfRequestInfo);
        // Unlike parameters and headers, request info is attached only when the user mapped it,
        // whatever the cached record holds.
        if (userInfo != null)
        {
            // Don't add empty Info; parameters, header, request info
            record.SetReferenced(Info, _IndexOfRequestInfo);
            Info.SetValues(userInfo.GetValues(), 0);
            SetMessages(Info, userInfo);

            // The endpoint part at reference 0 is attached as the user's own object, not copied
            // into the cached record.
            var userEndpoint = userInfo.GetReferencedOrNull(0);
            if (userEndpoint != null)
            {
                Info.SetReferenced(userEndpoint, 0);
            }

            SetContextRequestInfo(Info, userEndpoint);
        }
    }

    private void AddRequestBody(IDataflowTask task, RecordObject record)
    {
        if (_IndexOfRequestBody < 0)
            return;

        var dataType = record.Meta.GetReferencedAt(_IndexOfRequestBody);
        var requestBody = Context.GetFromCacheOrCreate(dataType);
        var userMapped = task.Mapped.GetReferencedOrNull(_IndexOfRequestBody);

        // The body is attached only when the user mapped a body with inner content; the cached
        // body record then references that content directly.
        if (userMapped != null)
        {
            var innerContent = userMapped.GetReferencedOrNull(0);

            if (innerContent == null) return;

            record.SetReferenced(requestBody, _IndexOfRequestBody);

            requestBody.SetReferenced(innerContent, 0);
        }
    }

    private void SetMessages(RecordObject target, IDataObject source)
    {
        var messages = (source as RecordObject)?.Messages;
        if (messages != null)
            target.Messages.AddRange(messages);
    }

    private void SetContextParameters(RecordObject paramsInfo, int index)
    {
        if (index < 0) return;

        // Places a cached record in the context slot and copies the just-filled outbound values
        // into it, so the context holds the same values as the output.
        var contextInfo = Context.GetFromCacheOrCreate(_RestRequest.ContextData.Meta.GetReferencedAt(index));
        _RestRequest.ContextData.SetReferenced(contextInfo, index);
        Fill(contextInfo, paramsInfo);
    }

    private void SetContextRequestInfo(RecordObject requestInfo, IDataObject userInfo)
    {
        if (_IndexofRequestInfoInContext < 0) return;

        var contextInfo =
            Context.GetFromCacheOrCreate(
                _RestRequest.ContextData.Meta.GetReferencedAt(_IndexofRequestInfoInContext));
        _RestRequest.ContextData.SetReferenced(contextInfo, _IndexofRequestInfoInContext);
        Fill(contextInfo, requestInfo);

        if (userInfo != null)
        {
            // The context's request info also references the user's endpoint object.
            contextInfo.SetReferenced(userInfo, 0);
        }
    }
}

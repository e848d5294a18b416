/*
 * Sends REST calls for an item and wraps each response into output records, for three callers: a
 * reader that pulls one page per ReadNext call, a set request that yields pages until paging ends,
 * and a single request. Each call first builds the URL from default parameter values, filled with
 * macro values or mapped URL parameters. It then fetches the response and wraps it. The next page
 * or item number, the end flag and the previous URL are shared across calls and advanced from each
 * response. Initialize must run first because it creates the client.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using RestSharp;

namespace Selmerel.DataTransfer.REST;

internal class RestRequestProcessorLegacy : ProcessorBase
{
    private readonly DataflowItemDataRest Rest;
    private int OutputIndex = -1;
    private int ParameterIndex = -1;
    private int InputIndex = -1;
    private bool _Eof;
    private int _NextPageOrItem;
    private string? _PreviousUrl;

    public RestRequestProcessorLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context) : base(rest.Name)
    {
        Context = context;
        Rest = rest;
        _NextPageOrItem = Rest.StartPageOrItemNumber;
        OutputIndex = Rest.DisplayMeta.GetReferencedIndex("Output");
        // URL parameters are looked up on the first referenced inbound object. A value of -1 means
        // there are none, and GetParameters then returns null.
        ParameterIndex = Rest.InboundMeta?.GetReferencedAt(0)?.GetReferencedIndex("UrlParameters") ?? -1;
        var meta = Rest.InboundMeta?.GetReferencedAt(0);
        if (meta != null && Rest.NeedsInputLayout)
            InputIndex = ParameterIndex >= 0 ? 1 : 0;
    }

    private RestClient? Client;

    public int CallCount { get; internal set; }

    protected override void OnInitialize() => Client = Rest.CreateClient();

    protected override void OnClose() { }

    // Rest reader
    public RecordObject? ReadNext()
    {
        if (_Eof) return null;
        try
        {
            var url = BuildUrl();
            var result = ProcessRequest(url);
            if (result == null) _Eof = true;
            return result;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return null;
        }
    }
    // Rest Set
    internal IEnumerable<RecordObject> ProcessSetRequest(IDataObject mapped)
    {
        var input = GetInput(mapped);
        var urlParameters = GetParameters(input);
        // Paging state is reset so that each set request starts from the configured first page,
        // and the repeated-URL check does not compare against an earlier request.
        _Eof = false;
        _NextPageOrItem = Rest.StartPageOrItemNumber;
        _PreviousUrl = null;
        RecordObject? toReturn;
        // Only GET requests page. Other methods send once, while GET repeats until a response is
        // null or the end flag is set.
        do
        {
            var url = BuildUrl(urlParameters);
            toReturn = ProcessRequest(url, input);
            if (toReturn != null) yield return toReturn;
        } while (toReturn != null && Rest.RestMethod == RestMethod.Get && !_Eof);
    }

    // Rest transformer
    internal RecordObject ProcessSingleRequest(RecordObject mapped)
    {
        // The body is the first referenced object of the input when a layout is needed and there
        // are no header names. With header names the whole input is sent, and otherwise no body is
        // sent.
        var input = GetInput(mapped);
        // If no layout, then do not send any dataset in request body,
        // but query param if any, can be sent.
        var body = Rest.NeedsInputLayout && !(Rest.HeaderNames?.Length > 0) ? (RecordObject)input.GetReferenced(0) :
            Rest.HeaderNames?.Length > 0 ? input : null;

        var urlParameters = GetParameters(input);
        var url = BuildUrl(urlParameters);
        return ProcessRequest(url, body!);
    }

    private RecordObject GetInput(IDataObject mapped) => (RecordObject)mapped.GetReferenced(0);

    private RecordObject? GetParameters(IDataObject? input)
    {
        if (ParameterIndex < 0) return null;
        return input!.GetReferenced(ParameterIndex) as RecordObject;
    }

    internal RecordObject? ProcessRequest(string url, RecordObject? input = null)
    {
        // The count is raised before the request. GetData then adds DelayBetweenCalls only when
        // the count exceeds one.
        CallCount++;
        var data = GetData(url, input);
        if (data == null) return null;

        var obj = Context.GetFromCacheOrCreate(Rest.OutboundMeta);
        var idx = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;
        obj.SetReferenced(data, idx);
        return obj;
    }

    private RecordObject? GetData(string url, RecordObject? input)
    {
        var responseContent = Rest.GetResponseContent(Client!, url, input, 0, CallCount > 1 ? Rest.DelayBetweenCalls : 0);
        if (responseContent == null) return null;
        var returnObject = responseContent.GetDataObject();
        // Paging advances before the record is built, so the next BuildUrl already sees the new
        // page or item number.
        UpdateNextPageOrItem(returnObject);

        var idx = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;
        var obj = Context.GetFromCacheOrCreate(Rest.OutboundMeta.GetReferencedAt(idx)!);
        // Slot 0 always holds the response info. Slot 1 holds parsed data only when there is any,
        // and an error message becomes an error log entry on the record.
        obj.SetReferenced(responseContent.ResponseInfo, 0);
        if (returnObject != null) obj.SetReferenced(returnObject, 1);
        if (!string.IsNullOrWhiteSpace(responseContent.ErrorMessage))
        {
            var info = new LogMessageInfo(-99, null!, responseContent.ErrorMessage, Name)
            {
                MessageType = LogMessageType.Error
            };
            obj.Messages.Add(info);
        }

        return obj;
    }

    private string BuildUrl(IDataObject? urlParameters = null)
    {
        var parameters = Rest.GetDefaultParameterValuesObject();
        // Each default parameter is resolved by name. Macro names get runtime values, other names
        // are copied from a mapped URL parameter of the same name, and unmatched names keep their
        // default.
        for (var i = 0; i < parameters.Meta.Elements.Count; i++)
        {
            var macro = parameters.Meta.GetElementAt(i).Name;
            if (RestMacros.IsMacro(macro))
                SetMacroValue(parameters, macro);
            else if (urlParameters != null)
            {
                var index = urlParameters.Meta.GetElementIndex(macro);
                if (index >= 0)
                    parameters.SetValue(i, urlParameters.GetValue(index));
            }
        }

        var url = Rest.GetResolvedResource(parameters);

        // For paged GET requests, building the same URL twice in a row would fetch the same page
        // forever, so it stops with a transfer error. The first call has no previous URL to
        // compare.
        if (Rest.RestMethod == RestMethod.Get && 
            Rest.PagingPattern != RestPagingPattern.NoPaging && 
            !string.IsNullOrEmpty(_PreviousUrl) && _PreviousUrl == url)
            throw new TransferException(string.Format(Localizable.Messages.UrlForMultiplePagesAreIdentical_ThisWillResultInAnInfiniteLoop.Text), Name);

        _PreviousUrl = url;
        return url;
    }

    private void SetMacroValue(RecordObject parameter, string restMacro)
    {
        if (!parameter.Meta.Elements.Contains(restMacro)) return;
        object? value = null;
        switch (restMacro)
        {
            // Start and single page or item macros take the current number. End macros add
            // RangeSizeForGet: with next item 101 and a range of 50, the end is 151.
            case RestMacros.STR_NextPage:
            case RestMacros.STR_NextItem:
            case RestMacros.STR_NextStartPage:
            case RestMacros.STR_NextStartItem:
                value = _NextPageOrItem;
                break;
            case RestMacros.STR_NextEndItem:
            case RestMacros.STR_NextEndPage:
                value = _NextPageOrItem + Rest.RangeSizeForGet;
                break;
            case RestMacros.STR_UserId:
                value = Rest.UserId;
                break;
            case RestMacros.STR_SecurityToken:
                value = Rest.SecurityToken;
                break;
        }

        parameter.SetValue(restMacro, value);
    }

    private int GetItemCount(RecordObject obj)
    {
        // With a repeating node path, the items at that path are counted. Otherwise the first
        // child collection is counted, and a record with no children counts as zero.
        if (!string.IsNullOrWhiteSpace(Rest.RepeatingNodePath))
        {
            var itemcount = GetCount(obj, Rest.RepeatingNodePath);
            return itemcount;
        }
        if (obj.Meta.Children.Count > 0)
            return obj.GetChild(0).GetCount();
        return 0;
    }

    private int GetCount(IDataObject obj, string path)
    {
        if (obj == null || string.IsNullOrWhiteSpace(path))
            return 0;

        if(path.GetNodeCount() == 1)
        {
            if(obj.Meta.Name == path)
            {
                int index = obj.Parent.Meta.GetChildIndex(obj.Meta.Name);
                if (index == -1)
                {
                    return 0;
                }

                return obj.Parent.GetChild(index).GetCount();
            }

            return 0;
        }

        // For a longer path, the first node is dropped and the next one is looked up as a
        // referenced object, or else as a child collection whose first item is followed. A missing
        // node gives null and so a count of zero.
        var child = path.StripFirstNode();
        var fromkeeperst = child.GetFirstNode();
        var childIndex = -1;

        var refIndex= obj.Meta.GetReferencedIndex(fromkeeperst);

        if (refIndex < 0)
        {
           childIndex = obj.Meta.GetChildIndex(fromkeeperst);
        }

        IDataObject? next = null;

        if (refIndex >= 0)
        {
            next = obj.GetReferenced(refIndex);
        }
        else if(childIndex >= 0)
        {
            foreach (IDataObject curItem in obj.GetChild(childIndex))
            {
                next = curItem;
                break;
            }
        }

       return GetCount(next, child);

    }

    private void UpdateNextPageOrItem(RecordObject? obj)
    {
        if (obj == null)
        {
            _Eof = true;
            return;
        }

        // With no paging, one response ends the read. Page-number paging moves one page per
        // non-empty response, and item-range paging moves by the number of items received.
        switch (Rest.PagingPattern)
        {
            case RestPagingPattern.NoPaging:
                _Eof = true;
                break;
            case RestPagingPattern.NextPageNumber:
                if (GetItemCount(obj) == 0) _Eof = true;
                else _NextPageOrItem++;
                // A non-zero end number caps paging. With end 5, page 5 is still fetched, then the
                // next number 6 exceeds 5 and reading stops.
                if (Rest.EndPageOrItemNumber != 0 && _NextPageOrItem > Rest.EndPageOrItemNumber) _Eof = true;
                break;
            case RestPagingPattern.ItemNumRange:
                int itemCount = GetItemCount(obj);   // how many items were received in this response
                if (itemCount == 0)
                {
                    _Eof = true;
                    return;
                }
                // With start 1 and 50 items received, the next item is 51. Reaching the end
                // number, not only passing it, ends reading.
                _NextPageOrItem += itemCount;
                if (Rest.EndPageOrItemNumber != 0 && _NextPageOrItem >= Rest.EndPageOrItemNumber) _Eof = true;
                break;

        }
    }
}

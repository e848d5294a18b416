/*
 * Sends REST calls for one dataflow item and turns each response into an output record, walking
 * through pages when the item uses a paging pattern. BuildUrl fills the default URL parameters
 * from macros and mapped input, resolves the resource and guards against repeating the same paged
 * URL. ProcessRequest then calls GetData, which fetches the content, advances the page or item
 * counter and wraps response info and data into cached output objects. The counter, the
 * end-of-data flag and the previous URL are shared between these steps. OnInitialize must run
 * before any request, since it creates the client.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Rest;
using RestSharp;
using System.Collections.Generic;
namespace Selmerel.Transfer.Dataflow
{
    internal class RestRequestProcessorLegacy : ProcessorBase
    {
        private readonly DataflowItemDataRest Rest;

        private RestClient Client;

        public int CallCount { get; internal set; }

        private bool _Eof;

        /// <summary>
        /// Slot of the "Output" referenced object in the display meta; used only when the outbound
        /// meta has more than one referenced object.
        /// </summary>
        private readonly int OutputIndex = -1;

        /// <summary>
        /// Slot of "UrlParameters" within the first inbound referenced object, or -1 when there is
        /// no inbound meta or no such object.
        /// </summary>
        private readonly int ParameterIndex = -1;

        /// <summary>
        /// Becomes 0 when there is no URL parameter object and 1 otherwise; stays -1 without
        /// inbound meta or without a needed input layout.
        /// </summary>
        private int InputIndex = -1;

        /// <summary>
        /// Current page number or item offset fed into the paging macros; starts at the configured
        /// start number and is advanced after each response.
        /// </summary>
        private int _NextPageOrItem;

        public RestRequestProcessorLegacy(DataflowItemDataRest rest, IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Context = context;

            Rest = rest;

            _NextPageOrItem = Rest.StartPageOrItemNumber;

            OutputIndex = Rest.DisplayMeta.GetReferencedIndex("Output");

            var inbound = Rest.InboundMeta?.GetReferencedAt(0);
            ParameterIndex = (inbound != null) ? inbound.GetReferencedIndex("UrlParameters") : -1;

            if (inbound != null && Rest.NeedsInputLayout)
                InputIndex = ParameterIndex < 0 ? 0 : 1;
        }
		protected override void OnInitialize()
		{
			Client = Rest.CreateClient();
		}

		protected override void OnClose()
		{
		}

        /// <summary>
        /// Last URL built; compared with the next one to stop paging when the URL does not change.
        /// </summary>
        private string _PreviousUrl;

        /// <summary>
        /// Returns null once end of data is reached; an exception is reported through
        /// RaiseUnhandledException and also yields null, without setting the end flag.
        /// </summary>
        public RecordObject ReadNext()
        {
            if (_Eof)
                return null;

            try
            {
                var url = BuildUrl();
                var toReturn = ProcessRequest(url);

                // A null result means no content came back, so later calls return null at once.
                if (toReturn == null)
                    _Eof = true;

                return toReturn;
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
                return null;
            }
        }

        /// <summary>
        /// Lazy iterator: nothing runs, including the state reset, until the caller enumerates.
        /// Each pass builds the URL from the current counter, sends the whole input record and
        /// yields the result. Only GET requests repeat; the loop ends at the first null result or
        /// once the end flag is set, so other methods send exactly one request.
        /// </summary>
        internal IEnumerable<RecordObject> ProcessSetRequest(IDataObject mapped)
        {
            var input = GetInput(mapped);
            var urlParameters = GetParameters(input);
            // Resets paging state so a new input set starts at the configured first page and its
            // first URL is not taken for a repeat of the last one.
            _Eof = false;
            _NextPageOrItem = Rest.StartPageOrItemNumber;
            _PreviousUrl = null;

            RecordObject toReturn;
            do
            {
                var url = BuildUrl(urlParameters);
                toReturn = ProcessRequest(url, input);
                if (toReturn != null)
                    yield return toReturn;
            }
            while (toReturn != null && (Rest.RestMethod == RestMethod.Get && !_Eof));
        }

        internal RecordObject ProcessSingleRequest(RecordObject mapped)
        {
            var input = GetInput(mapped);

            RecordObject activeInput = null;
            // With header names configured the whole input record is sent; otherwise, if an input
            // layout is needed, its first referenced object is sent; with neither, no input is
            // passed.
            bool useZero = Rest.HeaderNames != null && Rest.HeaderNames.Length > 0;
            if (Rest.NeedsInputLayout && !useZero)
            {
                activeInput = (RecordObject)input.GetReferenced(0);
            }
            else if (useZero)
            {
                activeInput = input;
            }

            var urlParameters = GetParameters(input);

            var url = BuildUrl(urlParameters);
            return ProcessRequest(url, activeInput);
        }

        private RecordObject GetInput(IDataObject mapped)
        {
            return (RecordObject)mapped.GetReferenced(0);
        }

        /// <summary>
        /// Returns null when no URL parameter object exists or the object in that slot is not a
        /// RecordObject.
        /// </summary>
        private RecordObject GetParameters(IDataObject input)
        {
            if (ParameterIndex < 0)
                return null;

            return input.GetReferenced(ParameterIndex) as RecordObject;
        }

        /// <summary>
        /// CallCount is raised before every request and GetData compares it with 1 to choose the
        /// delay. Returns null when no content came back.
        /// </summary>
        internal RecordObject ProcessRequest(string url, RecordObject input = null)
        {
            CallCount++;

            var data = GetData(url, input);
            if (data == null)
                return null;

            var output = Context.GetFromCacheOrCreate(Rest.OutboundMeta);

            // With several referenced objects the result goes to the "Output" slot found in the
            // display meta, with one to slot 0; for example two referenced objects and OutputIndex
            // 1 put it in slot 1.
            int inx = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;

            output.SetReferenced(data, inx);
            return output;
        }

        private RecordObject GetData(string url, RecordObject input)
        {
            // The configured delay between calls is passed only while CallCount is above 1;
            // otherwise 0 is passed.
            var content = Rest.GetResponseContent(Client, url, input, 0, CallCount > 1 ? Rest.DelayBetweenCalls : 0);
            if (content == null)
                return null;

            var mainData = content.GetDataObject();
            // Paging state is advanced before the output is built, so the next BuildUrl already
            // uses the next page or offset.
            UpdateNextPageOrItem(mainData);

            int inx = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;

            var output = Context.GetFromCacheOrCreate(Rest.OutboundMeta.GetReferencedAt(inx));
            // Slot 0 holds the response info and slot 1 the parsed data; slot 1 stays unset when
            // the content has no data object.
            output.SetReferenced(content.ResponseInfo, 0);

            if (mainData != null)
                output.SetReferenced(mainData, 1);

            // A service error message is attached to the output as an info-level log message
            // rather than thrown, so the record still flows on.
            if (!string.IsNullOrWhiteSpace(content.ErrorMessage))
            {
                var messages = new LogMessageInfo(-99, null, content.ErrorMessage, Name) { MessageType = LogMessageType.Info };
                output.Messages.Add(messages);
            }

            return output;
        }

        /// <summary>
        /// Starts from the item's default parameter values on every call. Macro names take their
        /// values from processor state; other names are copied from the URL parameter object when
        /// it has an element of the same name, and keep their default otherwise.
        /// </summary>
        private string BuildUrl(IDataObject urlParameters = null)
        {
            var parameter = Rest.GetDefaultParameterValuesObject();

            for (int i = 0; i < parameter.Meta.Elements.Count; i++)
            {
                var pname = parameter.Meta.GetElementAt(i).Name;
                if (RestMacros.IsMacro(pname))
                    SetMacroValue(parameter, pname);
                else if (urlParameters != null)
                {
                    int ix = urlParameters.Meta.GetElementIndex(pname);
                    if (ix >= 0)
                        parameter.SetValue(i, urlParameters.GetValue(ix));
                }
            }

            var url = Rest.GetResolvedResource(parameter);

            if (Rest.RestMethod == RestMethod.Get)
            {
                if (Rest.PagingPattern != RestPagingPattern.NoPaging)
                {
                    // Under paging an unchanged URL would fetch the same page forever, so the
                    // second identical URL throws a TransferException; for example a resource with
                    // no page macro resolves to the same URL on each pass.
                    if (!string.IsNullOrEmpty(_PreviousUrl) && _PreviousUrl == url)
                    {
                        var message = string.Format(Localization.Localizable.Messages
                            .UrlForMultiplePagesAreIdentical_ThisWillResultInAnInfiniteLoop.Text);
                        throw new TransferException(message, Name);
                    }
                }
            }

            // Stored for every method, so the check always compares against the most recent call.
            _PreviousUrl = url;
            return url;
        }

        /// <summary>
        /// Does nothing when the parameter object has no element of that name. Start and current
        /// macros take the counter; end macros add RangeSizeForGet, so a counter of 100 with a
        /// range of 50 gives 150.
        /// </summary>
        private void SetMacroValue(RecordObject parameter, string restMacro)
        {
            if (!parameter.Meta.Elements.Contains(restMacro))
                return;

            object value = null;
            switch (restMacro)
            {
                case RestMacros.STR_NextPage:
                case RestMacros.STR_NextStartPage:
                case RestMacros.STR_NextItem:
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

        /// <summary>
        /// Counts the returned items through the configured repeating-node path when one is set;
        /// otherwise takes the count of the first child, or 0 when there are no children.
        /// </summary>
        private int GetItemCount(RecordObject obj)
        {
            if (!string.IsNullOrWhiteSpace(
                    Rest.RepeatingNodePath))
                return GetCount(obj, Rest.RepeatingNodePath);

            return (obj.Meta.Children.Count > 0) ? obj.GetChild(0).GetCount() : 0;
        }

        /// <summary>
        /// Walks the path one node at a time: each step strips the first node and descends into the
        /// referenced object, or failing that the first item of the child, named by the new first
        /// node. When one node is left and it matches the current object's name, the count comes
        /// from the parent's child of that name. Any missing step returns 0.
        /// </summary>
        private int GetCount(IDataObject obj, string path)
        {
            if (obj == null || string.IsNullOrWhiteSpace(path))
                return 0;

            int inx;

            if (path.GetNodeCount() == 1)
            {
                if (obj.Meta.Name == path)
                {
                    inx = obj.Parent.Meta.GetChildIndex(obj.Meta.Name);
                    if (inx == -1)
                        return 0;

                    return obj.Parent.GetChild(inx).GetCount();
                }

                return 0;
            }

            var newpath = path.StripFirstNode();
            var nodename = newpath.GetFirstNode();
            int childInx = -1;
            inx = obj.Meta.GetReferencedIndex(nodename);

            if (inx < 0)
                childInx = obj.Meta.GetChildIndex(nodename);

            IDataObject ito = null;
            if (inx >= 0)
                ito = obj.GetReferenced(inx);
            else if (childInx >= 0)
                foreach (var o in obj.GetChild(childInx))
                {
                    ito = (IDataObject)o;
                    break;
                }

            return GetCount(ito, newpath);
        }

        /// <summary>
        /// A null data object or no paging ends the sequence. Page-number paging adds 1 per
        /// non-empty page; item-range paging adds the number of items received. A non-zero end
        /// number stops page paging once the counter passes it and item paging once it reaches it;
        /// item paging from 0 with end 100 and 60 items per call goes 60, then 120 and ends.
        /// </summary>
        private void UpdateNextPageOrItem(RecordObject obj)
        {
            if (obj == null)
            {
                _Eof = true;
                return;
            }

            switch (Rest.PagingPattern)
            {
                case RestPagingPattern.NoPaging:
                    _Eof = true;
                    break;
                case RestPagingPattern.NextPageNumber:
                    {
                        var count = GetItemCount(obj);
                        if (count == 0)
                            _Eof = true;
                        else
                            _NextPageOrItem += 1;

                        if (Rest.EndPageOrItemNumber != 0 && _NextPageOrItem > Rest.EndPageOrItemNumber)
                        {
                            _Eof = true;
                            break;
                        }
                    }
                    break;
                case RestPagingPattern.ItemNumRange:
                    {
                        var count = GetItemCount(obj);
                        if (count == 0)
                        {
                            _Eof = true;
                            break;
                        }

                        _NextPageOrItem += count;
                        if (Rest.EndPageOrItemNumber != 0 && _NextPageOrItem >= Rest.EndPageOrItemNumber)
                            _Eof = true;
                    }
                    break;
            }
        }
    }
}

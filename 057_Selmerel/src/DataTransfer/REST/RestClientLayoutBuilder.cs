/*
 * Builds the meta trees and record layouts that describe a REST item's request input and response
 * output. BuildAll creates three containers: InboundMeta holds the input tree, OutboundMeta holds
 * the output tree, and DisplayMeta holds both. Input layouts come from the item's stored request
 * or input layout, or else from a named placeholder. The output layout comes from the item's
 * stored responses, and those can be replaced by meta inferred from JSON text or from a live
 * design-time call. Helpers also rebuild the parameter layout from the item's parameter list and
 * gather query and header parameter names for a URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;

namespace Selmerel.DataTransfer.REST
{
    public class RestClientLayoutBuilder : RestLayoutBuilderBase
    {
        protected readonly DataflowItemDataRestOpenApi ItemData;

        public RestClientLayoutBuilder(DataflowItemDataRestOpenApi itemData) : base(itemData)
        {
            ItemData = itemData;
        }

        public MetaObject InboundMeta { get; protected set; }

        public MetaObject OutboundMeta { get; protected set; }

        public MetaObject DisplayMeta { get; protected set; }

        public BaseLayout OutputLayout { get; protected set; }
        public BaseLayout InputLayout { get; protected set; }

        public void BuildAll()
        {
            // The containers must exist first, because both build steps below add to them. The
            // inbound step runs before the outbound one because it may add the input tree to
            // OutboundMeta.
            InitializeMetaLayouts();
            BuildInboundLayout();
            BuildOutboundLayout();
        }

        private void BuildOutboundLayout()
        {
            // OutputLayout is assigned before BuildOutboundMeta runs, since that method reads its
            // Meta.
            OutputLayout = BuildOutputLayout(ItemData.GetOutputTopMetaName());
            var outputLayoutMeta = BuildOutboundMeta();

            OutboundMeta?.Referenced.Add(outputLayoutMeta);
            // The same output meta object is referenced from both OutboundMeta and DisplayMeta.
            DisplayMeta.Referenced.Add(outputLayoutMeta);
        }


        private void BuildInboundLayout()
        {
            if (ItemData.NeedsInputLayout)
            {
                // InputLayout is only set here. If NeedsInputBodyMeta is true but this branch is
                // skipped, BuildInboundMeta reads InputLayout as it was before this call.
                BuildLoadedLayout();
            }

            var inputLayoutMeta = BuildInboundMeta();
            InboundMeta.Referenced.Add(inputLayoutMeta);
            // The input tree is added to OutboundMeta only when AllowInputNodesAsMappable is set,
            // so that input nodes can also be mapped from the output side.
            EnableInInputNodeMappable(inputLayoutMeta);
            DisplayMeta.Referenced.Add(inputLayoutMeta);
        }

        private void EnableInInputNodeMappable(MetaObject inboundMeta)
        {
            if (!ItemData.AllowInputNodesAsMappable)
            {
                return;
            }

            OutboundMeta.Referenced.Add(inboundMeta);
        }

        private void BuildLoadedLayout()
        {
            // With no input layout or no meta on it, a "Body" layout is built and also stored as
            // the item's RequestLayout.
            if (ItemData.InputLayout is null || ItemData.InputLayout?.Meta is null)
            {
                InputLayout = BuildInputLayout("Body");
                ItemData.RequestLayout = InputLayout;
                return;
            }

            var topLevelMetaName = ItemData.InputLayout.Meta.Name;
            // RequestLayout is set before BuildInputLayout runs, so that method finds it and
            // reuses the input layout instead of creating a placeholder.
            ItemData.RequestLayout = ItemData.InputLayout;
            InputLayout = BuildInputLayout(topLevelMetaName);
        }

        private void InitializeMetaLayouts()
        {
            InboundMeta = new MetaObject(ItemData.Name);
            DisplayMeta = new MetaObject(ItemData.Name);
            OutboundMeta = new MetaObject(ItemData.Name);
        }

        public static RecordLayout BuildLayout(MetaObject meta)
        {
            return new LayoutConverter().CreateRestLayout(meta);
        }

        /// <summary>
        /// Builds an empty sample input from the first record under the item's InboundMeta, then
        /// replaces its Headers, Parameters and body slots with fresh empty records.
        /// </summary>
        private RecordObject GetDefaultInput()
        {
            var top = new RecordObject(ItemData.InboundMeta.GetReferencedAt(0));

            SetHeader(top);
            SetParamter(top);
            SetBody(top);

            return top;
        }

        protected virtual void SetBody(RecordObject layout)
        {
            // Slots are looked up by name, and a name that is not present leaves the record
            // unchanged. The body slot is found by the output top meta name.
            var index = layout.Meta.Referenced.IndexOf(ItemData.GetOutputTopMetaName());
            if (index >= 0)
            {
                var body = layout.Meta.GetReferencedAt(index);
                layout.Referenced[index] = new RecordObject(body);
            }
        }

        private void SetParamter(RecordObject layout)
        {
            var index = layout.Meta.Referenced.IndexOf("Parameters");
            if (index >= 0)
            {
                var parameters = BuildParameterRecord();
                layout.Referenced[index] = parameters;
            }
        }

        private void SetHeader(RecordObject layout)
        {
            var index = layout.Meta.Referenced.IndexOf("Headers");
            if (index >= 0)
            {
                var headers = BuildHeaderRecord();
                layout.Referenced[index] = headers;
            }
        }

        private RecordObject BuildHeaderRecord()
        {
            // The null-conditional covers a missing first record. The resulting record is built
            // from whatever the "Headers" lookup returns.
            var headerObject = ItemData.InboundMeta.GetReferencedAt(0)?.Referenced["Headers"];

            return new RecordObject(headerObject);
        }

        private RecordObject BuildParameterRecord()
        {
            var headerObject = ItemData.InboundMeta.GetReferencedAt(0)?.Referenced["Parameters"];

            return new RecordObject(headerObject);
        }

        private bool IsRawInputContentType(DataflowItemDataRestOpenApi ItemData)
        {
            // The comparison is exact and case-sensitive: only the string "Raw" adds the
            // RequestInfo node.
            return ItemData.InputContentType == "Raw";
        }

        private MetaObject BuildInboundMeta()
        {
            var inboundLayout = new MetaObject("Input");

            // Body meta from InputLayout takes precedence. The generic request meta is added only
            // when no body meta is needed and request input is allowed.
            if (ItemData.NeedsInputBodyMeta)
            {
                RestApiLayoutHelper.AddMeta(inboundLayout, InputLayout.Meta, InputLayout.Meta.Name);
            }
            else if (ItemData.AllowsRequestInput)
            {
                RestApiLayoutHelper.AddMeta(inboundLayout, RequestMetaHandler.RequestMeta, RequestMetaHandler.RequestMeta.Name);
            }

            if (IsRawInputContentType(ItemData))
            {
                // RequestInfo always holds a single string element named Content. The layout and
                // parameter arguments passed to its builder are not read.
                inboundLayout.Referenced.Add(BuildRequestInfoParameterMeta(ItemData.Parameters, "RequestInfo"));
            }

            if (ItemData.HeaderNames != null)
            {
                // Header elements are drawn from the item's Parameters even though the condition
                // checks HeaderNames.
                inboundLayout.Referenced.Add(BuildHeaderParameterMeta(ItemData.Parameters, "Headers"));
            }

            if (ItemData.Parameters?.Fields != null)
            {
                inboundLayout.Referenced.Add(BuildParameterMeta(ItemData.Parameters, "Parameters"));
            }

            // The input port is hidden when none of the node's elements is writable.
            if (!inboundLayout.Elements.Any(x => x.CanWrite))
            {
                inboundLayout.InboundPortVisible = false;
            }

            return inboundLayout;
        }

        public MetaObject BuildOutboundMeta()
        {
            var outboundLayout = new MetaObject("Output");

            // The response meta always comes first in the output tree, ahead of the body meta and
            // the header node.
            var responseMeta = ResponseMetaHandler.BuildMetaObject(ItemData.ResponseLayoutOptions, ItemData.EnableEtags, true);

            outboundLayout.Referenced.Add(responseMeta);

            if (OutputLayout?.Meta != null)
            {
                RestApiLayoutHelper.AddMeta(outboundLayout, OutputLayout.Meta, OutputLayout.Meta.Name);
            }


            // The comparison is false when ResponseHeaders is null, so no header node is added in
            // that case.
            if (ItemData.ResponseHeaders?.Count >= 1)
            {
                var headerMeta = ResponseMetaHandler.BuildHeaderMetaObject(ItemData.ResponseHeaders);

                outboundLayout.Referenced.Add(headerMeta);
            }

            return outboundLayout;
        }

        private MetaObject BuildRequestInfoParameterMeta(IMetaObject layout, string name)
        {
            var meta = new MetaObject {Name = name};

            meta.AddElement("Content", DataType.String);
            return meta;
        }

        private MetaObject BuildHeaderParameterMeta(IMetaObject layout, string name)
        {
            var meta = new MetaObject {Name = name};
            var inboundPortVisible = false;

            // Fields whose parameter location is not Header are skipped. Elements that are not
            // RecordField are kept and added with a null default.
            foreach (var element in layout.Elements)
            {
                var param = element as RecordField;
                if (param is { ParameterType: not RestParameterLocationType.Header }) continue;

                // Writable elements carry their default value and make the port visible. The rest
                // are added read-only, so a node with only read-only elements keeps its port
                // hidden.
                var isWriteable = element.IsWriteable();
                if (isWriteable)
                {
                    meta.AddElement(element.Name, element.DataType, param?.DefaultValue);
                    inboundPortVisible = true;
                }
                else
                {
                    meta.AddReadOnlyElement(element.Name, element.DataType);
                }
            }

            meta.InboundPortVisible = inboundPortVisible;

            return meta;
        }

        private MetaObject BuildParameterMeta(IMetaObject layout, string name)
        {
            var meta = new MetaObject {Name = name};
            var inboundPortVisible = false;


            foreach (var element in layout.Elements)
            {
                // Macro names never become input elements.
                if (RestMacros.IsMacro(element.Name)) continue;

                var param = element as RecordField;
                // Header parameters appear here only when IncludeHeaders is set. When they do,
                // they can also appear in the separate Headers node.
                if (param != null && param.ParameterType == RestParameterLocationType.Header && !ItemData.IncludeHeaders)
                    continue;

                var isWriteable = element.IsWriteable();
                if (isWriteable)
                {
                    meta.AddElement(element.Name, element.DataType, param?.DefaultValue);
                    inboundPortVisible = true;
                }
                else
                {
                    meta.AddReadOnlyElement(element.Name, element.DataType);
                }
            }

            meta.InboundPortVisible = inboundPortVisible;

            return meta;
        }

        private string FormatErrors(string errors)
        {
            // Splits on commas and spaces and drops empty pieces. For example "a,b  c" becomes "a,
            // b, c".
            string[] parsedErrors = errors.Split(new[] {",", " "}, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(", ", parsedErrors);
        }

        public async Task RunRequestToBuildLayoutAsync(IServerComponentHost host, IFlowContext context)
        {
            var client = ItemData.CreateClient(context);
            // The input is the empty sample from GetDefaultInput. The cast throws when context is
            // not a DesignerContext.
            var restContext = ItemData.CreateRestApiContext(host, client, ItemData.GetResolvedResource((DesignerContext)context), GetDefaultInput());
            restContext.IsDesignTime = true;
            var checkRequired = ItemData.AreValuesMissingForRequiredParameters();
            // The client and request context are already created, but the call is refused when
            // required parameters have no mapping. The message lists the item name and the
            // comma-separated missing names.
            if (checkRequired.MappingMissing)
            {
                var errors = checkRequired.RequiredParamsWithoutMappings.ToDelimitedPath(",");
                throw new Exception(string.Format(Localizable.Messages.RequiredFieldsAreNotMapped.Text, ItemData.Name) + "\n" + FormatErrors(errors));
            }
            using var invoker = new RestApiInvoker(ItemData, context as IFlowRuntimeContext);
            // The call runs synchronously. Its response text then drives the output layout,
            // replacing the first stored response's meta.
            invoker.InvokeAndProcessRestCall(restContext);

            await BuildLayoutWithResponseAsync(restContext.ResponseContent.Content);
        }

        public virtual async Task BuildLayoutWithResponseAsync(string response)
        {
            // Runs the synchronous build through AsyncHelpers.Start, so the caller can await it.
            await AsyncHelpers.Start(() =>
            {
                BuildLayoutWithResponse(response);
            });
        }

        public async Task BuildLayoutWithJsonAsync(string json)
        {
            await AsyncHelpers.Start(() =>
            {
                BuildLayoutWithJson(json);
            });
        }

        public virtual void BuildLayoutWithResponse(string response)
        {
            // An empty or null response is rejected with a no-content exception before any
            // validation.
            if (string.IsNullOrEmpty(response))
            {
                throw new SelmerelApiNoContentException(Localizable.Messages.ApiReturnedEmptyResponse.Text);
            }

            // The text is validated against the item's ResponseFormat. When the check fails, the
            // validator's message becomes the bad-request error.
            var (isValid, errorMessage) = ValidateResponse(response);

            if (!isValid)
            {
                throw new SelmerelApiBadRequestException(errorMessage);
            }

            BuildLayoutWithJson(response);
        }

        protected (bool, string) ValidateResponse(string response)
        {
            var validator = new ResponseTypeValidator(response, ItemData.ResponseFormat);
            return validator.ValidateText();
        }

        public void BuildLayoutWithJson(string json)
        {
            // Infers a meta tree from the JSON text, rooted at the output top meta name.
            var builder = new JsonTextMetaBuilder(json, ItemData.GetOutputTopMetaName(), false, false);
            var meta = builder.Build();

            PopulateOutputLayout(meta);
        }

        private void PopulateOutputLayout(MetaObject meta)
        {
            // Overwrites the first stored response and forces its code to 200. The list must
            // already hold at least one response, or the index throws.
            ItemData.RestApiResponses[0].ResponseMeta = meta;
            ItemData.RestApiResponses[0].HttpCode = 200;

            // The item then rebuilds its output layout from the updated responses.
            ItemData.BuildOutputLayout(true);
        }

        public void BuildLayoutWithJsonAndAddResponse(string json)
        {
            var builder = new JsonTextMetaBuilder(json, ItemData.GetOutputTopMetaName(), false, false);
            var meta = builder.Build();

            // Replaces every stored response with a single JSON response with code 200, which
            // satisfies PopulateOutputLayout's need for a first entry.
            ItemData.RestApiResponses = new()
            {
                new()
                {
                    ResponseMeta = meta,
                    ResponseFormat = RestFormatType.Json,
                    HttpCode = 200
                }
            };

            PopulateOutputLayout(meta);
        }

        public RecordLayout BuildParameters()
        {
            // The clone keeps the settings of the existing Parameters layout. Its fields are
            // cleared so they can be rebuilt from RestParameters.
            var newLayout = _itemData.Parameters.CloneWithXmlSerialization();

            newLayout.Fields.Clear();

            // adding
            foreach (RestParameterProperties item in ItemData.RestParameters)
            {
                // One field is created for each entry, in list order.
                newLayout.Fields.Add(CreateRecordField(item));
            }

            // removing..
            for (int i = newLayout.Fields.Count - 1; i >= 0; i--)
            {
                var field = ((RecordField)newLayout.Fields[i]);
                // Drops each field whose name is not found in RestParameters. The loop runs
                // backward so RemoveAt does not shift fields that are still to be checked.
                var foundParam = ItemData.RestParameters.Find(field.Name);

                if (foundParam == null)
                {
                    newLayout.Fields.RemoveAt(i);
                }
            }

            // The order is then stable-sorted so that shared-connection parameters come first.
            return SortRecordFields(newLayout);
        }

        private static RecordLayout SortRecordFields(RecordLayout layout)
        {
            // sorting to place Shared Connection parameters on top of the layout
            var sortedRecordFields = layout.Fields
                .ToArray()
                .OrderByDescending(x => ((RecordField)x).IsSharedConnectionParameter);

            // ToArray takes a copy before Clear. Without it, the deferred ordering would read the
            // already-emptied list, and AddRange would add nothing.
            layout.Fields.Clear();
            layout.Fields.AddRange(sortedRecordFields);

            return layout;
        }

        /// <summary>
        /// The parameter's Value becomes the field's DefaultValue, and IsMapAllowed becomes
        /// CanWrite.
        /// </summary>
        private static RecordField CreateRecordField(RestParameterProperties item)
        {
            return new RecordField
            {
                PaginationFieldType = item.PaginationFieldType,
                Name = item.Name,
                DataType = item.DataType,
                ParameterType = item.ParameterType,
                DefaultValue = item.Value,
                Description = item.Description,
                CanWrite = item.IsMapAllowed,
                IsSharedConnectionParameter = item.IsSharedConnectionParameter,
                OverrideInheritedParameter = item.OverrideInheritedParameter,
                IsRequired = item.IsRequired,
                Format = item.Format,
                ParameterKey = item.ParameterKey,
                SendValueAsPlaintext = item.SendValueAsPlainText,
                IsResourceParameter = item.IsResourceParameter
            };
        }

        public string[] PopulateParamNamesAndParsedResource(ref Url url)
        {
            var headerParamNames = new List<string>(ItemData.RestParameters.Count);
            // The URL template is set to the raw resource before any query parameters are added.
            url.Template = _itemData.Resource;

            foreach (var para in ItemData.RestParameters.Where(para => para.ParameterType != RestParameterLocationType.Body))
            {
                switch (para.ParameterType)
                {
                    case RestParameterLocationType.Query:
                        // Query parameters are registered by name with a null value, together with
                        // their plaintext flag.
                        url.AddQueryParameter(GetParameterName(para), null,para.SendValueAsPlainText);
                        break;

                    case RestParameterLocationType.Header:
                        // Header parameters are only collected, and the array returned at the end
                        // lists them in parameter order.
                        headerParamNames.Add(GetParameterName(para));
                        break;

                    case RestParameterLocationType.RouteSegment:
                        // Route segment, field, cookie and file attachment parameters add nothing
                        // to the URL or to the header list.
                        break;

                    case RestParameterLocationType.Field:
                        break;
                    case RestParameterLocationType.Cookie:
                        break;
                    case RestParameterLocationType.FileAttachment:
                        break;

                    default:
                        // Any other location type throws. Body parameters are filtered out earlier
                        // and never reach this switch.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return headerParamNames.ToArray();
        }

        private String GetParameterName(RestParameterProperties property)
        {
            // A matching layout field's non-blank ParameterKey overrides the name. Otherwise the
            // parameter's own name is used.
            var recordField = ItemData.Layout.Fields.OfType<RecordField>().FirstOrDefault(item => item.Name == property.Name);
            if (recordField != null)
            {
                if (!string.IsNullOrWhiteSpace(recordField.ParameterKey))
                {
                    return recordField.ParameterKey;
                }

                return property.Name;
            }

            return property.Name;
        }
        
        public override RecordLayout BuildInputLayout(string topMetaName)
        {
            // Fill copies InputLayout into a missing RequestLayout, so a stored input layout is
            // reused below.
            Fill();

            if (ItemData.RequestLayout is not null && HasRefOrChild(ItemData.RequestLayout))
            {
                // A stored ReportLayout is converted to a REST layout from its meta. Any other
                // stored layout is cast to RecordLayout and returned as it is.
                return ItemData.RequestLayout is ReportLayout
                    ? new LayoutConverter().CreateRestLayout(ItemData.RequestLayout.Meta)
                    : (RecordLayout) ItemData.RequestLayout;
            }

            // With no usable stored layout, a placeholder meta named topMetaName is built.
            var meta = RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName);

            return BuildLayout(meta);
        }

        private void Fill()
        {
            if (ItemData.RequestLayout is null && ItemData.InputLayout is not null)
            {
                ItemData.RequestLayout = ItemData.InputLayout;
            }
        }

        public override RecordLayout BuildOutputLayout(string topMetaName)
        {
            // After this step the list holds at least one response, and every response has meta.
            AddPlaceHolderOutputLayout(ItemData.RestApiResponses, topMetaName);

            if (ItemData.RestApiResponses == null || ItemData.RestApiResponses.Count == 0)
            {
                return null;
            }

            // A response with code 200 is preferred, and the first response is used otherwise.
            var response = ExtractOkResponse(ItemData.RestApiResponses);

            return response?.ResponseMeta == null ? null : BuildLayout(response.ResponseMeta);
        }

        protected static RestResponse ExtractOkResponse(List<RestResponse> restApiResponses)
        {
            var response = restApiResponses.FirstOrDefault(r => r.HttpCode == 200);

            // Falls back to the first entry. The list must not be empty, or the index throws.
            response ??= restApiResponses[0];

            return response;
        }

        private static void AddPlaceHolderOutputLayout(List<RestResponse> restApiResponses, string topMetaName)
        {
            AddDummyResponseIfEmpty(restApiResponses, topMetaName);

            restApiResponses.ForEach(r =>
            {
                // Only responses without meta get a placeholder, so existing meta is kept.
                r.ResponseMeta ??= RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName);
            });
        }

        private static void AddDummyResponseIfEmpty(List<RestResponse> restApiResponses, string topMetaName)
        {
            // The added placeholder response sets no HttpCode, so ExtractOkResponse reaches it
            // through the first-entry fallback.
            if (restApiResponses.Count == 0)
            {
                restApiResponses.Add(new RestResponse
                {
                    ResponseMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName)
                });
            }
        }
    }
}

/*
 * Configures a dataflow REST output action that publishes API responses. CreateProcessor picks a
 * paginated or a plain response processor for the run. BuildLayouts clears the cached meta
 * objects, rebuilds the output layout, and then registers the JSON body, response info and header
 * metas in both the inbound/outbound meta and the display meta. UseBodyText switches between a
 * JSON layout body and a body text response, which changes which metas are added and how they can
 * be written. The HTTP status code is not stored as is: it is resolved from SelectionIndex and
 * SelectedCodeLookupKey through HttpStatusCodeLookup each time it is read.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.ComponentModel;
using System.Dynamic;
using System.Net;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer.REST
{
    [FlowTemplateName("RestOutput")]
    [XmlType("DataflowItemDataRestOutput")]
    public class DataflowItemDataRestResponse : DataflowItemDataApiPublishingBase, IHasHttpStatusCode, ISupportApiPublishing, IDoNotSupportParameters,
        ISupportsActionRoleChange, ISupportsRestResponseOptions, IDonotSupportPushdown, IStartRestExpressionOptimization
    {
        private const string DataflowItemDataRestOutput = nameof(DataflowItemDataRestOutput);
        /// <summary>
        /// Holds the value assigned through HttpStatusCode; the getter passes it to the lookup
        /// together with the selection index and key.
        /// </summary>
        private HttpStatusCode _StatusCode = HttpStatusCode.OK;

        /// <summary>
        /// Minus one means no list position is selected; a non-empty SelectedCodeLookupKey is
        /// checked before the index in the lookup.
        /// </summary>
        public int SelectionIndex { get; set; } = -1;
        /// <summary>
        /// An enum member name used as a key into HttpStatusCodeLookup.BeautifiedCodes; a key that
        /// is not found resolves to OK.
        /// </summary>
        public string SelectedCodeLookupKey { get; set; } = "OK";

        public RestFormatType ResponseFormat { get; set; } = RestFormatType.Json;

        public RestResponseOptions ResponseOptions { get; set; } = new();

        public bool IsApiPublishingObject { get; set; } = true;

        public DataflowItemDataRestResponse()
        {
            Layout = new RecordLayout();
        }

        /// <summary>
        /// Returns RestPaginationResponseProcessor when IsPagintedResponse reports pagination for
        /// this context, otherwise RestResponseProcessor.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (this.IsPagintedResponse(context))
            {
                return new RestPaginationResponseProcessor(this, context);
            }

            return new RestResponseProcessor(this, context);
        }

        public string ResponseText { get; set; }
        public HttpStatusCode HttpStatusCode
        {
            // Each read builds a new lookup and reflects over the enum again. With the defaults
            // (index -1, key "OK"), GetCode takes the key branch and returns 200 OK.
            get => new HttpStatusCodeLookup().GetStatusCode(_StatusCode, SelectionIndex, SelectedCodeLookupKey);
            set => _StatusCode = value;
        }

        public string Description { get; set; }
        public FlowActionRole ActionRole { get; set; }

        public override FieldPropertyTypes[] SupportedFieldProperties =>
        [
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DefaultValue
        ];

        /// <summary>
        /// Only the Transformation and Normal roles are accepted; any other role is rejected.
        /// </summary>
        public bool IsActionRoleAllowed(FlowActionRole role) => role is FlowActionRole.Transformation or FlowActionRole.Normal;
        protected override RestPublishingLayoutHandler CreateLayoutHandler() => new RestResponseLayoutHandler(this);
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        public bool UseBodyText { get; set; }

        public ResponseBodyLayout ResponseBodyLayout => UseBodyText ? ResponseBodyLayout.BodyText : ResponseBodyLayout.JsonLayout;

        [XmlIgnore]
        public string ActionName => Name;

        protected override void BuildLayouts()
        {
            // The metas are nulled first so that InitializeMetaObjects creates fresh ones and no
            // parts of an earlier build remain.
            _InboundMeta = _OutboundMeta = _CustomHeaderMeta = _ParameterMeta = null;

            InitializeMetaObjects();

            // The output layout must exist before AddAllLayouts runs, because AddJsonBody reads
            // OutputLayout.Meta.
            BuildOutputLayout(false);

            AddAllLayouts();
        }

        private void AddAllLayouts()
        {
            // The body meta is added first, then the response info, then the headers.
            AddJsonBody();

            AddResponseInfo();

            AddHeaders();
        }

        public void AddHeaders()
        {
            // The header meta is built from the action's Parameters and registered under its own
            // name. In the display meta it is only referenced and not added as a meta.
            _CustomHeaderMeta = BuildHeaderParameterMeta(Parameters);
            AddToInboundOutboundMeta(_CustomHeaderMeta, _CustomHeaderMeta.Name);
            _DisplayMeta.Referenced.Add(_CustomHeaderMeta);
        }

        private void AddJsonBody()
        {
            // No body meta is registered when the output layout has no meta or when the response
            // uses body text instead of a JSON layout.
            if (OutputLayout.Meta == null || UseBodyText)
            {
                return;
            }

            AddToInboundOutboundMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
            _DisplayMeta.AddMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
        }

        private void AddResponseInfo()
        {
            RestResponseLayoutOptions Options = this.BuildResponseLayoutOptions();
            // Both BuildMetaObject and DisableWriting take flags that follow UseBodyText, so the
            // response info meta changes with the body mode.
            var responseMeta = ResponseMetaHandler.BuildMetaObject(Options, false, !UseBodyText);
            ResponseMetaHandler.DisableWriting(responseMeta, UseBodyText);
            AddToInboundOutboundMeta(responseMeta, responseMeta.Name);
            _DisplayMeta.Referenced.Add(responseMeta);
        }


        /// <summary>
        /// Does nothing when there is no output layout. Otherwise it resets the layout root and
        /// rebuilds it with true, whereas BuildLayouts passes false.
        /// </summary>
        public void ResetResponseLayouts()
        {
            if (OutputLayout == null)
            {
                return;
            }

            ResetRoot(OutputLayout);
            BuildOutputLayout(true);
        }

        /// <summary>
        /// The options are fixed: content as a string, content type, URL, status description,
        /// status code and content length are included; raw bytes, response headers and content
        /// encoding are not.
        /// </summary>
        public RestResponseLayoutOptions BuildResponseLayoutOptions() =>
            new()
            {
                IncludeContentAsString = true,
                IncludeContentType = true,
                IncludeRawBytes = false,
                IncludeResponseHeaders = false,
                IncludeResponseUrl = true,
                IncludeHttpStatusDescription = true,
                IncludeStatusCode = true,
                IncludeContentLength = true,
                IncludeContentEncoding = false
            };
    }
}

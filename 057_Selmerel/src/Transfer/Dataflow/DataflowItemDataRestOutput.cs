using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("RestErrorOutput")]
    public class DataflowItemDataRestErrorOutput : DataflowItemDataRestOutput
    {
        /// <summary>
        /// Specifies if we should use the default meta structure returned
        /// </summary>
        public bool UseDefaultLayout { get; set; } = true;

        protected void BuildDefaultErrorLayout()
        {
            OutputLayout = ResponseMetaHandler.BuildErrorHandlerDefaultLayout();
        }

        /// <summary>
        /// The default error layout replaces the user layout entirely; the base builder only runs
        /// when UseDefaultLayout is off.
        /// </summary>
        public override void BuildOutputLayout()
        {
            if (UseDefaultLayout)
            {
                BuildDefaultErrorLayout();
                return;
            }

            base.BuildOutputLayout();
        }

        /// <summary>
        /// Given this is an error item, give it a default return status code
        /// </summary>
        public override HttpStatusCode HttpStatusCode { get; set; } = HttpStatusCode.InternalServerError;
    }

    public static class RestItemDataHelper
    {
        public static ReportLayout BuildLayout(MetaObject meta)
        {
            var converter = new LayoutConverter();
            var layout = converter.CreateRestLayout(meta);
            // Only the referenced children of the root get the setting, and SetFieldLengthType
            // then walks down through each of them.
            layout?.Referenced?.ForEach(
                n => SetFieldLengthType(n, FieldLengthType.TillEndOfLine));

            return layout;
        }

        /// <summary>
        /// Recursive over both Referenced and Children, so every field at every depth ends up with
        /// the same length type.
        /// </summary>
        public static void SetFieldLengthType(BaseLayout baseLayout, FieldLengthType fieldLengthType)
        {
            foreach (ReportLayoutField field in baseLayout.Fields)
            {
                field.LengthType = fieldLengthType;
            }

            baseLayout.Referenced.ForEach(child => SetFieldLengthType(child, fieldLengthType));
            baseLayout.Children.ForEach(child => SetFieldLengthType(child, fieldLengthType));
        }
    }

    [FlowTemplateName("RestOutput")]
    public class DataflowItemDataRestOutput : DataflowItemDataRestOpenApi, IHasHttpStatusCode
    {
        /// <summary>
        /// Nodes we create in default layout
        /// </summary>
        private const string STR_ResponseInfo = "ResponseInfo";
        private const string STR_ContentType = "ContentType";
        private const string STR_ContentEncoding = "ContentEncoding";
        private const string STR_ContentLength = "ContentLength";

        private bool _UseBodyText = true;
        private string _SurroundingElement = "TestForNow";
        private RestResponseLayoutOptions _RestResponseDisplayLayoutOptions;

        /// <summary>
        /// Holds the layout for the return inbound node
        /// </summary>
        private NetMetaObject _Meta;

        /// <summary>
        /// Built lazily per item name and then kept, so later changes to Name do not rebuild it.
        /// </summary>
        private NetMetaObject Meta => _Meta ??= NetMetaCache.GetMeta(typeof(RestCallResponse), Name);
        public virtual HttpStatusCode HttpStatusCode
        {
            // The base output always answers OK and ignores assignments; a subclass has to
            // override both accessors to change the code.
            get => HttpStatusCode.OK;
            set { }
        }

        /// <summary>
        /// Node when we create in-bound inbound node
        /// </summary>
        private IMetaObject InputNode => InboundMeta?.Referenced["Input"];

        private IMetaObject ResponseInfo => InputNode?.Referenced[STR_ResponseInfo];

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DefaultValue
        };

        public string SurroundingElement
        {
            get
            {
                // For JSON the configured element is ignored, because the serializer needs a fixed
                // root element.
                if (InputFormat == RestFormatType.Json) return "root"; // We need to pass a root element for the json serializer
                return _SurroundingElement;
            }
            set => _SurroundingElement = value;
        }

        /// <summary>
        /// Determines if we should send the response to the caller only as a text
        /// body or include more low level details like the headers, status code, etc.
        /// </summary>
        public bool UseBodyText
        {
            get => _UseBodyText;
            set
            {
                _UseBodyText = value;
                // Both content-as-string and content-type follow this flag, so switching it also
                // rebuilds which fields the display layout shows.
                ResponseDisplayLayoutOptions.IncludeContentAsString =
                    ResponseDisplayLayoutOptions.IncludeContentType = value;
            }
        }

        /// <summary>
        /// Specifies the layout options of the rest response.  It's a combination of input
        /// options (URL, query parameters, etc.) and display options (headers, draws, etc.).  We use this object
        /// to build the underlying response layout object
        /// </summary>
        public RestResponseLayoutOptions ResponseDisplayLayoutOptions
        {
            // Built on first read from the response defaults, with the status code left out for
            // display.
            get => _RestResponseDisplayLayoutOptions ??= BuildDisplayLayoutOptions();
            set => _RestResponseDisplayLayoutOptions = value;
        }

        protected override MetaUsage SingleMetaUsage => MetaUsage.Inbound;

        /// <summary>
        /// This item is a destination
        /// </summary>
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Destination;

        public override MetaUsage GetPathUsage(ObjectPath path) => MetaUsage.Inbound;

        public override bool CanAddElement(string objectPath) => false; // all elements are read only

        public WritePortType OutputPortType { get; set; } = WritePortType.NoOutput;

        /// <summary>
        /// The order counts: parameters are parsed and the output layout is built before the
        /// response metas that read OutputLayout and Parameters.
        /// </summary>
        protected override void BuildLayouts()
        {
            _DisplayMeta = new MetaObject(Name);
            _InboundMeta = new MetaObject(Name); // http request body

            ParseResourceParameters();
            BuildOutputLayout();

            var responseInfo = new MetaObject("Input");
            var inputNode = new MetaObject("Input");
            var responseMeta = ResponseMetaHandler.BuildMetaObject(ResponseDisplayLayoutOptions);
            // The display response node is added only when it has elements, so options that turn
            // everything off leave no empty node.
            if (responseMeta.Elements.Count > 0) inputNode.Referenced.Add(responseMeta);

            responseInfo.Referenced.Add(ResponseMetaHandler.BuildMetaObject(ResponseLayoutOptions));
            // The user's output layout is added only in full-response mode; in body-text mode the
            // content is given as a plain string.
            if (OutputLayout.Meta != null && !UseBodyText)
            {
                AddMeta(responseInfo, OutputLayout.Meta, OutputLayout.Meta.Name);
                AddMeta(inputNode, OutputLayout.Meta, OutputLayout.Meta.Name);
            }

            if (HeaderNames != null && HeaderNames.Length > 0)
            {
                // The same header meta instance is shared by both trees, not copied.
                _CustomHeaderMeta = BuildHeaderParameterMeta(Parameters, "Headers");
                responseInfo.Referenced.Add(_CustomHeaderMeta);
                inputNode.Referenced.Add(_CustomHeaderMeta);
            }

            if (Parameters.Fields?.Count > 0)
            {
                _ParameterMeta = BuildParameterMeta(Parameters, "Parameters");
                if (_ParameterMeta.Elements.Count > 0)
                {
                    responseInfo.Referenced.Add(_ParameterMeta);
                    inputNode.Referenced.Add(_ParameterMeta);
                }
            }

            // With no writable element, the inbound port is hidden so nothing can be mapped into a
            // read-only response block.
            if (!responseInfo.Elements.Any(x => x.CanWrite))
            {
                responseInfo.InboundPortVisible = false;
            }

            _InboundMeta.Referenced.Add(responseInfo);
            _DisplayMeta.Referenced.Add(inputNode);
        }

        public override void UpdateParametersList(DesignerContext designerContext = null)
        {
            RestParameters ??= new List<RestParameterProperties>();
            foreach (var item in GetUrlParametersFromUrl())
            {
                // Parameters are matched by name, so parameters the user already has keep their
                // settings and only new URL parameters are added.
                if (RestParameters.FirstOrDefault(i => i.Name == item.Name) == null)
                {
                    RestParameters.Add(item);
                }
            }

            RefreshParameters();
            AddPlaceHolderInputLayout();
            BuildInputLayout(true);
        }

        protected override void UpdateFieldsFromSharedConnection(IFlowContext designerContext = null) { }

        public RecordObject BuildResponseInfo()
        {
            var m = ResponseMetaHandler.BuildMetaObject(ResponseLayoutOptions);
            var r = new RecordObject(m);
            return r;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier) { }

        protected override RestResponseLayoutOptions BuildResponseLayoutOptions()
        {
            // Create the options but turn the description off.  We
            // will be using other elements to express the response
            var opt = new RestResponseLayoutOptions
            {
                IncludeContentAsString = true,
                IncludeContentType = true,

                IncludeRawBytes = false,
                IncludeResponseHeaders = false,
                IncludeResponseUrl = false,
                IncludeHttpStatusDescription = false,

                // Response text requested
                // Response content type requested

                // For now include:
                IncludeStatusCode = true,
                IncludeContentLength = false,
                IncludeContentEncoding = false,
            };
            return opt;
        }

        protected RestResponseLayoutOptions BuildDisplayLayoutOptions()
        {
            var rtn = BuildResponseLayoutOptions();
            // Display hides the status code and always shows content and content type, whatever
            // the response defaults say.
            rtn.IncludeStatusCode = false;
            rtn.IncludeContentAsString = true;
            rtn.IncludeContentType = true;
            return rtn;
        }

        /// <summary>
        /// Build the runtime processor associated with this item
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new RestOutputProcessor(this, context);
        }
    }

    /// <summary>
    /// This is the response that the API returns to the client.  NOTE:
    /// if you add/remove members from the flow response, you will need to
    /// to update the outflow meta generator as well.
    /// </summary>
    [Serializable]
    public class RestFlowResponse
    {
        public byte[] Bytes;
        public string EncodingName;
        public RestFormatType FormatType { get; set; }
    }
}

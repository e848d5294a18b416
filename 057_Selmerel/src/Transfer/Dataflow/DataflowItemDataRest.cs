/*
 * Models a REST web-service step in a dataflow. It works out its role (source, destination, single
 * or set transformation) from its parameter layout, its inbound and outbound metadata and its
 * paging settings. It builds the inbound, outbound and display metadata trees, checks its settings
 * and creates the matching legacy processor. NonMacroElementCount, which TemplateType reads, is
 * recomputed here only by BuildLayouts, so the role-dependent members rely on layouts having been
 * built. GetParameters exposes BaseUrl as a runtime parameter, and UpdateParameters writes a
 * non-blank override back.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using RestResponseLayoutOptions = Selmerel.DataTransfer.REST.RestResponseLayoutOptions;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Rest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("RestWebService")]
    public class DataflowItemDataRest : DataflowItemDataRestBase, IDeterminesProcessorType, ISupportsParameters, IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage, ISupportsScope, IProvidesScopeInboundPath, IHasVirtualModelEntityType
    {
        public string SecurityToken { get; set; }

        /// <summary>
        /// True only when a method is set, an input format is chosen and the input layout has
        /// metadata; BuildLayouts then nests that layout under the Input container.
        /// </summary>
        internal override bool NeedsInputLayout
        {
            get => RestMethod != RestMethod.None && InputFormat != RestFormatType.None && InputLayout.Meta != null;
        }
        /// <summary>
        /// True if any parameter field name is a paging macro; paging verification reports an error
        /// when this is false.
        /// </summary>
        public bool HasPageMacros
        {
            get
            {
                return Parameters.Fields
                    .Cast<BaseField>()
                    .Any(element => RestMacros.IsPagingMacro(element.Name));
            }
        }

        /// <summary>
        /// Paging bounds checked in VerifyPagingOptions: neither bound may be negative, and for
        /// ItemNumRange a nonzero end below the start is an error, e.g. start 5 and end 3.
        /// </summary>
        public int StartPageOrItemNumber { get; set; } = 1;
        public RestPagingPattern PagingPattern { get; set; }
        public PagingParameter PagingFieldInfo { get; set; }
        public int EndPageOrItemNumber { get; set; }
        public int RangeSizeForGet { get; set; }

        /// <summary>
        /// Whatever options the base returns, the response URL is switched on before they are
        /// handed back; the setter passes straight through to the base.
        /// </summary>
        public override RestResponseLayoutOptions ResponseLayoutOptions
        {
            get
            {
                var options = base.ResponseLayoutOptions;

                options.IncludeResponseUrl = true;

                return options;
            }
            set => base.ResponseLayoutOptions = value;
        }

        /// <summary>
        /// When true, which is the default, Verify also checks BaseUrl and Resource.
        /// </summary>
        protected bool CallFromRestOpenApi { get; set; } = true;

        /// <summary>
        /// Checked in order, first match wins. With no non-macro parameters and no inbound meta the
        /// step is a Source, even with paging set. With inbound meta but no outbound meta it is a
        /// Destination. With both and paging or a nested collection it is a SetTransformation. With
        /// both, no paging and no collections it is a SingleTransformation.
        /// </summary>
        public override FlowActionTemplateType TemplateType
        {
            get
            {
                //A. No parameters are defined (no nonmacro elements in parameter layout)? The layout generates a source component
                if (NonMacroElementCount == 0 && (InboundMeta == null)) return FlowActionTemplateType.Source;
                if (OutboundMeta == null) return FlowActionTemplateType.Destination;

                if (PagingPattern != RestPagingPattern.NoPaging
                    || (InboundMeta != null && InboundMeta.HasCollectionDeep())
                    || (OutboundMeta != null && OutboundMeta.HasCollectionDeep()))
                    return FlowActionTemplateType.SetTransformation;

                return FlowActionTemplateType.SingleTransformation;
            }
        }

        public string RepeatingNodePath { get; set; }

        public bool IsSingleProcessor
        {
            get => TemplateType == FlowActionTemplateType.SingleTransformation;
        }

        /// <summary>
        /// Default options turn on nine response details: body as string and raw bytes, headers,
        /// URL, status code and description, content type, encoding and length.
        /// </summary>
        protected override RestResponseLayoutOptions BuildResponseLayoutOptions()
        {
            var options =  new RestResponseLayoutOptions
            {
                IncludeContentAsString = true,
                IncludeRawBytes = true,
                IncludeResponseHeaders = true,
                IncludeResponseUrl = true,
                IncludeStatusCode = true,
                IncludeContentType = true,
                IncludeContentEncoding = true,
                IncludeContentLength = true,
                IncludeHttpStatusDescription = true
            };

            return options;
        }

        /// <summary>
        /// Points at the Input container that BuildLayouts places under the meta object named after
        /// this item.
        /// </summary>
        public string ScopeInboundPath => Name + ".Input";

        public FlowActionRole ActionRole { get; set; }

        /// <summary>
        /// Non-source steps accept only the Transformation role; a source accepts Normal, Loop or
        /// Singleton and rejects any other role.
        /// </summary>
        public virtual bool IsActionRoleAllowed(FlowActionRole role)
        {
            if (TemplateType != FlowActionTemplateType.Source)
            {
                return role == FlowActionRole.Transformation;
            }

            switch (role)
            {
                case FlowActionRole.Normal:
                case FlowActionRole.Loop:
                case FlowActionRole.Singleton:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the "BaseUrl" entry produced by GetParameters; a blank or whitespace value leaves
        /// the current BaseUrl, otherwise the new value is traced and applied.
        /// </summary>
        public override void UpdateParameters(ActionParameterInfo parameters)
        {
            var param = (ParameterInfoSingleValue)parameters.Parameters["BaseUrl"];
            if (!string.IsNullOrWhiteSpace(param.NewValueStr))
            {
                parameters.AddTrace("BaseUrl", param.NewValueStr);
                BaseUrl = param.NewValueStr;
            }
        }

        public override FieldPropertyTypes[] SupportedFieldProperties => new FieldPropertyTypes[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.DefaultValue
        };

        /// <summary>
        /// Single processors report None; every other template, Source and Destination included,
        /// reports ZeroOrOnePerSource.
        /// </summary>
        public ScopedTransformationOutputCount OutputCount
        {
            get
            {
                if (IsSingleProcessor)
                    return ScopedTransformationOutputCount.None;
                else
                    return ScopedTransformationOutputCount.ZeroOrOnePerSource;
            }
        }

        public virtual DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.REST;

        protected override void BuildLayouts()
        {
            // Clearing first means a rebuild with no request inputs leaves no stale inbound or
            // parameter meta behind.
            _InboundMeta = _OutboundMeta = _ParameterMeta = null;
            _DisplayMeta = new MetaObject(Name);

            ParseResourceParameters(Resource, null);

            // An inbound tree is built only when there are non-macro parameters, an input layout
            // or request input; GetNonMacroElements also refreshes NonMacroElementCount, which is
            // used below and by TemplateType.
            if (GetNonMacroElements() > 0 || NeedsInputLayout || AllowsRequestInput)
            {
                _InboundMeta = new MetaObject(Name);

                // The same Input container is shared by the inbound and display trees, so anything
                // added to it afterwards appears in both.
                var requestContainer = new MetaObject("Input");
                _InboundMeta.Referenced.Add(requestContainer);
                _DisplayMeta.Referenced.Add(requestContainer);

                if (NeedsInputLayout)
                {
                    // Only JSON and XML input layouts are attached; other formats leave the
                    // container without a body layout.
                    switch (InputFormat)
                    {
                        case RestFormatType.Json:
                        case RestFormatType.Xml:
                            requestContainer.AddMeta(InputLayout.Meta, InputLayout.Meta.Name);
                            break;
                    }
                }
                else if (AllowsRequestInput)
                {
                    // Without an input layout, the generic request meta is used when request input
                    // is allowed.
                    requestContainer.AddMeta(RequestMetaHandler.RequestMeta, RequestMetaHandler.RequestMeta.Name);
                }

                if (HeaderNames != null && HeaderNames.Length > 0)
                {
                    _CustomHeaderMeta = BuildCustomHeaderMeta(HeaderNames, "Headers");
                    requestContainer.Referenced.Add(_CustomHeaderMeta);
                }

                if (NonMacroElementCount > 0)
                {
                    // The parameter meta joins the request only if it ended up with elements.
                    _ParameterMeta = BuildParameterMeta(Parameters, "UrlParameters");
                    if (_ParameterMeta.Elements.Count > 0)
                        requestContainer.Referenced.Add(_ParameterMeta);
                }
            }

            // The Output container is always built; it holds the response info and, when an output
            // format and layout exist, the body layout, and it is shared by the outbound and
            // display trees.
            var responseContainer = new MetaObject("Output");

            ResponseInfoMeta = ResponseMetaHandler.BuildMetaObject(ResponseLayoutOptions, false, true);

            responseContainer.Referenced.Add(ResponseInfoMeta);

            if (OutputFormat != RestFormatType.None && OutputLayout.Meta != null)
            {
                responseContainer.AddMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
            }

            _OutboundMeta = new MetaObject(Name);
            _OutboundMeta.Referenced.Add(responseContainer);

            _DisplayMeta.Referenced.Add(responseContainer);
        }

        /// <summary>
        /// When there is input and the step is a set processor or sends custom headers, the body is
        /// taken from the first referenced child of the input record. This matches the Input
        /// container that BuildLayouts adds first to the inbound meta. If that child is not a
        /// RecordObject, the base receives null.
        /// </summary>
        protected override void AddBody(RecordObject input, RestRequest request)
        {
            bool hasCustomHeaders = HeaderNames != null && HeaderNames.Length > 0;

            RecordObject requestBody = input;

            if (input != null && (!IsSingleProcessor || hasCustomHeaders))
            {
                requestBody = input.GetReferenced(0) as RecordObject;
            }

            base.AddBody(requestBody, request);
        }

        /// <summary>
        /// Counts parameter fields whose names are not macros, stores the count in
        /// NonMacroElementCount and returns it; an empty layout gives zero.
        /// </summary>
        int GetNonMacroElements()
        {
            NonMacroElementCount = 0;
            foreach (var element in Parameters.Fields.Cast<BaseField>().Where(element => !RestMacros.IsMacro(element.Name)))
            {
                NonMacroElementCount++;
            }

            return NonMacroElementCount;
        }

        /// <summary>
        /// Paths on the display tree have no usage; any other path is outbound if IsOutboundPath
        /// says so, and inbound otherwise.
        /// </summary>
        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            if (path.Meta == DisplayMeta)
                return MetaUsage.None;

            if (IsOutboundPath(path.ToString()))
                return MetaUsage.Outbound;

            return MetaUsage.Inbound;
        }

        /// <summary>
        /// Base URL and resource checks run first, when CallFromRestOpenApi allows them, then the
        /// paging checks, then the base verification.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            if (CallFromRestOpenApi)
                VerifyBaseUrlAndResource(name, verifier);

            VerifyPagingOptions(name, verifier);

            base.Verify(name, verifier);
        }

        private void VerifyBaseUrlAndResource(string name, FlowDocumentVerifier verifier)
        {
            // BaseUrl may be blank only for the DataflowItemDataRestOpenApi type itself; its
            // subclasses are still checked, since the type comparison is exact.
            if (string.IsNullOrWhiteSpace(BaseUrl) && GetType()!= typeof(DataflowItemDataRestOpenApi) )
            {
                verifier.AddMessage(name, Messages.BaseUrlMustBeSpecified.Text, MessageType.Error);
            }

            if (string.IsNullOrWhiteSpace(Resource))
            {
                verifier.AddMessage(name, Messages.ResourceMustBeSpecified.Text, MessageType.Error);
            }
        }

        private void VerifyPagingOptions(string name, FlowDocumentVerifier verifier)
        {
            // Paging options are checked only when no RestMethod is set and the pattern is neither
            // NoPaging nor NextPageUrl.
            if (this.RestMethod != RestMethod.None || this.PagingPattern == RestPagingPattern.NoPaging || this.PagingPattern == RestPagingPattern.NextPageUrl)
            {
                return;
            }

            if (PagingPattern == RestPagingPattern.NextPageUrl)
            {
                if (PagingFieldInfo == null || string.IsNullOrEmpty(PagingFieldInfo.Name))
                {
                    verifier.AddMessage(name, string.Format(Messages.PagingParameterNotProvided.Text, EnumProcessor.GetDescription(PagingPattern)), MessageType.Error);
                }
            }

            if (PagingPattern == RestPagingPattern.ItemNumRange && EndPageOrItemNumber != 0 && EndPageOrItemNumber < StartPageOrItemNumber)
            {
                verifier.AddMessage(name, Messages.WhenPagingPatternItemNumberRangeIsSelectedRangeSizeMustBeAPositiveNumber.Text, MessageType.Error);
            }

            if (StartPageOrItemNumber < 0)
            {
                verifier.AddMessage(name, Messages.StartPageOrItemNumberMustEitherBeZeroOrAPositiveNumber.Text, MessageType.Error);
            }
            if (EndPageOrItemNumber < 0)
            {
                verifier.AddMessage(name, Messages.EndPageOrItemNumberMustEitherBeZeroOrAPositiveNumber.Text, MessageType.Error);
            }

            // A paging pattern is selected but no parameter uses a paging macro, so there is
            // nothing for pages to advance.
            if (!HasPageMacros)
            {
                verifier.AddMessage(name, string.Format(Messages.PagingOptionP0IsSelectedButNoPagingMacrosAreUsedInResource.Text, EnumProcessor.GetDescription(PagingPattern)), MessageType.Error);
            }
        }

        /// <summary>
        /// Stores the context, then picks a legacy processor by TemplateType: Source gives a
        /// reader, SingleTransformation a single processor, and every other type, Destination
        /// included, a set processor.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            Context = context;

            if (TemplateType == FlowActionTemplateType.Source)
            {
                return new RestReaderLegacy(this, context);
            }
            else if (TemplateType == FlowActionTemplateType.SingleTransformation)
            {
                return new RestSingleProcessorLegacy(this, context);
            }
            else
            {
                return new RestSetProcessorLegacy(this, context);
            }
        }

        /// <summary>
        /// Exposes BaseUrl as the one runtime parameter, named "BaseUrl" to match the key
        /// UpdateParameters reads.
        /// </summary>
        public override ActionParameterInfo GetParameters()
        {
            var parameters = new ActionParameterInfo()
            {
                Name = Name,
                Parameters =
                {
                    new ParameterInfoSingleValue(BaseUrl, DataType.String) {Name = "BaseUrl"},
                },
            };
            return parameters;
        }
    }
}

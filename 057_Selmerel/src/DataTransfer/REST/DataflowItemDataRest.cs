/*
 * Stores the settings of a REST web service step in a dataflow and turns them into metadata,
 * validation messages and a runtime processor. BuildLayouts rebuilds the inbound, outbound and
 * display metadata from the parameters, headers and input and output layouts, and as it does so
 * refreshes NonMacroElementCount, which TemplateType reads. TemplateType then classifies the step,
 * and that one value decides the allowed roles, the output count, how AddBody unwraps its input
 * record and which processor CreateProcessor returns. Verify runs the URL, resource and paging
 * checks before the base checks.
 */
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using RestSharp;
using CancellationToken = System.Threading.CancellationToken;
using FloatFormatHandling = Newtonsoft.Json.FloatFormatHandling;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Serializable storage for a REST web service dataflow action.
/// </summary>
[FlowTemplateName("RestWebService")]
public class DataflowItemDataRest : DataflowItemDataRestBase, IDeterminesProcessorType, ISupportsScope,
    IProvidesScopeInboundPath, IHasVirtualModelEntityType
{
    /// <summary>
    /// Defaults to 1, and VerifyPagingOptions rejects values below zero.
    /// </summary>
    public int StartPageOrItemNumber { get; set; } = 1;

    /// <summary>
    /// Defaults to true, so Verify checks the base URL and resource unless a subclass turns this
    /// off.
    /// </summary>
    protected bool CallFromRestOpenApi { get; set; } = true;

    /// <summary>
    /// 	Maintain secure authentication options.
    /// </summary>
    public string SecurityToken { get; set; }

    /// <summary>
    /// True only when a method is set, an input format is chosen and the input layout has metadata;
    /// BuildLayouts then uses that layout instead of the request meta.
    /// </summary>
    internal override bool NeedsInputLayout =>
        RestMethod != RestMethod.None && InputFormat != RestFormatType.None
        && InputLayout.Meta != null;

    /// <summary>
    /// True if any parameter field name is a paging macro; VerifyPagingOptions reports an error
    /// when a paging pattern is checked and this is false.
    /// </summary>
    public bool HasPageMacros => Parameters.Fields.Cast<BaseField>().Any(element => RestMacros.IsPagingMacro(element.Name));

    /// <summary>
    /// Specifies the pattern for requesting data from REST web service.
    /// </summary>
    public RestPagingPattern PagingPattern { get; set; }

    public PagingParameter PagingFieldInfo { get; set; }

    /// <summary>
    /// Identifies the total page number (or the last pages and items number), depending on selected Paging Pattern.
    /// </summary>
    public int EndPageOrItemNumber { get; set; }

    /// <summary>
    /// Specifies the number of items to include retrieval requests
    /// In case of page number range, each requested page will have _Count_ items
    /// In case of item number range, each request will be at most _Count items_
    /// </summary>
    public int RangeSizeForGet { get; set; }

    /// <summary>
    /// Base url of the REST service.
    /// </summary>
    [Parameterize(ParameterValueType.BaseURL)]
    public override string BaseUrl
    {
        // The value is stored by the base class; this override only adds the BaseURL
        // parameterization attribute.
        get => base.BaseUrl;
        set => base.BaseUrl = value;
    }

    public override RestResponseLayoutOptions ResponseLayoutOptions
    {
        get
        {
            // Sets IncludeResponseUrl on whatever options the base returns, so every read reports
            // the response URL as included, whatever was last assigned.
            var options = base.ResponseLayoutOptions;
            options.IncludeResponseUrl = true;
            return options;
        }
        set => base.ResponseLayoutOptions = value;
    }

    /// <summary>
    /// Name of the node with the records.
    /// </summary>
    public string RepeatingNodePath { get; set; }

    public FlowActionRole ActionRole { get; set; }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        // Builds a new three-element array on each read.
        get { return [FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.DefaultValue]; }
    }

    /// <summary>
    /// Determines whether this flow action represents a single processor in Data Flow deployment.
    /// </summary>
    /// <returns><c>true</c> if the template type is a single transformation; otherwise <c>false</c>.</returns>
    public bool IsSingleProcessor => TemplateType == FlowActionTemplateType.SingleTransformation;

    /// <inheritdoc />
    public virtual DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.REST;

    /// <inheritdoc />
    public string ScopeInboundPath => Name + ".Input";

    /// <summary>
    /// 	Gets the template type of this flow action.
    /// </summary>
    public override FlowActionTemplateType TemplateType
    {
        get
        {
            // NonMacroElementCount is refreshed only by GetNonMacroElements during BuildLayouts,
            // so this reflects the last layout build. Example: no plain parameters and no inbound
            // meta gives Source; inbound and outbound set, NoPaging and no nested collections
            // gives SingleTransformation.
            var isSource = NonMacroElementCount == 0 && InboundMeta == null;
            if (isSource)
            {
                return FlowActionTemplateType.Source;
            }

            var isDestination = OutboundMeta == null;

            if (isDestination)
            {
                return FlowActionTemplateType.Destination;
            }

            // Any paging pattern other than NoPaging makes the step a set transformation, even
            // without collections in its metadata.
            var useParallelMode = PagingPattern != RestPagingPattern.NoPaging;

            if (useParallelMode ||
                (InboundMeta?.HasCollectionDeep() ?? false) ||
                (OutboundMeta?.HasCollectionDeep() ?? false))
            {
                return FlowActionTemplateType.SetTransformation;
            }

            return FlowActionTemplateType.SingleTransformation;
        }
    }

    /// <inheritdoc />
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        if (CallFromRestOpenApi)
        {
            VerifyBaseUrlAndResource(name, verifier);
        }

        VerifyPagingOptions(name, verifier);

        base.Verify(name, verifier);
    }

    /// <inheritdoc />
    public ScopedTransformationOutputCount OutputCount
    {
        get
        {
            // A single processor reports None; every other template type, including Source and
            // Destination, reports ZeroOrOnePerSource.
            if (IsSingleProcessor)
            {
                return ScopedTransformationOutputCount.None;
            }

            return ScopedTransformationOutputCount.ZeroOrOnePerSource;
        }
    }

    /// <summary>
    /// The default options turn on every response field, from raw bytes and headers to status and
    /// content details.
    /// </summary>
    protected override RestResponseLayoutOptions BuildResponseLayoutOptions() =>
        new()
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

    public virtual bool IsActionRoleAllowed(FlowActionRole role)
    {
        // A source step may take the Normal, Singleton or Loop role; every other template type
        // accepts only Transformation.
        return TemplateType switch
        {
            FlowActionTemplateType.Source =>
                role is FlowActionRole.Normal or FlowActionRole.Singleton or FlowActionRole.Loop,
            _ => role == FlowActionRole.Transformation
        };
    }

    protected override void BuildLayouts()
    {
        // Clears the metadata from any earlier build, so a field left unset below stays null
        // instead of keeping stale layout.
        _InboundMeta = _OutboundMeta = _ParameterMeta = null;
        _DisplayMeta = new MetaObject(Name);

        // Resource parsing runs before GetNonMacroElements takes its count.
        ParseResourceParameters(Resource, null);

        // Inbound metadata exists only when there are plain parameters, an input layout is needed
        // or request input is allowed; otherwise the inbound meta stays null.
        if (GetNonMacroElements() > 0 || NeedsInputLayout || AllowsRequestInput)
        {
            _InboundMeta = new MetaObject(Name);
            var inputMetaObject = new MetaObject("Input");

            // The same Input object is shared by the inbound and display metadata, so anything
            // added to it later shows up in both.
            _InboundMeta.Referenced.Add(inputMetaObject);
            _DisplayMeta.Referenced.Add(inputMetaObject);

            if (NeedsInputLayout)
            {
                // Input layouts are attached only for JSON or XML; when NeedsInputLayout is true,
                // the request meta is not used even if AllowsRequestInput is set.
                if (InputFormat is RestFormatType.Json or RestFormatType.Xml)
                {
                    inputMetaObject.AddMeta(InputLayout.Meta, InputLayout.Meta.Name);
                }
            }
            else if (AllowsRequestInput)
            {
                inputMetaObject.AddMeta(RequestMetaHandler.RequestMeta, RequestMetaHandler.RequestMeta.Name);
            }

            if (HeaderNames is { Length: > 0 })
            {
                _CustomHeaderMeta = BuildCustomHeaderMeta(HeaderNames, "Headers");
                inputMetaObject.Referenced.Add(_CustomHeaderMeta);
            }

            if (NonMacroElementCount > 0)
            {
                _ParameterMeta = BuildParameterMeta(Parameters, "UrlParameters");
                // A parameter meta with no elements is kept in the field but not linked under
                // Input.
                if (_ParameterMeta.Elements.Count > 0)
                {
                    inputMetaObject.Referenced.Add(_ParameterMeta);
                }
            }
        }

        var outputMetaObject = new MetaObject("Output");
        
        // The response info meta is always the first entry under Output, whether or not an output
        // layout exists.
        ResponseInfoMeta = ResponseMetaHandler.BuildMetaObject(ResponseLayoutOptions, false, true);
        outputMetaObject.Referenced.Add(ResponseInfoMeta);
            

        if (OutputFormat != RestFormatType.None && OutputLayout.Meta != null)
        {
            outputMetaObject.AddMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
        }

        // The outbound meta is created on every build, with the Output object shared by the
        // display metadata.
        _OutboundMeta = new MetaObject(Name);
        _OutboundMeta.Referenced.Add(outputMetaObject);
        _DisplayMeta.Referenced.Add(outputMetaObject);
    }
        
    protected override void AddBody(RecordObject input, RestRequest request)
    {
        // A set transformation, or any step with custom headers, gets a wrapped record, so the
        // first referenced record (the Input object) is used as the body source. A single
        // processor without headers passes its input through unchanged.
        var combinedHeaders = HeaderNames is { Length: > 0 };

        var inputObject = input;
        if (input != null && (!IsSingleProcessor || combinedHeaders))
        {
            inputObject = input.GetReferenced(0) as RecordObject;
        }
        base.AddBody(inputObject, request);
    }

    private int GetNonMacroElements()
    {
        // Resets and recounts on each call, so the stored count matches the current parameters.
        NonMacroElementCount = 0;

        foreach (var element in Parameters.Fields.Cast<BaseField>().Where(element => !RestMacros.IsMacro(element.Name)))
        {
            NonMacroElementCount++;
        }

        return NonMacroElementCount;
    }

    public override MetaUsage GetPathUsage(ObjectPath path)
    {
        // Paths that start from the display metadata count as neither inbound nor outbound.
        if (path.Meta == DisplayMeta)
        {
            return MetaUsage.None;
        }

        // Any path that is not recognised as outbound is treated as inbound.
        var isOutboundPath = IsOutboundPath(path.ToString());
        if (!isOutboundPath)
        {
            return MetaUsage.Inbound;
        }

        return MetaUsage.Outbound;
    }

    private void VerifyBaseUrlAndResource(string name, FlowDocumentVerifier verifier)
    {
        // The type test is exact, so only an instance of DataflowItemDataRestOpenApi itself skips
        // the base URL check.
        if (string.IsNullOrWhiteSpace(BaseUrl) && GetType() != typeof(DataflowItemDataRestOpenApi))
        {
            verifier.AddMessage(name, Localizable.Messages.BaseUrlMustBeSpecified.Text, MessageType.Error);
        }

        if (string.IsNullOrWhiteSpace(Resource))
        {
            verifier.AddMessage(name, Localizable.Messages.ResourceMustBeSpecified.Text, MessageType.Error);
        }
    }

    private void VerifyPagingOptions(string name, FlowDocumentVerifier verifier)
    {
        // The range checks below run only when RestMethod is None and a paging pattern other than
        // NoPaging or NextPageUrl is selected.
        if (RestMethod != RestMethod.None || PagingPattern is RestPagingPattern.NoPaging or RestPagingPattern.NextPageUrl)
        {
            return;
        }

        if (PagingPattern == RestPagingPattern.NextPageUrl)
        {
            if (PagingFieldInfo == null || string.IsNullOrEmpty(PagingFieldInfo.Name))
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.PagingParameterNotProvided.Text,
                    PagingPattern.GetDescription()), MessageType.Error);
            }
        }

        if (PagingPattern == RestPagingPattern.ItemNumRange && EndPageOrItemNumber != 0 &&
            EndPageOrItemNumber < StartPageOrItemNumber)
        {
            verifier.AddMessage(name,
                Localizable.Messages.WhenPagingPatternItemNumberRangeIsSelectedRangeSizeMustBeAPositiveNumber.Text,
                MessageType.Error);
        }

        // Zero is accepted for the start and end numbers; only negative values are reported.
        if (StartPageOrItemNumber < 0)
        {
            verifier.AddMessage(name,
                Localizable.Messages.StartPageOrItemNumberMustEitherBeZeroOrAPositiveNumber.Text,
                MessageType.Error);
        }

        if (EndPageOrItemNumber < 0)
        {
            verifier.AddMessage(name,
                Localizable.Messages.EndPageOrItemNumberMustEitherBeZeroOrAPositiveNumber.Text,
                MessageType.Error);
        }

        // With a range pattern selected, at least one paging macro must appear among the
        // parameters for pages to be addressed.
        if (!HasPageMacros)
        {
            verifier.AddMessage(name, string.Format(Localizable.Messages.PagingOptionP0IsSelectedButNoPagingMacrosAreUsedInResource.Text,
                PagingPattern.GetDescription()), MessageType.Error);
        }
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        // The context is stored before the processor is built; TemplateType is evaluated from the
        // current metadata to pick the reader, single or set processor.
        Context = context;
        if (TemplateType == FlowActionTemplateType.Source)
        {
            return new RestReaderLegacy(this, context);
        }

        if (TemplateType == FlowActionTemplateType.SingleTransformation)
        {
            return new RestSingleProcessorLegacy(this, context);
        }

        return new RestSetProcessorLegacy(this, context);
    }
}

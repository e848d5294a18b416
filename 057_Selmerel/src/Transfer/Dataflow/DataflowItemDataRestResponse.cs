/*
 * Describes a REST response step in a dataflow: its status code, body format, content type,
 * headers and response options. BuildLayouts assembles the step's inbound and outbound meta from a
 * JSON body layout, a response info record and a header record. UseBodyText decides whether the
 * body is a JSON layout or plain text taken from the response info. CreateProcessor hands the item
 * to a paginated or a single response processor, which read these settings back.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;
using System.Net;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("RestOutput")]
[XmlType(DataflowItemDataRestResponse.DataflowItemDataRestOutput)]
public class DataflowItemDataRestResponse : DataflowItemDataApiPublishingBase
		, IHasHttpStatusCode
		, ISupportApiPublishing
		, IDoNotSupportParameters
		, ISupportsPreviewRawData
		, ISupportsActionRoleChange
		, ISupportsRestResponseOptions
		, IDonotSupportPushdown
		, IStartRestExpressionOptimization
{
	/// <summary>
	/// The stored code is only one input to HttpStatusCodeLookup, along with SelectionIndex and
	/// SelectedCodeLookupKey, so reading HttpStatusCode may return a different code than was
	/// assigned.
	/// </summary>
	private HttpStatusCode _StatusCode = HttpStatusCode.OK;
	private bool _UseBodyText;
	private const string DataflowItemDataRestOutput = "DataflowItemDataRestOutput";
	public int SelectionIndex { get; set; } = -1;
	public string SelectedCodeLookupKey { get; set; } = "OK";
	public RestFormatType ResponseFormat { get; set; } = RestFormatType.Json;
	public RestResponseOptions ResponseOptions { get; set; } = new();

	public bool IsApiPublishingObject { get; set; } = true;

	public DataflowItemDataRestResponse()
	{
		Layout = new RecordLayout();
	}

	public string ContentType { get; set; }

	public string ResponseText { get; set; }

	public HttpStatusCode HttpStatusCode
	{
		get
		{
			// A new lookup runs on each read, and ResponseInfoBuilder passes the same three values
			// to GetDescription for the status text.
			var statusCode = new HttpStatusCodeLookup().GetStatusCode(_StatusCode, SelectionIndex, SelectedCodeLookupKey);

			return statusCode;
		}
		set
		{
			_StatusCode = value;
		}
	}

	public string Description { get; set; }
	public FlowActionRole ActionRole { get; set; }

	public override FieldPropertyTypes[] SupportedFieldProperties => new FieldPropertyTypes[]
	{
		FieldPropertyTypes.Name,
		FieldPropertyTypes.DataType,
		FieldPropertyTypes.DefaultValue
	};

	/// <summary>
	/// Only the Normal and Transformation roles are accepted; any other role gives false.
	/// </summary>
	public bool IsActionRoleAllowed(FlowActionRole role)
	{
		return role switch
		{
			FlowActionRole.Normal => true,
			FlowActionRole.Transformation => true,
			_ => false
		};
	}

	protected override RestPublishingLayoutHandler CreateLayoutHandler() => new DataTransfer.REST.RestResponseLayoutHandler(this);

	public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

	public bool UseBodyText
	{
		get
		{
			return _UseBodyText;
		}
		set
		{
			_UseBodyText = value;
		}
	}

	public ResponseBodyLayout ResponseBodyLayout => UseBodyText ? ResponseBodyLayout.BodyText : ResponseBodyLayout.JsonLayout;

	[XmlIgnore]
	public string ActionName => Name;

	protected override void BuildLayouts()
	{
		// Clears the four cached meta references so InitializeMetaObjects starts from null rather
		// than from metas of an earlier build.
		_OutboundMeta = _InboundMeta = _ParameterMeta = _CustomHeaderMeta = null;
		InitializeMetaObjects();

		BuildOutputLayout(false);
		
		AddAllLayouts();
	}

	private void AddAllLayouts()
	{
		AddJsonBody();

		AddResponseInfo();

		AddHeaders();
	}
	
	private void AddHeaders()
	{
		_CustomHeaderMeta = BuildHeaderParameterMeta(Parameters);
		AddToInboundOutboundMeta(_CustomHeaderMeta, _CustomHeaderMeta.Name);

		_DisplayMeta.Referenced.Add(_CustomHeaderMeta);
	}

	private void AddJsonBody()
	{
		// With no output meta, or when the body is sent as text, no JSON body is added; in text
		// mode the content comes from the response info Content field instead.
		if (OutputLayout.Meta == null || UseBodyText) return;

		AddToInboundOutboundMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
		_DisplayMeta.AddMeta(OutputLayout.Meta, OutputLayout.Meta.Name);
	}

	private void AddResponseInfo()
	{
		var respInfoMeta = ResponseMetaHandler.BuildMetaObject(BuildResponseLayoutOptions(), false, !UseBodyText);
		ResponseMetaHandler.DisableWriting(respInfoMeta, UseBodyText);

		AddToInboundOutboundMeta(respInfoMeta, respInfoMeta.Name);

		_DisplayMeta.Referenced.Add(respInfoMeta);
	}

	/// <summary>
	/// These flags match the fields ResponseInfoBuilder fills: status code, status description,
	/// content type, response URL, content and content length; raw bytes, headers and encoding are
	/// left out.
	/// </summary>
	public RestResponseLayoutOptions BuildResponseLayoutOptions() => new()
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

	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		// The pagination check reads the runtime context, so the processor type is chosen on each
		// call rather than stored on the item.
		return this.IsPagintedResponse(context)
			? new RestPaginationResponseProcessor(this, context)
			: new RestResponseProcessor(this, context);
	}
}

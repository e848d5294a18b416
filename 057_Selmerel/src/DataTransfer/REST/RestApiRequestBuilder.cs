/*
 * Builds a RestSharp request for one REST call from the item settings, an input record and a
 * resource template. BuildRequest creates the request from the template's base URL and the item's
 * method. It then adds query parameters, timeout and format, headers taken from the input's
 * "Headers" record, default header parameters, an Accept header and, when the input layout has
 * metadata, a JSON body. When ETags are enabled and a host is present, a cache key is made from
 * base URL, path and query string. The cached ETag is then sent under the item's header name, or,
 * for updating items with nothing cached, the call becomes a bodiless GET flagged by
 * IsGetEtagCall.
 */
using System.Collections.Concurrent;
using System.Net;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;
using RestSharp;

namespace Selmerel.DataTransfer.REST;

public class RestApiRequestBuilder(IServerComponentHost host, DataflowItemDataRestOpenApi itemData, RecordObject input, string resource) : DisposableBase
{
	protected readonly DataflowItemDataRestOpenApi ItemData = itemData;
	protected readonly string Resource = resource;
	public RestRequest Request = new();

	public IServerComponentHost Host { get; } = host;

	public RecordObject Input { get; protected set; } = input;

	public string EtagKey { get; private set; }

	public bool IsGetEtagCall { get; private set; }

	public void BuildRequest()
	{
		var url = new Url { Template = Resource };
		// A new request replaces any earlier one, so calling BuildRequest again starts from a
		// clean request.
		Request = new(url.BaseUrl, ItemData.RestMethod.GetMethod());

		AddParameters(url);

		ConfigureOptions();
		AddHeaders();
		AddDefaultHeaders();

		if (CanAddBody())
		{
			AddBody();
		}

		// The ETag step runs last so the key includes every query parameter, and so ChangeRequest
		// can strip a body that was already added.
		SetEtag(url.BaseUrl);
	}

	private bool CanAddBody()
	{
		if (ItemData.NeedsInputLayout)
		{
			var meta = ItemData.InputLayout.Meta;

			// A layout with null or empty metadata gets no body, and so does an item that does not
			// need an input layout.
			return meta is not null && !meta.IsEmpty();
		}

		return false;
	}

	private void SetEtag(string uriParams)
	{
		// SetEtagHeader casts Host to TransferServer, so the host check has to come first.
		if (!ItemData.EnableEtags || Host is null)
		{
			return;
		}

		SetEtagKey(uriParams);
		SetEtagHeader();
	}

	private void SetEtagHeader()
	{
		var server = (TransferServer)Host;
		var prevEtag = server.EtagCache.GetEtag(EtagKey);

		// With no cached ETag there is nothing to send; an updating item instead first fetches the
		// resource with a GET.
		if (string.IsNullOrWhiteSpace(prevEtag))
		{
			ChangeRequest();
			return;
		}

		Request.AddHeader(ItemData.GetEtagHeaderName(), prevEtag);
	}

	private void ChangeRequest()
	{
		if (!ItemData.IsUpdating)
		{
			return;
		}

		Request.Method = Method.Get;
		IsGetEtagCall = true;
		// The body parameters are copied with ToList because removing them while enumerating
		// Request.Parameters would change the collection during the loop.
		foreach (var body in Request.Parameters.Where(p => p.Type == ParameterType.RequestBody).ToList())
			Request.RemoveParameter(body);
	}

	private void SetEtagKey(string uriParams)
	{
		EtagKey = RestApiHelper.JoinPath(
			false, ItemData.BaseUrl, uriParams,
			RestApiHelper.CreateQueryString(Request.Parameters.ToList(), ItemData.RestParameters));
	}

	private void AddContentTypeHeader()
	{
		if (!Request.Parameters.Any(x => x.Name.ToLower() == "Accept".ToLower()))
		{
			Request.AddHeader("Accept", "*/*");
		}
	}

	private void AddParameters(Url url)
	{
		url.GetQueryParameters().ForEach(AddParameter);
	}

	private void AddParameter(RestParameterProperties property)
	{
		var name = GetParameterName(property);
		var value = property.Value.TryConvertProperty(property);

		// Query values have already been converted, so they go in the query string and are not
		// encoded again when the URL is built.
		Request.AddQueryParameter(name, value?.ToString(), false);
	}

	private string GetParameterName(RestParameterProperties property)
	{
		// A layout field matching both name and parameter type can rename the parameter: a
		// non-blank ParameterKey is used, otherwise the property name stays.
		var field = ItemData.Layout.Fields
			.OfType<RecordField>()
			.FirstOrDefault(item => item.Name == property.Name
			                        && item.ParameterType == property.ParameterType);

		return field is not null && !string.IsNullOrWhiteSpace(field.ParameterKey) ? field.ParameterKey : property.Name;
	}

	private void ConfigureOptions()
	{
		Request.Timeout = ItemData.TimeoutMilliseconds;
		Request.RequestFormat = ItemData.InputFormat == RestFormatType.Binary ? DataFormat.Json : DataFormat.Xml;
	}

	private void AddDefaultHeaders()
	{
		foreach (var header in ItemData.RestParameters.Where(x =>
					x.ParameterType == RestParameterLocationType.HeaderParam))
		{
			// AddHeaders runs before this, so a header taken from the input is never overridden by
			// a default with the same name, whatever its case; blank defaults are skipped.
			var exists = Request.Parameters.Any(x => string.Equals(x.Name, header.Name, StringComparison.CurrentCultureIgnoreCase)
			  && x.Type == ParameterType.HttpHeader);

			if (!exists && !string.IsNullOrWhiteSpace(header.Value))
			{
				Request.AddHeader(header.Name, header.Value);
			}
		}

		AddContentTypeHeader();
	}

	private void AddHeaders()
	{
		if (ItemData.HeaderNames is not { Length: > 0 })
		{
			return;
		}

		var headers = Input?.GetReferencedOrNull("Headers");

		if (headers is null)
		{
			return;
		}

		for (var i = 0; i < ItemData.HeaderNames.Length; i++)
		{
			// The name is checked for presence in the Headers record, but the value below is read
			// at position i, the same position the name has in HeaderNames.
			var headerName = ItemData.HeaderNames[i];

			if (!headers.Meta.Elements.Contains(headerName))
			{
				continue;
			}

			ItemData.Parameters.Fields.TryGet(headerName, out var headerField);

			var headerValue = TryGetUnMappedHeaders(headerName, headers[i]);
			var convertedHeader = headerValue.TryConvert(headerField)?.ToString();

			// AddOrUpdateParameter replaces an existing header of the same name rather than adding
			// a second one.
			Request.AddOrUpdateParameter(headerName, convertedHeader, ParameterType.HttpHeader);
		}
	}

	/// <summary>
	/// Returns false for null. It returns true when no value is configured for the name, and
	/// otherwise true only on an exact string match; for example, configured "json" with input
	/// "xml" gives false.
	/// </summary>
	private bool IsValueSet(object value, string name)
	{
		if (value == null)
		{
			return false;
		}

		var restParameterField = ItemData.RestParameters[name];

		var restParameterValue = restParameterField?.Value;

		if (string.IsNullOrEmpty(restParameterValue))
		{
			return true;
		}

		return restParameterValue == value?.ToString();
	}
	private string TryGetUnMappedHeaders(string name, object value)
	{
		// When the input value is not accepted, the configured value is used instead, if
		// TryGetValue allows it.
		return IsValueSet(value, name) ? value.ToString() : TryGetValue(name);
	}
	private string TryGetValue(string name)
	{
		// The configured value is returned only if the parameter exists and mapping is not allowed
		// for it; otherwise the header value is null.
		var restParameter = ItemData.RestParameters.FirstOrDefault(item => item.Name == name);

		return restParameter == null
		  ? null
		  : !restParameter.IsMapAllowed
			? restParameter.Value
			: null;
	}


	protected virtual void WriteBody(StringWriter writer)
	{
		using JsonTextWriter jsonWriter = new JsonTextWriter(writer);
		// The writer is chosen by whether null-valued attributes are excluded from the JSON.
		var dataWriter = JsonWriterFactory.GetWriter(ItemData.ExcludeNullValueAttributes);

		dataWriter.Write(jsonWriter, Input);
		jsonWriter.Flush();
	}

	protected virtual void AddBody()
	{
		var hasHeaders = ItemData?.HeaderNames?.Length > 0;

		// we need input layout in all cases until specified because of the following:
		// for Get calls, input layout can have *url parameters* that are defined only in input layout;
		// however this is true only when the flow is with a source destination
		// the notable exception to this is Single Processor mode.
		if (Input is not null &&
			Input.Meta.Name != ItemData.GetInputTopMetaName() && (!ItemData.IsSingleProcessor || hasHeaders))
		{
			Input = Input.GetReferenced(0) as RecordObject;
		}

		if (Input is null)
		{
			return;
		}

		AddNextCursor();

		var writer = new StringWriter();

		WriteBody(writer);
		writer.Close();

		// A Content-Type header already on the request wins over the item's InputContentType; the
		// value is used both as the body parameter's name and as its content type.
		var header = Request.Parameters.FirstOrDefault(
				x => x.Type == ParameterType.HttpHeader && x.Name == "Content-Type"
			)?.Value?.ToString() ?? ItemData.InputContentType;

		Request.AddParameter(new BodyParameter(header, writer.GetStringBuilder().ToString(), header, DataFormat.None));
	}

	protected void AddNextCursor()
	{
		// The next-page cursor is written into the input only for pagination that carries it in
		// the body.
		if (!ItemData.PaginationFields.IsNextParamAddedToBody())
		{
			return;
		}

		ItemData.PaginationFields.SetParameterInputFieldValue(Input);
	}
}

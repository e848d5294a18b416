/*
 * Adds a record's content as a text part of a multipart request and always traces that content.
 */
using RestSharp;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows;

internal class MultipartTextContentProcessor : MultipartContentBuilderBase
{
	public MultipartTextContentProcessor
		(RestRequest request,
		 RecordField record,
		 RestInvokerTraceWriter traceWriter) 
		: base(request, record, traceWriter)
	{
	}

	private bool UndefinedContentType => string.IsNullOrEmpty(Record.ContentType);

	protected override void AddContent()
	{
		// Without a content type the value becomes a plain form parameter; with one, a
		// BodyParameter carries that type together with DataFormat.None.
		if (UndefinedContentType)
		{
			Request.AddParameter(Record.Name, Record.Content);
		}
		else
		{
			Request.AddParameter(new BodyParameter(Record.Name, Record.Content, Record.ContentType, DataFormat.None));
		}
	}

	protected override void AddTrace()
	{
		TraceWriter.TextAddedToBody(Record.Content);
	}
}

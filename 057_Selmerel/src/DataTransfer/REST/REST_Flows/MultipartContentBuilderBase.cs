/*
 * Base for builders that put one record field into a multipart RestSharp request; Build runs the
 * subclass's AddContent first and its AddTrace second.
 */
using Selmerel.Core;
using RestSharp;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows;

internal abstract class MultipartContentBuilderBase : DisposableBase
{
	protected RestRequest Request { get; set; }
	protected RecordField Record { get; set; }
	protected RestInvokerTraceWriter TraceWriter { get; set; }
	
	protected MultipartContentBuilderBase
		(RestRequest request, 
		 RecordField record,
		 RestInvokerTraceWriter traceWriter)
	{
		Request	= request;
		Record = record;
		TraceWriter	= traceWriter;
		// Because this runs in the shared constructor, every builder switches the request to
		// multipart form data, even one that then adds nothing.
		Request.AlwaysMultipartFormData = true;
	}

	protected abstract void AddContent();

	protected abstract void AddTrace();

	public void Build()
	{
		AddContent();
		AddTrace();
	}
}

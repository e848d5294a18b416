/*
 * Picks the multipart builder for a field type. Text and File get their own builders, and any
 * other value gets the null builder, which adds nothing to the request.
 */
using Selmerel.Core;
using RestSharp;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows;
internal class MultipartContentProcessorFactory
{
	/// <summary>
	/// A new builder is created on every call; none is cached or shared between calls.
	/// </summary>
	public static MultipartContentBuilderBase GetContentProcessor(RestRequest request, 
		                                                          RecordField record,
		                                                          RestInvokerTraceWriter traceWriter,
		                                                          MultipartFieldType type) =>
		type switch
		{
			MultipartFieldType.Text => new MultipartTextContentProcessor(request, record, traceWriter),
			MultipartFieldType.File => new MultipartFileContentProcessor(request, record, traceWriter),
			_ => new NullMultipartContentProcessor(request, record, traceWriter)
		};
}

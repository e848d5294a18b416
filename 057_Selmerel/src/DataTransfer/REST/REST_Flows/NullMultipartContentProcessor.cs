/*
 * Builder that adds no content and writes no trace; its base constructor still sets the request to
 * always use multipart form data.
 */
using Selmerel.Transfer;
using RestSharp;


namespace Selmerel.DataTransfer.REST.REST_Flows
{
	internal class NullMultipartContentProcessor : MultipartContentBuilderBase
	{
		public NullMultipartContentProcessor(
			RestRequest request, 
			RecordField record, 
			RestInvokerTraceWriter traceWriter) 
			: base(request, record, traceWriter)
		{
		}


		protected override void AddContent()
		{
		}

		protected override void AddTrace()
		{
		}
	}
}

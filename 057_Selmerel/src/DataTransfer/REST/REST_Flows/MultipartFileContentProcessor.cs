/*
 * Uploads the files named in a record's content. The content is split into space-separated paths
 * once, at construction, and each non-empty path goes through ReplaceQoutesWithSpace before it is
 * added as a file part and then traced.
 */
using Selmerel.Core;
using RestSharp;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows;

internal class MultipartFileContentProcessor : MultipartContentBuilderBase
{
	private readonly string[] _Filepaths;

	public MultipartFileContentProcessor
		(RestRequest request,
		 RecordField record,
		 RestInvokerTraceWriter traceWriter)
		: base(request, record, traceWriter)
	{
		// Null content leaves this null, which AddContent and AddTrace both treat as nothing to
		// add.
		_Filepaths = Record.Content?.GetSpaceSeparatedFilepaths();
	}

	protected override void AddContent()
	{
		if (_Filepaths == null)
		{
			return;
		}

		_Filepaths.ForEach(AddFile);
	}

	protected override void AddTrace()
	{
		if (_Filepaths == null)
		{
			return;
		}

		_Filepaths.ForEach(AddTrace);
	}

	private void AddFile(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		
		var filepathWithoutQoutes = path.ReplaceQoutesWithSpace();
		// Every part uses the record's name as the form field and the record's content type, so
		// three paths give three parts under one name.
		Request.AddFile(Record.Name, filepathWithoutQoutes, Record.ContentType);
	}

	private void AddTrace(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		
		var filepathWithoutQoutes = path.ReplaceQoutesWithSpace();
		TraceWriter.FileAddedToBodyForUpload(filepathWithoutQoutes);
	}
}

/*
 * Combines the files and the JSON content into one stream with MultipartStreamCombiner. The result
 * is always named as a zip with zip content type, even when there is only one file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework;

public class MultipartMixedResponse : MultipartResponse
{
	public MultipartMixedResponse(List<string> filePaths, JObject jsonContent) : base(filePaths, true)
	{
		var fileNames = filePaths.Select(Path.GetFileName).ToList();
		var combiner = new MultipartStreamCombiner(filePaths, fileNames, jsonContent);
		var stream = combiner.CombineStreams();
		SetMultipartResponse(stream, GetZipContentType());
	}
}

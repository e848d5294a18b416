/*
 * Base for multipart responses. The constructor fills the file names, and derived constructors
 * then call SetMultipartResponse to supply the stream and content type, which callers read through
 * the public properties.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Microsoft.AspNetCore.StaticFiles;

namespace Selmerel.ApiFramework;

public class MultipartResponse
{
	public Stream Stream { get; set; }

	public string Filenames { get; set; }

	public string ContentType { get; set; }

	public string ResolvedSingleFileName { get; set; }

	private int TotalFiles { get; set; }

	protected MultipartResponse(List<string> filePaths, bool isZip = false)
	{
		var fileNames = filePaths.Select(Path.GetFileName).ToList();
		Filenames = string.Join(",", fileNames);
		// For "a/x.txt" and "b/y.csv", Filenames is "x.txt,y.csv"; ResolvedSingleFileName is the
		// same string, or "Response_Files.zip" when isZip is set.
		ResolvedSingleFileName = isZip ? "Response_Files.zip" : string.Join(",", fileNames);
	}

	protected void SetMultipartResponse(Stream stream, string contentType)
	{
		Stream = stream;
		ContentType = contentType;
	}

	protected void DeleteTempFiles(string tempFilePath)
	{
		FilePath.DeleteFileIfExists(tempFilePath);
	}

	protected string GetContentTypeFromFile(string filename)
	{
		var provider = new FileExtensionContentTypeProvider();

		// The ASP.NET Core provider maps by extension; an unknown extension falls back to
		// application/octet-stream.
		if (!provider.TryGetContentType(filename, out var contentType))
			contentType = "application/octet-stream";

		return contentType;
	}

	/// <summary>
	/// Passing just ".zip" lets the provider look up the zip extension without a real file name.
	/// </summary>
	protected string GetZipContentType() => GetContentTypeFromFile(".zip");
}

/*
 * Builds the response for a list of plain files. A single file is copied to a temporary file and
 * returned as a read stream, with a content type taken from its extension. Two or more files are
 * combined by MultipartStreamCombiner into one stream, which is labelled with the zip content type
 * and the name Response_Files.zip.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.ApiFramework;

public class MultipartFileResponse : MultipartResponse
{
	/// <summary>
	/// More than one path marks the response as a zip, so the base sets the resolved name to
	/// "Response_Files.zip" instead of the file name.
	/// </summary>
	public MultipartFileResponse(List<string> filePaths) : base(filePaths, filePaths.Count > 1)
	{
		var fileNames = filePaths.Select(Path.GetFileName).ToList();
		var stream = GetStream(filePaths, fileNames);
		var contentType = GetContentType(filePaths);
		SetMultipartResponse(stream, contentType);
	}

	private string GetContentType(List<string> filepaths)
	{
		return filepaths.Count > 1
			? GetZipContentType()
			: GetContentTypeFromFile(filepaths.FirstOrDefault());
	}

	private Stream GetStream(List<string> filepaths, List<string> fileNames)
	{
		return filepaths.Count == 1
			? CreateUsingTemporaryFile(filepaths.FirstOrDefault())
			: GetZipStream(filepaths, fileNames);
	}

	private Stream GetZipStream(List<string> filepaths, List<string> fileNames)
	{
		var combiner = new MultipartStreamCombiner(filepaths, fileNames);
		return combiner.CombineStreams();
	}

	private Stream CreateUsingTemporaryFile(string filepath)
	{
		// The temporary file keeps the source file's extension.
		var tempPath = TempFileManager.GetTempFileName(prefix: "Temp", FilePath.GetExtension(filepath));
		using (var writeStream = CPFileStream.CreateWrite(tempPath)) //For Deleting File Lock not happening
		{
			WriteFileStream(filepath, writeStream);
		}

		// DeleteTempFiles runs when the returned stream is closed, so whoever closes the stream
		// also removes the temporary copy.
		return CPFileStream.CreateRead(tempPath, postCloseAction: DeleteTempFiles);
	}

	private void WriteFileStream(string filePath, Stream entryStream)
	{
		using var fileStream = CPFileStream.CreateRead(filePath);
		fileStream.CopyTo(entryStream);
	}
}

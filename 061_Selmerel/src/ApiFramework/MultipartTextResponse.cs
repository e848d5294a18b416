/*
 * Writes each top-level property of the JSON content into an in-memory multipart body, then
 * rewinds it and sets the content type to multipart/form-data. Each part is a "--key" line, a
 * blank line, the value, and then newlines.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework;

public class MultipartTextResponse : MultipartResponse
{
	public MultipartTextResponse(List<string> filePaths, JObject jsonContent) : base(filePaths, false)
	{
		var combinedMemoryStreams = CombinedMemoryStreams(jsonContent);
		SetMultipartResponse(combinedMemoryStreams, "multipart/form-data");
	}

	private static MemoryStream CombinedMemoryStreams(JObject jsonObject)
	{
		var ms = new MemoryStream();
		// leaveOpen is true, so disposing the writer does not close the memory stream that is
		// returned.
		using var binaryWriter = new BinaryWriter(ms, Encoding.UTF8, true);
		Write(binaryWriter, jsonObject);
		// Rewinds so readers of the returned stream start at the first byte.
		ms.Seek(0, SeekOrigin.Begin);
		return ms;
	}

	private static void Write(BinaryWriter binaryWriter, JObject jsonObject)
	{
		foreach (var content in jsonObject)
		{
			WriteDelimiter(binaryWriter, content.Key);
			// The explicit string cast works for simple values; an object or array value throws
			// ArgumentException. For key "name" and value "Bob", the part is "--name", two
			// newlines, "Bob", then five newlines: two appended to the value and three from the
			// next line.
			var bytes = GetBytes((string)content.Value, true);
			binaryWriter.Write(bytes);
			binaryWriter.Write(GetBytes(System.Environment.NewLine, true));
		}
	}

	private static void WriteDelimiter(BinaryWriter binaryWriter, string key)
	{
		string delimiter = $"--{key}";
		binaryWriter.Write(GetBytes(delimiter, true));
	}

	private static byte[] GetBytes(string value, bool includeNewLines)
	{
		if (includeNewLines)
		{
			value = $"{value}{System.Environment.NewLine}{System.Environment.NewLine}";
		}

		return Encoding.UTF8.GetBytes(value);
	}
}

/*
 * Turns an endpoint's JSON response body into a multipart response. It parses the content, walks
 * every field of the meta element referenced as "Body" and collects one entry per field: the value
 * with its double quotes removed when it is a file path, otherwise the field name. When at least
 * one entry is non-empty, MultipartResponseFactory picks the response type from that list. Empty
 * content, no Body meta or no non-empty entry give null. Any exception, such as unparsable JSON,
 * marks the result as a bad request and also returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework;

public class MultipartResponseProcessor
{
	/// <summary>
	/// Holds cleaned file paths and field names in field order; the factory decides from these
	/// entries whether the list is all text, all files or mixed.
	/// </summary>
	private List<string> _MixedPathContentList;
	private readonly string _Content;
	private readonly EndpointResponse _Response;
	private readonly EndpointResult _Result;
	/// <summary>
	/// Filled by PathSuccessfullyExtracted and read by the factory call, so
	/// IsValidMultipartResponse must run before GetInstance.
	/// </summary>
	private JObject _ContentJsonObject;

	public MultipartResponseProcessor(string content, EndpointResponse response, EndpointResult endpointResult)
	{
		_Content = content;
		_Response = response;
		_Result = endpointResult;
		_MixedPathContentList = new List<string>();
	}

	public MultipartResponse GetResponse()
	{
		try
		{
			return !IsValidMultipartResponse()
				? null
				: MultipartResponseFactory.GetInstance(_MixedPathContentList, _ContentJsonObject);
		}
		catch (Exception ex)
		{
			SetErrorResponse(ex);
			return null;
		}
	}

	private void SetErrorResponse(Exception ex)
	{
		// Stops the preprocessor chain and carries the original exception message in the bad
		// request error.
		_Result.CanMoveNext = false;
		_Result.SetException(new SelmerelApiBadRequestException(ex.Message));
	}

	/// <summary>
	/// The &amp;&amp; short-circuits, so null or empty content is never parsed.
	/// </summary>
	private bool IsValidMultipartResponse() =>
		!string.IsNullOrEmpty(_Content) && PathSuccessfullyExtracted();

	private bool PathSuccessfullyExtracted()
	{
		_ContentJsonObject = JObject.Parse(_Content);
		GetBodyMeta()?.ForEach(field => ExtractPath(field as MetaElement));
		// A field whose value is not a file path still adds its name, so this is true whenever any
		// field has a non-empty name.
		return _MixedPathContentList.Any(path => !string.IsNullOrEmpty(path));
	}

	private List<object> GetBodyMeta()
	{
		if (_Response?.Data?.Meta == null)
			return null;

		var bodyIndex = _Response.Data.Meta.GetReferencedIndex("Body");
		// -1 means the meta has no "Body" reference, which is treated like missing meta.
		if (bodyIndex == -1)
			return null;

		var allFields = _Response.Data.Meta.GetReferencedAt(bodyIndex).GetAllFields();

		return allFields;
	}

	private void ExtractPath(MetaElement metaElement)
	{
		var childToken = _ContentJsonObject.GetValue(metaElement?.Name);
		// A property missing from the JSON yields an empty string, which then goes to the file
		// path test like any other value.
		var validPath = childToken?.ToString().Trim() ?? string.Empty;

		AddToList(validPath, metaElement.Name);
	}

	private void AddToList(string validPath, string textContentName)
	{
		if (RestApiHelper.IsFilePath(validPath))
		{
			validPath = GetValidPath(validPath);
			_MixedPathContentList.Add(validPath);
		}
		else
		{
			_MixedPathContentList.Add(textContentName);
		}
	}

	private static string GetValidPath(string path)
	{
		// Removes every double quote character, not only a surrounding pair.
		return path.RemoveStringAllOccurrence("\"");
	}
}

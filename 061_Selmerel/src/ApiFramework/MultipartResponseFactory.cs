/*
 * Picks the response class: all-text lists become text responses, all-file lists file responses,
 * anything else mixed. Text is tested first.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework;

public class MultipartResponseFactory
{
	public static MultipartResponse GetInstance(List<string> filePaths, JObject content)
	{
		if (RestApiHelper.AreAllText(filePaths))
		{
			return new MultipartTextResponse(filePaths, content);
		}

		if (RestApiHelper.AreAllFiles(filePaths))
		{
			return new MultipartFileResponse(filePaths);
		}

		return new MultipartMixedResponse(filePaths, content);
	}
}

/*
 * Exposes ASP.NET Core's HasFormContentType, true for url-encoded or multipart form content, as an
 * HttpContext extension.
 */
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework;

public static class HttpContextExtensionMethods
{
	public static bool RequestHasFormContent(this HttpContext context) => context.Request.HasFormContentType;
}

/*
 * Adds HttpContext helpers for the authentication state and for detecting calls to routes marked
 * as needing no authentication. The second reads the Route attribute template of the matched
 * controller class and asks the TransferServer host. It passes that route, the HTTP method and the
 * request path without its leading slashes.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Newtonsoft.Json.Linq;

namespace Selmerel.ApiFramework;

public static class PubExtensionMethods
{
	public static bool IsAuthenticated(this HttpContext context) => context.User.Identity.IsAuthenticated;

	public static bool IsNoAuthApiCall(this HttpContext context, IServerComponentHost currentServer)
	{
		// With no endpoint, a non-controller endpoint or a controller class without
		// RouteAttribute, including inherited ones, the method returns false.
		if (context.GetEndpoint()?.Metadata.GetMetadata<ControllerActionDescriptor>()?.ControllerTypeInfo
			    ?.GetCustomAttributes(typeof(RouteAttribute), true)?.FirstOrDefault() is
		    RouteAttribute attribute)
		{
			var route = attribute.Template;
			// TrimStart removes all leading slashes, so "/api/items" becomes "api/items".
			var path = context.Request.Path.Value?.TrimStart('/');
			// A null host gives false through ?. and ??; a non-null host of another type makes the
			// cast throw.
			return ((TransferServer)currentServer)?.IsNoAuthApiCall(route, context.Request.Method, path) ?? false;
		}

		return false;
	}
}

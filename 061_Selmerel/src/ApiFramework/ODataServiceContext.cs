/*
 * Holds per-request OData state taken from an HttpContext: the path, its first segments and
 * connection parameters. The validator rewrites Path, while OriginalPath keeps the raw value. The
 * TaskCompletionSource and the Completed event connect ODataServiceProcessor to the preprocessor
 * awaiting its result.
 */
using System;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.OData.Ado;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework;

public class ODataServiceContext
{
	public ODataServiceContext(HttpContext context)
	{
		Context = context;
		Path = context.Request.Path;
		OriginalPath = Path;
		PathStart = Path.GetLeftOf('/', 3);
		Request = context.Request;
		// Request.Host.Port is nullable; when the Host header has no port, its ToString gives an
		// empty string.
		Params = new RequestParams
		{
			Host = Request.Host.Host,
			Port = Request.Host.Port.ToString(),
			Path = context.Request.Path,
			Scheme = context.Request.Scheme,
		};
	}
	
	public RequestParams Params { get; }

	public string OriginalPath { get; }

	public string Path { get; set; }
	
	public string PathStart { get; }

	public HttpContext Context { get; }

	public HttpRequest Request { get; }
	
	public TaskCompletionSource<EndpointResult> TaskCompletionSource { get; set; }

	public event EventHandler<ODataServiceCompletionArgs> Completed;

	public void RaiseCompleted(EndpointResult response)
	{
		// With no subscriber attached, the call does nothing.
		Completed?.Invoke(this, new ODataServiceCompletionArgs(this, response));
	}
}

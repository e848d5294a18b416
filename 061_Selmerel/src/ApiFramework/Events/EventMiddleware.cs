using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ApiEvents;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Selmerel.ApiFramework.Events
{
	/// <summary>
	/// Raises events when an API controller receives a request.
	/// </summary>
	public class EventMiddleware : IMiddleware
	{
		public async Task InvokeAsync(HttpContext context, RequestDelegate next)
		{
			var actionDescriptor = GetActionDescriptor(context);
			var httpRequest = context.Request;
			// Buffering lets the body be read again after the pipeline has consumed it.
			httpRequest.EnableBuffering();

			var beginEvent = CreateBeginEvent(httpRequest, context);
			// Both events are raised only after the rest of the pipeline finishes, so the begin
			// event fires late.
			var endEvent = await ProceedNextDelegate(next, context, beginEvent, actionDescriptor);

            
			// An exception from the pipeline is caught in ProceedNextDelegate, so these two
			// events are always raised; it is then rethrown so the request fails upward.
			JaldaLinContext.EventManager.RaiseEvent(beginEvent);
			JaldaLinContext.EventManager.RaiseEvent(endEvent);

			if (endEvent.Exception != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(endEvent.Exception).Throw();
			}
		}

		private static Microsoft.AspNetCore.Mvc.Controllers.ControllerActionDescriptor GetActionDescriptor(
			HttpContext context)
		{
			var endpoint = context.GetEndpoint();
			if (endpoint == null)
			{
				return null;
			}
			
			var controllerActionDescriptor
				= endpoint.Metadata.GetMetadata<Microsoft.AspNetCore.Mvc.Controllers.ControllerActionDescriptor>();

			return controllerActionDescriptor;
		}

		/// <summary>
		/// Handles the event that is raised at the beginning of a request.
		/// </summary>
		private static ControllerRequestBeginEvent CreateBeginEvent(HttpRequest request, HttpContext context)
		{
			var beginEvent = new ControllerRequestBeginEvent(request)
			{
				RouteParameters = context.GetRouteData().Values.ToDictionary(x => x.Key, x => x.Value?.ToString()),
				ClientIp = context.Connection.RemoteIpAddress?.ToString(),
				Username = context.User.Identity?.Name
			};

			return beginEvent;
		}

		/// <summary>
		/// Handles the event raised after a request.
		/// </summary>
		private static async Task<ControllerRequestEndEvent> ProceedNextDelegate(RequestDelegate next,
			HttpContext context,
			ControllerRequestBeginEvent beginEvent,
			Microsoft.AspNetCore.Mvc.Controllers.ControllerActionDescriptor controllerActionDescriptor)
		{

			var endEvent = new ControllerRequestEndEvent(beginEvent)
			{
				Started = System.DateTime.Now
			};

			var response = context.Response;

			try
			{
				await next(context);
			}
			catch (System.Exception ex)
			{
				endEvent.Exception = ex;
				// This 500 is overwritten in finally by the response's own status code.
				endEvent.ResponseCode = (int)System.Net.HttpStatusCode.InternalServerError;
			}
			finally
			{
				endEvent.Ended = System.DateTime.Now;
				// The status code read here is the response's, which may still be 200 after an
				// exception.
				endEvent.ResponseCode = response.StatusCode;

				// Falls back to route values when the endpoint is not a controller action.
				endEvent.ControllerName = controllerActionDescriptor?.ControllerName ??
				                          context.GetRouteValue("controller")?.ToString();

				endEvent.ActionName = controllerActionDescriptor?.ActionName ??
				                      context.GetRouteValue("action")?.ToString();
			}

			return endEvent;
		}

		/// <summary>
		/// Retrieves a stream content.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		private static async Task<string> GetStreamContent(System.IO.Stream stream)
		{
			if (!stream.CanRead) return null;

			// Rewinding before and after leaves the stream where the next reader expects it; the
			// reader is opened with leaveOpen so the stream is not closed.
			stream.Position = 0;
			using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8, true, -1, true))
			{
				var output = await reader.ReadToEndAsync();
				stream.Position = 0;
				return output;
			}
		}
	}
}

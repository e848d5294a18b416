/*
 * Checks that a request's sync or async mode matches the processing type configured for its
 * endpoint. A match returns an empty default response; a mismatch returns 400 Bad Request with a
 * message naming the mode the endpoint supports.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
	public class RequestTypeValidator : IEndpointRequestValidator
	{
		public EndpointResponse Validate(EndpointRequest request)
		{
			var response = new EndpointResponse();
			var type = request.EndpointInfo.Endpoint.RequestType;

			//check endpoint request type
			if (IsSync(request, type) || IsAsync(request, type))
			{
				return response;
			}

			response = new EndpointResponse(HttpStatusCode.BadRequest, new ErrorInfo(GetMessage(request.IsAsync)));
			return response;
		}

		private static string GetMessage(bool isAsync)
		{
			// An async request to a sync endpoint gets the sync message, and a sync request to an
			// async endpoint gets the async message.
			return isAsync
				? Strings.RequestCanProcessSync
				: Strings.RequestCanProcessAsync;
		}

		private static bool IsSync(EndpointRequest request, RequestProcessingType type)
		{
			return !request.IsAsync && type == RequestProcessingType.Sync;
		}

		private static bool IsAsync(EndpointRequest request, RequestProcessingType type)
		{
			return request.IsAsync && type == RequestProcessingType.Async;
		}
	}
}

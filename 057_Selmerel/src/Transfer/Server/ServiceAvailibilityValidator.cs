/*
 * Rejects requests whose endpoint is not active with 503 Service Unavailable and writes an error
 * trace; active endpoints get an empty default response.
 */
using System.Net;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
	internal class ServiceAvailibilityValidator : ValidatorBase
	{
		public ServiceAvailibilityValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager)
		{
		}

		public override EndpointResponse Validate(EndpointRequest request)
		{
			var response = new EndpointResponse();

			// The info trace is written before the check, so every validation is traced whatever
			// the result, subject to the configured log level.
			AddInfo(request, Strings.ValidatingServiceAvailibility);
			if (!request.EndpointInfo.IsActive)
			{
				response = new EndpointResponse(HttpStatusCode.ServiceUnavailable,
					new ErrorInfo(Strings.STR_503_SERVICE_UNAVAILABLE));
				AddError(request, Strings.ServiceAvailibilityFailed);
			}

			return response;
		}
	}
}

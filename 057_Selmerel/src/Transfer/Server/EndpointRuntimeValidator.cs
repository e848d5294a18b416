using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.REST;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Validates if requested ApiEndpoint is available through the endpoint manager 
    /// </summary>
    internal class EndpointRuntimeValidator : ValidatorBase
    {
        public EndpointRuntimeValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager) {}

        /// <summary>
        /// Validates request
        /// </summary>
        /// <param name="request">Request context arguments needed for validation</param>
        public override EndpointResponse Validate(EndpointRequest request)
        {
            AddInfo(request, Localizable.Strings.ValidatingEndpoint);

            // A request whose endpoint was not resolved gets the manager's not-found response.
            if (request.EndpointInfo != null)
            {
                return request.EndpointInfo.Verify();
            }

            AddError(request, Localizable.Strings.EndpointValidationFailed);

            return Selmerel.Transfer.REST.RequestVerificationMethods.GetNotFoundResponse(request, EndpointManager);
        }
    }
}

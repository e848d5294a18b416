/*
 * Builds the error response for a request that matched no endpoint. It tells apart a path that
 * exists but lacks the requested method from a path that does not exist at all.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using System.Net;

namespace Selmerel.Transfer.REST
{
    public static class RequestVerificationMethods
    {
        #region HTTP_STATUS_CODES
        internal static EndpointResponse GetNotFoundResponse(this Selmerel.DataTransfer.REST.EndpointRequest context, 
            ServerComponentApiEndpointManagerBase epManager)
        {
            EndpointResponse endpointResponse = new EndpointResponse();

            // The endpoint manager decides whether the path exists. If it does, the answer is 405
            // with the method-not-allowed text; if not, it is 404 with the valid-input message.
            bool hasResource = HasResource(context, epManager);

            endpointResponse.StatusCode = GetNotFoundResponse(hasResource);
            endpointResponse.ErrorInfo = new ErrorInfo(GetNotFoundResponseMsg(hasResource));

            return endpointResponse;
        }

        private static bool HasResource(Selmerel.DataTransfer.REST.EndpointRequest requestContext, ServerComponentApiEndpointManagerBase epManager) =>
            epManager.HasResource(requestContext, epManager);

        private static HttpStatusCode GetNotFoundResponse(bool hasResource) =>
            !hasResource ? HttpStatusCode.NotFound : HttpStatusCode.MethodNotAllowed;

        private static string GetNotFoundResponseMsg(bool hasResource) =>
            !hasResource ? Localizable.Messages.ProvideValidInput.Text : Localizable.Strings.STR_405_METHOD_NOT_ALLOWED;
        #endregion
    }
}

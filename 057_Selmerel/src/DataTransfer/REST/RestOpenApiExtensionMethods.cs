/*
 * Adds helpers on the REST item settings and the call context. They report whether refresh tokens
 * apply, pick the icon for the HTTP method, and read the last response for ETag handling. The ETag
 * checks combine the response's ETag and status code with the IsGetEtagCall flag that the context
 * copies from the request builder.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST
{
    public static class RestOpenApiExtensionMethods
    {
        public static bool AreRefreshTokensInPlay(this DataflowItemDataRestOpenApi openApi)
        {
            // True for both OAuth2 flows and for automatic bearer-token authentication.
            return openApi.AuthenticationMethod == AuthenticationMethod.OAuth2Code ||
                   openApi.AuthenticationMethod == AuthenticationMethod.OAuth2Standard ||
                   openApi.IsAutoBearerTokenAuth();
        }

        public static string GetMethodIcon(this DataflowItemDataRestOpenApi itemData)
        {
            string icon;
            switch (itemData.RestMethod)
            {
                case RestMethod.Post:
                    icon = Images.MethodPost;
                    break;
                case RestMethod.Put:
                    icon = Images.MethodPut;
                    break;
                case RestMethod.Get:
                    icon = Images.MethodGet;
                    break;
                case RestMethod.Delete:
                    icon = Images.MethodDelete;
                    break;
                case RestMethod.Patch:
                    icon = Images.MethodPatch;
                    break;
                default:
                    // Any other method value gets the generic icon.
                    icon = Images.Singleton16;
                    break;
            }

            return icon;
        }

        public static bool IsNotModifiedResponse(this RestApiContext context)
        {
            return context.ResponseContent.StatusCode == HttpStatusCode.NotModified;
        }

        public static bool IsPreConditionFailed(this RestApiContext context)
        {
            return context.ResponseContent.StatusCode == HttpStatusCode.PreconditionFailed;
        }

        public static bool IsGoodRespWithEtag(this RestApiContext context)
        {
            // A null context or null response makes the first clause false, so the result is false
            // rather than an exception; a precondition-failed status rules the response out even
            // when it carries an ETag.
            return !string.IsNullOrWhiteSpace(context?.ResponseContent?.ETag)
                   &&
                   !context.IsPreConditionFailed()
                   &&
                   context.IsGetEtagCall;
        }

        public static bool IsFailureToGetEtag(this RestApiContext context)
        {
            // True only for an ETag fetch whose response has no usable ETag, where an empty or
            // whitespace value counts as missing.
            return string.IsNullOrWhiteSpace(context?.ResponseContent?.ETag)
                   &&
                   context.IsGetEtagCall;
        }

    }
}

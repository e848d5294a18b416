/*
 * Follows HTTP redirects for a REST call, up to the item's redirect limit. For each Location it
 * builds a new client and reissues the call through the request context.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RedirectRequestInvoker : RestApiInvoker
    {
        /// <summary>
        /// Kept across Redirect calls on the same instance, so the limit counts every redirect this
        /// invoker has followed, not just one call's.
        /// </summary>
        private int RedirectCount;
        public RedirectRequestInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context) : base(itemData, context)
        {
            RedirectCount = 0;
        }
        /// <summary>
        /// Each pass resolves the location, builds a client for it, clears ResolvedResource, waits
        /// the context's delay and makes the call. The loop ends when the new response is not a
        /// followable redirect or the count reaches RedirectLimit. With a limit of 3, at most three
        /// follow-up calls are made.
        /// </summary>
        public void Redirect(RestApiContext requestContext)
        {
            while (RedirectCount < ItemData.RedirectLimit)
            {
                var location = GetLocation(requestContext);
                TraceHandler.WriteRedirecting(RedirectCount + 1, ItemData.RedirectLimit, location);
                var newClient = new RestApiClientBuilder(null!, ItemData).CreateRedirectClient(location);
                requestContext.ResolvedResource = string.Empty;
                requestContext.RestClient = newClient;
                Wait(requestContext.Delay);  
                RedirectCount++;
                requestContext.MakeCall(TraceHandler);
                if (!IsRedirect(requestContext.ResponseContent))
                {
                    break;
                }
            }
        }

        private static string GetLocation(RestApiContext requestContext)
        {
            // An absolute URL is used as is. Anything else is joined onto the item's BaseUrl.
            var location = requestContext.ResponseContent.RedirectUrl;
            if (RestApiHelper.IsValidUrl(location))
            {
                return location;
            }
            
            return RestApiHelper.JoinPath(false, requestContext.ItemData.BaseUrl, location);
        }

        /// <summary>
        /// Always false when FollowRedirects is off. Otherwise it needs a status from 300 to 399
        /// and a non-empty redirect URL, so a 304 without a RedirectUrl is not followed.
        /// </summary>
        public bool IsRedirect(ResponseContent response)
        {
            if (!ItemData.FollowRedirects)
            {
                return false;
            }

            return Is3xxResponse(response.StatusCode) && !string.IsNullOrEmpty(response.RedirectUrl);
        }

        private bool Is3xxResponse(HttpStatusCode code)
        {
            var intCode = (int)code;
            return intCode >= 300 && intCode < 400;
        }
    }
}

/*
 * Splits the request path around the endpoint prefix into the service name, resource and path that
 * EndpointRequest's constructor assigns.
 */
using System.IO;
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Selmerel.Localization;

namespace Selmerel.Transfer.REST
{
    public static class PreProcContextExtensions
    {
        public static string GetResource(this PreProcessorContext info, HttpContext context, string serviceName)
        {
            return string.IsNullOrWhiteSpace(serviceName)
                ? GetRightOf(info.Prefix, context)
                : GetRightOf(info.Prefix + "/" + serviceName, context);
        }

        /// <summary>
        /// Resolved through the host on each access rather than cached.
        /// </summary>
        private static PublishingProperties Properties => JaldaLinContext.Host.ServerProfile.PublishingProperties;

        public static string GetServiceName(this PreProcessorContext info, HttpContext context)
        {
            // The service name is extracted only when agents may process requests and the request
            // does not use the plots prefix; otherwise it is empty and GetResource works from the
            // bare prefix.
            if (!Properties.AllowAgentToProcessRequest || info.IsPlotRequest)
                return string.Empty;

            var resource = GetRightOf(info.Prefix + "/", context);
            // An empty or whitespace remainder after the prefix gives an empty service name.
            return string.IsNullOrWhiteSpace(resource) ? string.Empty : resource.GetLeftOf("/");
        }

        public static string GetRightOf(string rightOf, HttpContext context)
        {
            return context.Request.Path.Value.GetRightOf(rightOf, false);
        }

        public static string GetPath(this PreProcessorContext info, string resource)
        {
            // Plain concatenation with no separator, so any slash between them has to come from
            // the resource itself.
            return info.Prefix + resource;
        }
    }
}

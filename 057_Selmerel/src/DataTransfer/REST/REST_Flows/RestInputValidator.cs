/*
 * Small checks on a REST endpoint's description and resource path.
 */
using System;
using System.Linq;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public static class RestInputValidator
    {
        public static bool DescriptionAndResourceNull(string description, string resource)
        {
            return string.IsNullOrEmpty(description) && string.IsNullOrEmpty(resource);
        }

        public static bool VerifyResourcePathPattern(string resource)
        {
            if (string.IsNullOrEmpty(resource))
            {
                return false;
            }
            // True when the resource contains a query-string character or a space; for example
            // "orders?id=1" gives true and "orders/1" false, while an empty resource gives false.
            return resource.Contains("&")
                || resource.Contains("?")
                || resource.Contains("=")
                || resource.Contains(" ");
        }
    }
}

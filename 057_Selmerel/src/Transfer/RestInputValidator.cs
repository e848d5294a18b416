/*
 * Static helpers that check the description and resource text entered for a REST endpoint.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;
using System.Net.Http;
using Selmerel.Persistence;

namespace Selmerel.Transfer
{
    public static class RestInputValidator
    {
        public static bool DescriptionAndResourceNull(string description, string resource)
        {
            // True only when both values are null or empty.
            return string.IsNullOrEmpty(description) && string.IsNullOrEmpty(resource);
        }

        /// <summary>
        /// True when the resource contains an ampersand, question mark, equals sign or space, as in
        /// "orders?id=1"; "orders/1", null and empty give false.
        /// </summary>
        public static bool VerifyResourcePathPattern(string resource)
        {
            if (string.IsNullOrEmpty(resource))
                return false;

            return resource.Contains("&") || resource.Contains("?")
                                          || resource.Contains("=") || resource.Contains(" ");
        }
    }
}

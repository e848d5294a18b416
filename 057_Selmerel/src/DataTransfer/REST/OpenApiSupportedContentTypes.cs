/*
 * Holds fixed lists of content-type strings for REST request and response settings. The shared
 * ContentTypes list backs both the sorted input list and the filtered application list, while the
 * other lists are built anew on each call, so callers can change those copies without affecting
 * later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public static class OpenApiSupportedContentTypes
    {
        public static List<string> ContentTypes = new()
        {
            "application/json",
            "multipart/form-data",
            "application/x-www-form-urlencoded",
            "GraphQL",
            "Raw",
            "text/xml;charset=utf-8"
        };

        /// <summary>
        /// Used in content type drop down
        /// </summary>
        /// <returns>content type filtered</returns>
        public static List<string> RestClientInputSupportContentTypes()
        {
            // Sorts the shared static list in place with the default string comparer and returns
            // that same instance, so the new order persists for every later reader,
            // ApplicationContentTypes included.
            ContentTypes.Sort();
            return ContentTypes;
        }

        public static List<string> RestClientOutputSupportContentTypes()
        {
            return new List<string>
            {
                "application/json",
                "multipart/form-data",
                "text/xml;charset=utf-8"
            };
        }

        public static List<string> RestRequestSupportContentTypes()
        {
            return new List<string>
            {
                "application/json",
                "multipart/form-data",
                "application/x-www-form-urlencoded"
            };
        }

        public static List<string> RestResponseSupportContentTypes()
        {
            return new List<string>
            {
                "application/json",
                "multipart/form-data"
            };
        }

        public static IEnumerable<string> ApplicationContentTypes()
        {
            // Filtering is lazy: the list is read when the result is enumerated, and only the
            // exact, case-sensitive entry "Raw" is dropped.
            return ContentTypes.Where(x => !x.Equals("Raw"));
        }

        public static List<string> RawContentTypes = new()
        {
            "text/plain",
            "application/javascript",
            "application/json",
            "text/html",
            "text/xml;charset=utf-8"
        };
    }
}

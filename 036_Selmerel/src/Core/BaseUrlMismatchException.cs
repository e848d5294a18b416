/*
 * An exception that carries the base URL involved as well as its message; the constructor always
 * overwrites the empty default of BaseUrl.
 */
using System;

namespace Selmerel.Core
{
    public class BaseUrlMismatchException : Exception
    {
        public BaseUrlMismatchException(string message, string baseUrl)
            : base(message)
        {
            BaseUrl = baseUrl;
        }

        public string BaseUrl { get; set; } = string.Empty;
    }
}

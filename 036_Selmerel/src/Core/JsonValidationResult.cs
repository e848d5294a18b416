using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Selmerel.Core
{
    /// <summary>  
    /// A class describing the result of a validation.  
    /// </summary> 
    public class JsonValidationResult
    {
        /// <summary>
        /// No exception is kept here even when isValid is false.
        /// </summary>
        public JsonValidationResult(bool isValid)
        {
            IsValid = isValid;
        }
        /// <summary>
        /// An exception always means the JSON is invalid.
        /// </summary>
        public JsonValidationResult(Exception ex)
        {
            this.Exception = ex;
            IsValid = false;
        }

        public Exception Exception { get; }

        public bool IsValid { get; }

    }
}

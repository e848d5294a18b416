using System;
using System.Net;

namespace Selmerel.Core
{
    /// <summary>
    /// Raised for a 401 result, when the caller is not logged in or may not perform the action.
    /// </summary>
    public class SelmerelApiUnauthorizedException : ApiExceptionBase
    {
        public SelmerelApiUnauthorizedException(string message)
            : base(message)
        {
        }

        public SelmerelApiUnauthorizedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override HttpStatusCode ErrorCode => HttpStatusCode.Unauthorized;
    }
}

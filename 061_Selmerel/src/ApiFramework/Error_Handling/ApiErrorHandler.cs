using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Error_Handling
{
    /// <summary>
    /// API Error handler middleware.
    /// </summary>
    public class ApiErrorHandler
    {
        private readonly RequestDelegate next;

        /// <summary>
        /// Instantiates the request delegate for <see cref="ApiErrorHandler"/>.
        /// </summary>
        /// <param name="next"></param>
        public ApiErrorHandler(RequestDelegate next)
        {
            this.next = next;
        }

        /// <summary>
        /// Invokes the error handler.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public async Task Invoke(HttpContext context)
        {
            try
            {
                await next(context);
            }
            catch (System.Exception ex)
            {
                await HandleExceptionAsync(context, ex);
            }
        }

        /// <summary>
        /// Handles an exception that was thrown in the API pipeline.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        private static Task HandleExceptionAsync(HttpContext context, System.Exception exception)
        {
            // Status code depends on the exception type
            var code = HttpStatusCode.InternalServerError;
            var message = "An internal server error occurred.";
            string exceptionClassName = null;
            // Only ApiExceptionBase exposes its message, type name and status code; any other
            // exception gets a generic 500 text.
            if (exception is ApiExceptionBase apiException)
            {
                code = apiException.ErrorCode;
                message = exception.Message;
                exceptionClassName = exception.GetType().FullName;
            }

            // Path plus query string is echoed back, for example "/api/items?id=5".
            var requestPath = context.Request.Path + context.Request.QueryString;

            // Determine what information is important to handle client end
            var payload = JsonConvert.SerializeObject(
                new ErrorInfo()
                {
                    Message = message,
                    ExceptionClassName = exceptionClassName,

                    // Append additional information
                    AdditionalData = "URI: " + requestPath
                });

            // Setting headers fails if the response has already started, in which case this
            // handler throws.
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = (int) code;

            return context.Response.WriteAsync(payload);
        }
    }
}

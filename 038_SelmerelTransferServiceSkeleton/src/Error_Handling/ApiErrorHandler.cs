/*
 * ASP.NET Core middleware that wraps the rest of the request pipeline and turns any exception
 * escaping it into a JSON error response. Invoke awaits the next delegate inside a try block, and
 * HandleExceptionAsync picks the status code and body: exceptions deriving from ApiExceptionBase
 * supply their own status code, and every other exception becomes 500.
 */
using System;
using System.Net;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.TransferServiceSkeleton.Error_Handling
{
    public class ApiErrorHandler
    {
        /// <summary>
        /// The next middleware in the pipeline, supplied when this middleware is built; Invoke
        /// calls it once per request.
        /// </summary>
        private readonly RequestDelegate next;
        public ApiErrorHandler(RequestDelegate next)
        {
            this.next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await next(context);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(context, ex);
            }
        }

        private static Task HandleExceptionAsync(HttpContext context, Exception exception)
        {
            // Default for any other exception, so a NullReferenceException, for example, yields
            // 500 with the generic message.
            HttpStatusCode code = HttpStatusCode.InternalServerError;

            if (exception is ApiExceptionBase)
                code = ((ApiExceptionBase)exception).ErrorCode;

            // The exception message and full type name are sent back to the client only for API exceptions.
            bool isApiException = exception is ApiExceptionBase;
            var result = JsonConvert.SerializeObject(new ErrorInfo
            {
                Message = isApiException ? exception.Message : "An internal server error occurred.",
                ExceptionClassName = isApiException ? exception.GetType().FullName : null
            });

            context.Response.ContentType = "application/json";
            context.Response.StatusCode = (int)code;
            return context.Response.WriteAsync(result);
        }
    }
}

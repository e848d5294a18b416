/*
 * Wraps server calls so that callers get either a plain result or an exception. Run<TR> over a
 * Response-returning function turns any thrown exception into a ServerException, replaces a null
 * response, passes the response to HandleServerErrorResponse and returns its Result. Most other
 * overloads bind their arguments into a closure and delegate to a Run overload. RunV does the
 * reverse: it catches the exception and returns it inside an Error response.
 */
using Selmerel.Core;
using System;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Server functions are executed in a way that enhances error handling 
    /// </summary>
    public static class ServerResponseHandlers
    {
        /// <summary>
        /// Runs a server function and wraps in try catch to deal with exceptions
        /// </summary>
        public static TR Run<TR>(Func<Response<TR>> funcToRun)
        {
            Response<TR> response;

            try
            {
                response = funcToRun.Invoke();
            }
            catch (Exception ex)
            {
                // The original exception becomes the inner exception and its message is kept.
                throw BuildServerException(ex);
            }

            // A function returning null still gives an object with default response type and an
            // unset Result for the call below.
            response ??= new Response<TR>
            {
                ResponseType = default(CommandResponseType)
            };

            response.HandleServerErrorResponse();

            return response.Result;
        }

        public static TR Run<TR, TP>(Func<TP, Response<TR>> funcToRun, TP arg)
        {
            return Run<TR>(() => funcToRun(arg));
        }

        public static Response RunV(Action funcToRun)
        {
            Response response = new Response();

            try
            {
                funcToRun();
                return response;
            }
            catch (Exception ex)
            {
                // Success returns a default Response. Failure stores the exception as ErrorInfo
                // and marks the response as Error, without throwing.
                response.ErrorInfo = new ErrorInfo(ex);
                response.ResponseType = CommandResponseType.Error;
                return response;
            }
        }

        /// <summary>
        /// Runs a service function and wraps in error handling.
        /// </summary>
        public static TR Run<TR>(Func<TR> funcToRun)
        {
            // No error handling happens here; the value is returned as produced.
            return funcToRun();
        }

        public static TR RunAndReturn<TR, TP>(Func<TP, TR> funcToRun, TP arg)
        {
            // The lambda returns TR, not Response<TR>, so this binds to the pass-through
            // Run<TR>(Func<TR>) with no exception wrapping.
            return Run(() => funcToRun(arg));
        }

        public static TR RunAndReturn<TR, TP1, TP2>(Func<TP1, TP2, Response<TR>> funcToRun, TP1 arg1, TP2 arg2)
        {
            // The lambda returns Response<TR>, so the more specific wrapping overload is chosen
            // and the Result is unwrapped.
            return Run(() => funcToRun(arg1, arg2));
        }

        public static TR RunAndReturn<TR, TP1, TP2, TP3>(Func<TP1, TP2, TP3, Response<TR>> funcToRun, TP1 arg1, TP2 arg2, TP3 arg3)
        {
            return Run(() => funcToRun(arg1, arg2, arg3));
        }

        public static void Run<TP1, TP2>(Func<TP1, TP2, Response<long>> funcToRun, TP1 arg1, TP2 arg2)
        {
            // The long result is discarded; the call serves only for its error handling.
            Run(() => funcToRun(arg1, arg2));
        }

        private static Exception BuildServerException(Exception ex)
        {
            return new ServerException(ex.Message, ex);
        }

        private static void HandleServerResponse(Response response)
        {
            // A message containing this text becomes a plain Exception with a localized
            // non-numeric-data message. Any other ErrorInfo becomes a ServerException.
            if (response.ErrorInfo != null)
            {
                if (response.ErrorInfo.Message.Contains("non-numeric argument to binary operator"))
                {
                    throw new Exception(Messages.NonNumericDataFound.Text);
                }
                throw new ServerException(response.ErrorInfo);
            }
        }
    }
}

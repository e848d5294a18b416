/*
 * Peels exception wrappers and turns exceptions into ErrorInfo text. RemoveWrappers removes one
 * AggregateException or TargetInvocationException layer, and FindFirstNonWrapper repeats that
 * until a non-wrapper remains. GetErrorDetail builds an ErrorInfo, then chooses short REST text or
 * deep detail from a runtime mode flag.
 */
using System;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Core
{
    public static class ApiExceptionExtensionMethods
    {
        /// <summary>
        /// Returns the caller's message when ex is not a wrapper, and otherwise the message of the
        /// exception one layer down.
        /// </summary>
        public static string RemoveWrappers(this Exception ex, string message)
        {
            var removedWrappers = ex.RemoveWrappers();

            if (ReferenceEquals(removedWrappers, ex))
                return message;

            return removedWrappers.Message;
        }

        public static Exception RemoveWrappers(this Exception ex)
        {
            // Only the first inner exception of an AggregateException is kept. This removes one
            // level only, so AggregateException(TargetInvocationException(x)) returns the
            // TargetInvocationException.
            return ex switch
            {
                AggregateException aggregate => aggregate.InnerExceptions[0],
                TargetInvocationException target => target.InnerException,
                _ => ex
            };
        }

        /// <summary>
        /// Loops RemoveWrappers until the result is neither wrapper type, so
        /// AggregateException(TargetInvocationException(x)) resolves to x.
        /// </summary>
        public static Exception FindFirstNonWrapper(this Exception ex)
        {
            bool IsWrapper(Exception e)
            {
                return e is AggregateException || e is TargetInvocationException;
            }

            var exception = ex;

            while (IsWrapper(exception))
                exception = exception.RemoveWrappers();

            string.IsNullOrWhiteSpace(exception.Message);

            return exception;
        }

        /// <summary>
        /// Exceptions whose ErrorInfo is an ApiExceptionErrorInfo keep their Message; all others
        /// use MessageToRectifyError.
        /// </summary>
        public static ErrorInfo BuildErrorInfo(this ApiExceptionBase ex)
        {
            if (ex.ErrorInfo is ApiExceptionErrorInfo)
                return new ErrorInfo(ex.Message);

            return new ErrorInfo(ex.MessageToRectifyError);
        }

        public static string GetErrorDetail(this Exception exception)
        {
            var errorInfo = new ErrorInfo(exception);
            return errorInfo.GetErrorInfoDetails();
        }

        /// <summary>
        /// Returns BuildRestErrorMsg's text when IsQaOrDebugOrInstrumentationOn is false, and
        /// GetDetailDeep's output when it is true.
        /// </summary>
        public static string GetErrorInfoDetails(this ErrorInfo errorInfo)
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return errorInfo.BuildRestErrorMsg();
            }

            return errorInfo.GetDetailDeep();
        }
    }
}

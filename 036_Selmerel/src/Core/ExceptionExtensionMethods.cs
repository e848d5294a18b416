/*
 * Strips AggregateException and TargetInvocationException layers to reach the exception carrying
 * the real message: RemoveWrappers peels one layer, and FindFirstNonWrapper repeats that until a
 * non-wrapper remains.
 */
using System;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Core
{
    public static class ExceptionExtensionMethods
    {
        public static string RemoveWrappers(this Exception ex, string message)
        {
            var baseException = ex.RemoveWrappers();
            // Returns the inner message only when a layer was removed; otherwise the caller's
            // fallback message is returned.
            if (baseException != ex)
                return baseException.Message;

            return message;
        }

        public static Exception RemoveWrappers(this Exception ex)
        {
            switch (ex)
            {
                case AggregateException a:
                    // Only the first inner exception is kept; any others are dropped.
                    return a.InnerExceptions[0];
                case TargetInvocationException t:
                    return t.InnerException;
                default:
                    return ex;
            }
        }

        public static Exception FindFirstNonWrapper(this Exception ex)
        {
            static bool IsWrapper(Exception e) => e is AggregateException || e is TargetInvocationException;

            var result = ex;
            while (IsWrapper(result))
                result = result.RemoveWrappers();

            return result;
        }
    }
}

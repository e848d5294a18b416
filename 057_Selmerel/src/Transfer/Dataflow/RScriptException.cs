/*
 * Exception type that carries raw R stderr text as the inner cause of a CPException.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    public class RScriptException : Exception
    {
        public RScriptException(string message)
            : base(message)
        {
        }

        public RScriptException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

/*
 * Exception type that carries only a message and adds no state of its own.
 */
using System;

namespace Selmerel.Core
{
    public class EmptyResponseException : Exception
    {
        public EmptyResponseException(string message) : base(message)
        {
        }
    }
}

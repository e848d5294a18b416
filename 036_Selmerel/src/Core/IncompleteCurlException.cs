/*
 * An exception with a parameterless constructor, a message constructor and no other members.
 */
using System;

namespace Selmerel.Core
{
    public class IncompleteCurlException : Exception
    {
        public IncompleteCurlException()
        {
        }

        public IncompleteCurlException(string message)
            : base(message)
        {
        }
    }
}

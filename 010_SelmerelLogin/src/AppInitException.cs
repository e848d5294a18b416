/*
 * Declares a serializable CPException subtype whose constructors pass a message, and optionally an
 * inner exception, unchanged to the base.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Login
{
    [Serializable]
    public class AppInitException : CPException
    {
        public AppInitException(string message) : base(message)
        {
        }

        public AppInitException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

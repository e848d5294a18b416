/*
 * Defines the exception type that the localization code throws, with constructors for no
 * arguments, a message, or a message and an inner exception.
 */
using System;

namespace Selmerel.Localization
{
    [Serializable]
    public class LocalizationException : Exception
    {
        public LocalizationException(string message) : base(message)
        {
        }

        public LocalizationException(string message, Exception inner) : base(message, inner)
        {
        }

        public LocalizationException()
        {
        }
    }
}

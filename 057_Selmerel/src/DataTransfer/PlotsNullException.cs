using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Derives from CPException, so code catching CPException also catches this.
    /// </summary>
    public class PlotsNullException : CPException
    {
        /// <summary>
        /// Use when there is no underlying error; no inner exception is passed.
        /// </summary>
        public PlotsNullException(string message)
                : base (message)
            {
        }

        /// <summary>
        /// Initializes a new instance of the PlotsNullException class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PlotsNullException(string message, Exception inner)
                : base (message, inner)
            {
        }
    }
}

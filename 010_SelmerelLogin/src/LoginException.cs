/*
 * Declares a second serializable CPException subtype; both constructors forward the message and
 * optional wrapped exception straight to the base.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Login
{
    [Serializable]
    public class LoginException : CPException
    {
        public LoginException(string message) : base(message)
        {
        }

        public LoginException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}

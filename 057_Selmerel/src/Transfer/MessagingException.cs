/*
 * Transfer exception for messaging errors, built from error info, a message, or a message plus
 * inner exception.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    public class MessagingException : TransferException
    {
        public MessagingException(ErrorInfo error) : base(error)
        {
        }

        public MessagingException(string message) : base(message, null)
        {
        }

        public MessagingException(string message, Exception ex) : base(message, ex, null)
        {
        }
    }
}

/*
 * Exception raised for reverse-engineering failures; every constructor only forwards its arguments
 * to TransferException, including the serialization constructor. Model2ReverseEngineer throws it
 * with the provider's exception as inner exception.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Runtime.Serialization;

namespace Selmerel.Transfer
{
    public class ReverseEngineerException : TransferException
    {
        public ReverseEngineerException(string errorMessage, string action = null) : base(errorMessage, action)
        {
        }

        public ReverseEngineerException(Exception except, string action = null) : base(except, action)
        {
        }

        public ReverseEngineerException(string message, Exception except, string action = null) : base(message, except, action)
        {
        }

        public ReverseEngineerException(ErrorInfo errorInfo) : base(errorInfo)
        {
        }

        public ReverseEngineerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

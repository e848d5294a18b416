/*
 * A plain Exception subclass that offers only a parameterless constructor and a message
 * constructor.
 */
using System;

namespace Selmerel.TransferFlowUI
{
    public class BulkOperationException : Exception
    {
        public BulkOperationException() : base() { }

        public BulkOperationException(string message) : base(message) { }
    }
}

/*
 * Wraps a message, and optionally an inner exception, in a CPException subtype so callers can
 * catch these errors separately.
 */
using System;
using Selmerel.Core;

namespace Selmerel.TransferControls;

public class DataTransferUIException : CPException
{
    public DataTransferUIException(string errorMessage) : base(errorMessage)
    {
        
    }
    
    public DataTransferUIException(string message, Exception except) : base(message, except)
    {
        
    }
}

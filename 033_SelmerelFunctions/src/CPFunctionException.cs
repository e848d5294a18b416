/*
 * Exception for function failures, derived from CPException, whose constructors pass a message, an
 * inner exception or an ErrorInfo straight to the base class.
 */
using System.Runtime.Serialization;
using Selmerel.Core;

namespace Selmerel.Functions;

[Serializable]
public class CPFunctionException : CPException
{
    public CPFunctionException(string message) : base(message)
    {
    }

    public CPFunctionException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public CPFunctionException(Exception innerException) : base(innerException)
    {
    }

    public CPFunctionException(ErrorInfo errorInfo) : base(errorInfo)

    {
    }

    public CPFunctionException(ErrorInfo errorInfo, Exception innerException) : base(errorInfo, innerException)
    {
    }


    /// <summary>
    /// Used by runtime serialization to rebuild an instance from SerializationInfo, as the
    /// [Serializable] attribute expects.
    /// </summary>
    protected CPFunctionException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }


}

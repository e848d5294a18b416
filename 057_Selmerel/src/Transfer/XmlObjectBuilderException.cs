/*
 * Transfer exception type for XML object builder failures, with an optional inner exception.
 */
using System;

namespace Selmerel.Transfer;

internal class XmlObjectBuilderException : TransferException
{
    public XmlObjectBuilderException(string message) : base(message)
    {
    }

    public XmlObjectBuilderException(string message, Exception exception) : base(message, exception)
    {
    }
}

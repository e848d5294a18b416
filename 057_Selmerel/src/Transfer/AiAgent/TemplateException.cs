/*
 * Exception type for failures in template parsing and resolution, derived from CPException; each
 * constructor only forwards its arguments to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents an exception that occurs during template parsing or resolution.
/// </summary>
public class TemplateException : CPException
{
    public TemplateException(string message) : base(message)
    {
    }

    public TemplateException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public TemplateException(Exception innerException) : base(innerException)
    {
    }

    public TemplateException(ErrorInfo errorInfo) : base(errorInfo)
    {
    }

    public TemplateException(ErrorInfo errorInfo, Exception innerException) : base(errorInfo, innerException)
    {
    }

    /// <summary>
    /// The protected serialization constructor lets derived types and serialization rebuild the
    /// exception from SerializationInfo.
    /// </summary>
    protected TemplateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

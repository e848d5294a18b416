/*
 * Declares shared voice-agent types: a caller ID record that carries the phone number, an empty
 * voice-session record, and VoiceCallException, which passes each constructor through to
 * CPException. That includes the serialization constructor, which is used when the exception is
 * deserialized.
 */
using System.Net.WebSockets;
using System.Runtime.Serialization;
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures.AiVoiceAgent;

public record CallerId(string Number);
public record AiAgentVoiceSession;

public class VoiceCallException : CPException
{
    public VoiceCallException(string message) : base(message)
    {
    }

    public VoiceCallException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public VoiceCallException(Exception innerException) : base(innerException)
    {
    }

    public VoiceCallException(ErrorInfo errorInfo) : base(errorInfo)
    {
    }

    public VoiceCallException(ErrorInfo errorInfo, Exception innerException) : base(errorInfo, innerException)
    {
    }

    protected VoiceCallException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

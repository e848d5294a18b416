namespace Selmerel.Transfer.Server.Chat;

using System;

/// <summary>
/// Exception thrown when an error occurs in the chat client.
/// </summary>
public class ChatClientException : Exception
{
    public ChatClientException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the underlying exception as InnerException.
    /// </summary>
    public ChatClientException(string message, Exception inner) : base(message, inner)
    {
    }
}

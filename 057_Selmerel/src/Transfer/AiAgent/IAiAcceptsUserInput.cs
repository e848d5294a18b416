using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Implemented by nodes that pause the flow until the user answers; the returned task completes
/// once input arrives.
/// </summary>
public interface IAiAcceptsUserInput
{
    /// <summary>
    /// Waits for the user to enter input via text or other means.
    /// </summary>
    /// <param name="session">Active session</param>
    /// <param name="message">Previous message from agent</param>
    /// <returns>Awaitable</returns>
    Task AcceptUserInput(AiAgentSession session, AiAgentMessage message);
}

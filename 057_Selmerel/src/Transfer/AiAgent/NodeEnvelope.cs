/*
 * Pairs an agent node with a completion source that callers can await.
 */
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

public record NodeEnvelope(AiAgentNode Node, TaskCompletionSource<bool> Completion);

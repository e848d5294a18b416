/*
 * Resumes processing like IAiAgentNodeProcessor.Process, with an extra AiAgentSessionState
 * argument.
 */
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

internal interface IResumableProcessor
{
    Task Resume(AiAgentSession context, AiAgentNode previousNode, AiAgentSessionState state, object additionalData = null);
}

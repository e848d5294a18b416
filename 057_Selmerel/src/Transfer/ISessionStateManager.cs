/*
 * Moves AI session state in and out of an inactive store, keyed by session id.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;
internal interface ISessionStateManager
{
    void Hibernate(AiSessionState sessionState);
    AiSessionState ActivateSession(long sessionId);
    bool DoesSessionExistInInactiveState(long sessionId);
}

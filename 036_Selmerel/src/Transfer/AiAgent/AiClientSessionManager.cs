/*
 * Keeps client sessions in a thread-safe map keyed by SessionId. Adding a duplicate id keeps the
 * first session, and removing a missing id does nothing.
 */
using System.Collections.Concurrent;

namespace Selmerel.Transfer.AiAgent;

public class AiClientSessionManager
{
	private readonly ConcurrentDictionary<long, AiClientSession> _sessions = new();

	public void AddSession(AiClientSession session)
	{
		_sessions.TryAdd(session.SessionId, session);
	}

	public AiClientSession GetSession(long sessionId)
	{
		// Throws KeyNotFoundException for an unknown id.
		return _sessions[sessionId];
	}

	public void RemoveSession(long sessionId)
	{
		_sessions.TryRemove(sessionId, out _);
	}

	public virtual void StartSession(Guid serverSessionId, string documentType)
	{

	}

	public Guid StartSession(string DeployedAgenName)
	{
		return Guid.Empty;
	}
}

/*
 * Stores and restores AI agent session state as XML in the hibernated-sessions table through one
 * AiHibernatedSessionPersister. Hibernate marks the state Hibernated, then updates the row for its
 * AiAgentJobId or inserts a new one. ActivateSession loads the row, declines terminal statuses,
 * and flips Hibernated to Waiting so a later activation finds it already taken. Both run under one
 * lock, which makes each read-then-write step atomic within this instance only;
 * DoesSessionExistInInactiveState reads without it. Failures in the two public operations are
 * rethrown as TransferException carrying the session id.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;

internal class SessionStateManager : ISessionStateManager
{
    private readonly AiHibernatedSessionPersister _persister;
    /// <summary>
    /// Guards the read-modify-write sequences in activation and hibernation. The lock belongs to
    /// this instance, so two managers over the same database are not serialized against each other.
    /// </summary>
    private readonly object _writeLock = new();

    public SessionStateManager(IServerComponentHost host)
    {
        _persister = new AiHibernatedSessionPersister(host);
    }

    /// <summary>
    /// Returns null when no row exists or its stored status is terminal. Otherwise it returns the
    /// deserialized state, after demoting Hibernated to Waiting.
    /// </summary>
    AiSessionState ISessionStateManager.ActivateSession(long sessionId)
    {
        try
        {
            return ActivateSessionInternal(sessionId);
        }
        catch (Exception ex)
        {
            throw new TransferException($"Failed to activate session {sessionId}: {ex.Message}", ex);
        }
    }

    void ISessionStateManager.Hibernate(AiSessionState sessionState)
    {
        if (sessionState == null)
        {
            // A null state is ignored instead of raising an error.
            return;
        }

        try
        {
            HibernateSessionInternal(sessionState);
        }
        catch (Exception ex)
        {
            throw new TransferException($"Failed to hibernate session {sessionState.AiAgentJobId}: {ex.Message}", ex);
        }
    }

    bool ISessionStateManager.DoesSessionExistInInactiveState(long sessionId)
    {
        var hibernatedSession = _persister.GetSession(sessionId);
        if (hibernatedSession == null)
        {
            return false;
        }

        // Any failure to read the stored XML counts as not inactive rather than throwing. Only a
        // stored status of Hibernated counts, so a row already activated and now marked Waiting
        // returns false.
        try
        {
            var sessionData = DeserializeSessionState(hibernatedSession.SessionState);
            return sessionData.Status == JobStatus.Hibernated;
        }
        catch
        {
            return false;
        }
    }

    private AiSessionState ActivateSessionInternal(long sessionId)
    {
        lock (_writeLock)
        {
            var hibernatedSession = _persister.GetSession(sessionId);

            if (hibernatedSession == null)
            {
                return null;
            }

            var sessionData = DeserializeSessionState(hibernatedSession.SessionState);

            if (IsJobInTerminalState(sessionData.Status))
            {
                return null; 
            }

            // Marking the row Waiting stops a second activation from finding it Hibernated again;
            // stored times and ids are kept.
            if (sessionData.Status == JobStatus.Hibernated)
            {
                sessionData.Status = JobStatus.Waiting;
                UpdateSessionState(sessionData, hibernatedSession, false);
            }

            // Any other non-terminal status, such as Waiting left by an earlier activation, is
            // returned unchanged and nothing is written.
            return sessionData;
        }
    }

    /// <summary>
    /// Ready and ReadyForExecution are grouped with the finished statuses, so activation also
    /// returns null for rows in those states.
    /// </summary>
    private bool IsJobInTerminalState(JobStatus status)
    {
        return status is JobStatus.Completed 
            or JobStatus.TerminatedDueToError 
            or JobStatus.AbortedByUser 
            or JobStatus.PreviewCompleted 
            or JobStatus.Ready 
            or JobStatus.ReadyForExecution;
    }

    private void HibernateSessionInternal(AiSessionState sessionState)
    {
        lock (_writeLock)
        {
            // Status is set before serialising, so the stored state always reads Hibernated.
            sessionState.Status = JobStatus.Hibernated;

            // Update is tried first and insert second. The check and the write are separate
            // database calls, and only the lock keeps this instance's calls from interleaving.
            if (!TryUpdateExistingSession(sessionState))
            {
                CreateNewHibernatedSession(sessionState);
            }
        }
    }

    private bool TryUpdateExistingSession(AiSessionState sessionState)
    {
        if (!_persister.SessionExists(sessionState.AiAgentJobId))
        {
            return false;
        }

        var existingSession = _persister.GetSession(sessionState.AiAgentJobId);

        // The exists check and the load are two round trips. This null check still covers a row
        // removed between them, for example by CleanupOldSessions.
        if (existingSession == null)
        {
            return false;
        }

        UpdateSessionState(sessionState, existingSession, true);
        return true;
    }

    private void CreateNewHibernatedSession(AiSessionState sessionState)
    {
        var hibernatedInfo = CreateHibernatedSessionInfo(sessionState);
        _persister.SaveSessionInfo(hibernatedInfo);
    }

    /// <summary>
    /// When isHibernating is true, every field except the key comes from the live state and
    /// HibernatedTime is reset to now. When it is false, the stored fields are copied back, so only
    /// SessionState changes. For example, activating a row hibernated at 10:00 keeps HibernatedTime
    /// at 10:00, so cleanup still ages it from then.
    /// </summary>
    private void UpdateSessionState(AiSessionState sessionState, AiHibernatedSessionInfo existingSession,
        bool isHibernating)
    {
        var serializedState = SerializeSessionState(sessionState);

        // The key always comes from the stored row, so the update targets the row that was read.
        var hibernatedInfo = new AiHibernatedSessionInfo
        {
            AiAgentJobId = existingSession.AiAgentJobId,
            ClientId = isHibernating ? sessionState.ClientId : existingSession.ClientId,
            JobId = isHibernating ? sessionState.JobId : existingSession.JobId,
            LastActivityTime = isHibernating ? sessionState.LastActivityTime : existingSession.LastActivityTime,
            HibernatedTime = isHibernating ? DateTime.UtcNow : existingSession.HibernatedTime,
            SessionState = serializedState,
            SessionId = isHibernating ? sessionState.SessionId : existingSession.SessionId
        };

        _persister.UpdateSessionInfo(hibernatedInfo);
    }

    /// <summary>
    /// New rows get HibernatedTime from UtcNow, which matches the StoreAsUtc column.
    /// </summary>
    private AiHibernatedSessionInfo CreateHibernatedSessionInfo(AiSessionState sessionState)
    {
        var serializedState = SerializeSessionState(sessionState);

        return new AiHibernatedSessionInfo
        {
            AiAgentJobId = sessionState.AiAgentJobId,
            ClientId = sessionState.ClientId,
            JobId = sessionState.JobId,
            LastActivityTime = sessionState.LastActivityTime,
            HibernatedTime = DateTime.UtcNow,
            SessionState = serializedState,
            SessionId = sessionState.SessionId
        };
    }

    /// <summary>
    /// Errors raised here reach ActivateSession callers as TransferException. In the existence
    /// check they make the result false.
    /// </summary>
    private AiSessionState DeserializeSessionState(string xml)
    {
        return (AiSessionState)XmlConverter.XmlToClassObject(xml, typeof(AiSessionState));
    }

    private string SerializeSessionState(AiSessionState sessionState)
    {
        return XmlConverter.ClassObjectToXml(sessionState, typeof(AiSessionState), null);
    }
}

/*
 * Maps a conversation id and bot channel to a session GUID and keeps that session row's status and
 * audit fields current. GetOrCreateSessionId and DeactivateSession both find the current session
 * through FindExistingSession, which filters on active, Running rows for the exact conversation
 * and channel. Every method takes the caller's connection and optional transaction and passes them
 * straight to the base Load, Query, Save or Update calls, so the caller decides when the work
 * commits. Timestamps are UTC, and a null user is recorded as "System".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Events;
using Selmerel.Oql;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Persister for handling Bot conversation session information
    /// </summary>
    public class BotConversationSessionPersister : DbPersister2<BotConversationSession>
    {
        public BotConversationSessionPersister(DatabaseInfo dbInfo)
            : base(dbInfo) { }

        /// <summary>
        /// Gets or creates a session ID for a conversation/thread.
        /// If the existing session is completed, deactivates it and creates a new one.
        /// </summary>
        public Guid GetOrCreateSessionId(
            string conversationId,
            BotChannel channel,
            string userId,
            string appId,
            IDbConnection connection,
            IDbTransaction transaction = null)
        {
            // A null or empty conversation id throws before any database call is made.
            if (string.IsNullOrEmpty(conversationId))
                throw new ArgumentException("ConversationId cannot be null or empty", nameof(conversationId));

            // Check if session already exists
            var sessionInfo = FindExistingSession(conversationId, channel, connection, transaction);
            if (sessionInfo != null)
            {
                if (sessionInfo.Status == AiSessionStatus.Finished)
                {
                    // Before a replacement is created, the old row is switched to inactive and
                    // saved, so that row no longer matches the active filter.
                    sessionInfo.IsActive = false;
                    sessionInfo.UpdateDtTm = DateTime.UtcNow;
                    sessionInfo.UpdatedBy = userId ?? "System";
                    Update(sessionInfo, connection, transaction);
                }
                else
                {
                    // A session that is still current keeps its GUID. Repeated calls for the same
                    // conversation and channel therefore return the same session id and write
                    // nothing.
                    return sessionInfo.SessionId;
                }
            }

            // Create new session
            var newSession = new BotConversationSession
            {
                ConversationId = conversationId,
                SessionId = Guid.NewGuid(),
                Channel = channel,
                UserId = userId,
                AppId = appId,
                Status = AiSessionStatus.Running,
                CreateDtTm = DateTime.UtcNow,
                UpdateDtTm = DateTime.UtcNow,
                CreatedBy = userId ?? "System",
                UpdatedBy = userId ?? "System",
                IsActive = true
            };

            // The GUID is generated in code rather than by the database, so it can be returned
            // right after Save. The insert runs in the caller's transaction when one is given.
            Save(newSession, connection, transaction);
            return newSession.SessionId;
        }

        /// <summary>
        /// Finds an existing session with exact Channel match.
        /// </summary>
        private BotConversationSession FindExistingSession(
            string conversationId,
            BotChannel channel,
            IDbConnection connection,
            IDbTransaction transaction = null)
        {
            var filter = new BotConversationSessionFilter
            {
                ConversationId = conversationId,
                Channel = channel,
                IsActive = true,
                Status = AiSessionStatus.Running
            };

            var query = Query(filter, connection, transaction);
            // If several rows match, whichever one Query yields first is used, since no ordering
            // is applied here. Null means no current session exists.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// Deactivates a session
        /// </summary>
        public void DeactivateSession(string conversationId, BotChannel channel, IDbConnection connection, IDbTransaction transaction = null)
        {
            // This uses the same active, Running filter, so a conversation with no current session
            // is a silent no-op. Unlike the create path, UpdatedBy is left unchanged here.
            var sessionInfo = FindExistingSession(conversationId, channel, connection, transaction);
            if (sessionInfo != null)
            {
                sessionInfo.IsActive = false;
                sessionInfo.UpdateDtTm = DateTime.UtcNow;
                Update(sessionInfo, connection, transaction);
            }
        }

        /// <summary>
        /// Gets session info by SessionId (GUID)
        /// </summary>
        public BotConversationSession GetSessionInfo(Guid sessionId, IDbConnection connection, IDbTransaction transaction = null)
        {
            // The result is whatever Load returns for an unknown id; UpdateSessionStatus treats
            // that as null.
            return Load(sessionId, connection, transaction);
        }

        /// <summary>
        /// Gets all active sessions for a channel
        /// </summary>
        public IEnumerable<BotConversationSession> GetActiveSessionInfo(BotChannel channel, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            var filter = new BotConversationSessionFilter
            {
                Channel = channel,
                IsActive = true,
                Status = AiSessionStatus.Running
            };

            // Channel is the only narrowing filter besides the active and Running state, so this
            // returns every current conversation on that channel.
            return Query(filter, connection, transaction);
        }

        /// <summary>
        /// Updates session status
        /// </summary>
        public void UpdateSessionStatus(Guid sessionId, AiSessionStatus status, string updatedBy, IDbConnection connection, IDbTransaction transaction = null)
        {
            var session = Load(sessionId, connection, transaction);
            // An unknown sessionId is ignored without error. Any status may be set, including
            // reopening or finishing a session.
            if (session != null)
            {
                session.Status = status;
                session.UpdateDtTm = DateTime.UtcNow;
                session.UpdatedBy = updatedBy ?? "System";
                Update(session, connection, transaction);
            }
        }
    }
}

using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Events;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

/// <summary>
/// Handles creation and loading of AiAgent sessions.
/// </summary>
public abstract class AiSessionFactory
{
    private readonly DatabaseInfo _dbInfo;

    protected AiSessionFactory(DatabaseInfo dbInfo)
    {
        _dbInfo = dbInfo;
    }

    /// <summary>
    /// Loads an existing session based on message info, or creates a new one if the session doesn't exist.
    /// </summary>
    public AiSessionInfo LoadOrCreateSession(AiAgentMessage message) =>
        LoadSession(message.AgentName, message.SessionId, message.UserId, message.ClientId ) ??
        CreateAndSaveNewSession(message.SessionId, message.UserId, message.AgentName, message.ClientId);

    /// <summary>
    /// Loads a session from the database or returns default session if not found.
    /// </summary>
    public AiSessionInfo LoadSession(string agentName, Guid sessionId, string userId, Guid clientId)
    {
        // Despite the parameters, only sessionId is used for the lookup; agentName only goes into
        // the log message.
        JaldaLinContext.EventManager.RaiseEvent(new DebugLogEvent("[BOT] Loading session for agent: " + agentName));
        
        // Whatever the repository returns for an unknown id is passed through; LoadOrCreateSession
        // creates a new session only when this is null.
        return LoadFromRepository(sessionId);
    }
    
    /// <summary>
    /// Treats the agent as a flow agent when a flow with its name can be read; a missing file means
    /// it is not one.
    /// </summary>
    private bool TryLoadingFromHelperAgents(string agentName)
    {
        try
        {
            var helperAgentLoader = new AiFlowServerDirectoryHelper();
            var flow = helperAgentLoader.ReadFlow(agentName);
            return flow != null;
        }
        catch (FileNotFoundException)
        {
            return false;
        }
    }

    #region Private Methods
    
    private AiSessionInfo LoadFromRepository(Guid sessionId)
    {
        var sessionService = SessionInfoServiceFactory.Create(_dbInfo);
        var result = sessionService.GetSessionInfo(sessionId);
        
        return result;
    }
    
    /// <summary>
    /// Creates and saves a new AI session.
    /// </summary>
    public AiSessionInfo CreateAndSaveNewTestSession(Guid sessionId, string userId, AiTemplate template, Guid clientId)
    {
        // Test sessions get an empty agent name and keep the template serialized as XML in
        // AdditionalData.
        var newSessionInfo = BuildNewSession(sessionId, userId, "", clientId, AiSessionType.Test);
        newSessionInfo.AdditionalData = XmlConverter.ClassObjectToXml(template);
        SaveSession(newSessionInfo);
        
        return newSessionInfo;
    }
    
    /// <summary>
    /// Creates and saves a new AI session.
    /// </summary>
    public AiSessionInfo CreateAndSaveNewDeployedSession(Guid sessionId, string agentName, string userId, AiTemplate template, Guid clientId)
    {
        var newSessionInfo = BuildNewSession(sessionId, userId, agentName, clientId, AiSessionType.Deployed);
        newSessionInfo.AdditionalData = XmlConverter.ClassObjectToXml(template);
        SaveSession(newSessionInfo);
        
        return newSessionInfo;
    }

    /// <summary>
    /// Creates and saves a new AI session.
    /// </summary>
    public AiSessionInfo CreateAndSaveNewSession(Guid sessionId, string userId, string agentName, Guid? clientId)
    {
        var agentType = AiAgentType.Unknown;
        
        // The agent type is Helper only when a helper flow file exists for the name; otherwise it
        // stays Unknown.
        if (TryLoadingFromHelperAgents(agentName))
        {
            agentType = AiAgentType.Helper;
        }
        
        var newSessionInfo = BuildNewSession(sessionId, userId, agentName, clientId, AiSessionType.Deployed, agentType);
        SaveSession(newSessionInfo);
        
        return newSessionInfo;
    }

    /// <summary>
    /// Persists the session information into the database.
    /// </summary>
    private void SaveSession(AiSessionInfo sessionInfo)
    {
        var sessionService = SessionInfoServiceFactory.Create(_dbInfo);
        sessionService.Save(sessionInfo);
    }

    /// <summary>
    /// Helper to build a new session info object.
    /// </summary>
    private AiSessionInfo BuildNewSession(Guid sessionId, string userId, string agentName, Guid? clientId, AiSessionType sessionType = AiSessionType.Deployed, AiAgentType agentType = AiAgentType.Unknown) =>
        new AiSessionInfo
        {
            Id = sessionId,
            User = userId,
            AgentName = agentName,
            ClientId = clientId,
            Status = "Running",
            LastAgentName = string.Empty,
            TraceSessionId = CreateTraceSession(),
            SessionType = sessionType,
            AgentType = agentType
        };

    /// <summary>
    /// The base returns -1 to mean no trace session; the server factory overrides this to create a
    /// real one.
    /// </summary>
    protected virtual long CreateTraceSession()
    {
        return -1L; //client override
    }
    
    
    #endregion

    public void UpdateSession(AiSessionInfo sessionInfo)
    {
        // A new session service is created for each call, as in load and save.
        var sessionService = SessionInfoServiceFactory.Create(_dbInfo);
        sessionService.Update(sessionInfo);        
    }
}

/// <summary>
/// Client-side factory; sessions it builds always carry trace session id -1.
/// </summary>
public class AiSessionFactoryClient : AiSessionFactory
{
    public AiSessionFactoryClient(DatabaseInfo dbInfo) : base(dbInfo){}
}

public class AiSessionFactoryServer : AiSessionFactory
{
    private readonly IServerComponentHost _host;
    public AiSessionFactoryServer(IServerComponentHost host) : base(host.DbInfo)
    {
        _host = host;
    }
    
    protected override long CreateTraceSession()
    {
        // Runs while the base class builds a session, so it fails when the host is missing.
        if (_host == null)
            throw new InvalidOperationException("Host is not initialized. Cannot create trace session.");

        var traceSession = new TraceSession
        {
            SessionName = "AiAgentSession",
            Description = "Session for AI Agent messages",
            CreateDtTm = DateTime.UtcNow
        };
        
        // The id from the new trace session is stored as TraceSessionId on the session being
        // built.
        var result = _host.Admin.CreateNewTraceSession(traceSession);
        
        return result.Result;
    }
}

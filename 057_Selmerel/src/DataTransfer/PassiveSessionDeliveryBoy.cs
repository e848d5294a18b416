/*
 * Delivers an incoming agent message to a session: it loads the stored session record for the
 * message's session id, or creates and saves one through the server-side session factory, brings
 * the record in line with the message, then builds and initializes a single-prompt session and
 * hands it the message.
 */
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manages the lifecycle of an AI session, including message delivery.
/// </summary>
public class PassiveSessionDeliveryBoy
{
    private readonly IServerComponentHost _host;
    private readonly AiSessionFactory _sessionFactory; 
    
    public PassiveSessionDeliveryBoy(IServerComponentHost host)
    {
        _host = host;
        _sessionFactory = new AiSessionFactoryServer(host);
    }


    internal async Task<bool> TryDeliver(AiAgentMessage message)
    {
        var session = BuildSession(message); 
        await session.DeliverMessage(message);
        // True is returned whenever delivery doesn't throw; failures surface as exceptions.
        return true;
    }

    private SinglePromptAiAgentSession BuildSession(AiAgentMessage message)
    {
        try
        {
            var sessionInfo = _sessionFactory.LoadOrCreateSession(message);
            
            // A finished session is reopened for the message's agent and saved, so the next check
            // finds the names equal and doesn't update again.
            if (sessionInfo.Status == "Finished")
            {
                sessionInfo.AgentName = message.AgentName;
                sessionInfo.Status = "Running";
                _sessionFactory.UpdateSession(sessionInfo);
            }
            
            // Outside the local channel, a session now addressed to a different agent is saved
            // under the new name.
            if (message.BotChannel != BotChannel.Local && sessionInfo.AgentName != message.AgentName)
            {
                sessionInfo.AgentName = message.AgentName;
                _sessionFactory.UpdateSession(sessionInfo);
            }
        
            var session = new SinglePromptAiAgentSession(_host, sessionInfo);
            session.Initialize();
            return session;
        }
        catch (Exception ex)
        {
            // The exception is reported as handled yet rethrown, so callers still see it.
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
            throw;
        }
    }
}

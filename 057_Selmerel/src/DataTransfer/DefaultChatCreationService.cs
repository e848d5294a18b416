/*
 * Creates the first chat record for a deployed default agent, choosing the path by agent type. An
 * AI template agent gets a new saved session from AiSessionFactoryServer and a chat tied to that
 * session. An AI flow agent's XML becomes a Job, which is started through a queue message on the
 * current tenant's transfer server, and the chat carries only the returned job id. Other types
 * throw NotSupportedException.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Job = Selmerel.Transfer.Server.Job;

namespace Selmerel.DataTransfer;

internal class DefaultChatCreationService
{
	/// <summary>
	/// Used only on the template path; the flow path looks up the tenant host instead.
	/// </summary>
	private IServerComponentHost _host;

    public DefaultChatCreationService(IServerComponentHost host)
    {
		_host = host;
    }

    public ChatDTO CreateChat(DefaultAgentInfo agentInfo, Guid clientId, string userId)
    {
		return agentInfo.AgentType switch
        {
            DefaultAgentType.AiFlow => GetJobForAiFlow(agentInfo, clientId, userId),
            DefaultAgentType.AiTemplate => GetJobForAiTemplate(agentInfo, clientId, userId),
            _ => throw new NotSupportedException($"Agent type {agentInfo.AgentType} is not supported."),
        };
    }

    private ChatDTO GetJobForAiTemplate(DefaultAgentInfo agentInfo, Guid clientId, string userId)
    {
        var importData = XmlConverter.XmlToClassObject<AiTemplateDocument>(agentInfo.XmlFileData);
        var chatSessionConfig = new AiSessionFactoryServer(_host);
        // Each call uses a fresh session Guid, so repeated calls create separate sessions.
        var sessionConfiguration = chatSessionConfig.CreateAndSaveNewSession(Guid.NewGuid(), userId, agentInfo.AgentResourcePath, clientId);

        // A null AiAgentJobId on the session becomes 0 here.
        var chat = new ChatDTO
        {
            SessionId = sessionConfiguration.Id,
            UserId = sessionConfiguration.User,
            Title = "Prompt Agent Chat",
            CreatedAt = DateTime.Now,
            LastUpdated = DateTime.Now,
            AiAgentJobId = sessionConfiguration.AiAgentJobId ?? 0,
            TraceSessionId = sessionConfiguration.TraceSessionId,
            IsDeployedAgentChat = true
        };
        return chat;
    }

    private ChatDTO GetJobForAiFlow(DefaultAgentInfo agentInfo, Guid clientId, string userId)
    {
        // The host is found by the current tenant name, so TenantContext must be set before this
        // runs.
        var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

        var importData = XmlConverter.XmlToClassObject<AiFlowDocument>(agentInfo.XmlFileData);

        var aiFlowJob = new Job(importData, importData.Name)
        {
            Host = host,
            UserInfo = new UserInfo { UserName = userId },
            ClientId = clientId,
            TransferJobType = ServerJobType.AiFlow
        };

        var server = host as TransferServer;

        // The Job is built before this check, but nothing is started unless the host is a
        // TransferServer.
        if (server == null)
        {
            throw new InvalidOperationException("Host not found.");
        }

        var jobId = server.StartJobViaQueueMessage(aiFlowJob);

        // No SessionId is set; the chat is linked to the flow only by the returned job id.
        var chat = new ChatDTO
        {

            Title = "Ai Flow Chat",
            CreatedAt = DateTime.Now,
            LastUpdated = DateTime.Now,
            UserId = userId,
            AiAgentJobId = jobId,
            IsDeployedAgentChat = true

        };
        return chat;
    }
}

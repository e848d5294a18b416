/*
 * Exposes stateless AI agents as MCP tools over the current agent session, which must be assigned
 * to Session before any tool is called. The tools list agent templates, run one agent on a
 * request, and save or read key-value state rows for the session. In debug mode templates come
 * from the client project fetcher; otherwise they come from AiTemplateLoader on the session host.
 * Exceptions raised inside each tool's try block are returned as an error response.
 */
using System.Data;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Session;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{
	public class SinglePromptAgentMcpService : McpServiceBase, IMcpInternalService
	{
		public AiAgentSessionBase Session { get; set; }

		public override string ServiceName => "StatelessMcpService";
		public override string Category => "StatelessAgents";

		[McpTool(false, false)]
		public async Task<McpToolResponse> InvokeAgent(AgentInvocationRequest request)
		{
			try
			{
				AiTemplate template;
				if (Session.IsDebugMode)
				{
					var fetcher = new ClientProjectTemplateFetcher(Session);
					var templates = await fetcher.Fetch();
					// First throws when no fetched template has the requested name, and the outer
					// catch turns that into an error response.
					template = templates.First(t => t.Name == request.AgentName);
				}
				else
				{
					template = GetTemplate(request);
				}

				// The cast through object throws unless Session really is a
				// SinglePromptAiAgentSession; that exception is also returned as an error
				// response.
				var processor =
					new AiSinglePromptAgentHelperProcessor(request, template, (SinglePromptAiAgentSession)(object)Session);

				// Marks the requested agent as the session's current agent and saves it before
				// processing; the finally block restores the previous name.
				var currentAgent = Session.AiSessionInfo.AgentName;
				Session.AiSessionInfo.AgentName = request.AgentName;
				Session.SaveSessionInfo();

				try
				{
					var result = await processor.ProcessAgentMessage();
					return BuildSuccessResponse(result);
				}
				finally
				{
					// Restored even if processing throws, so the caller's agent name is saved
					// back in the session info.
					Session.AiSessionInfo.AgentName = currentAgent;
					Session.SaveSessionInfo();
				}
			}
			catch (Exception ex)
			{
				return BuildErrorResponse(ex);
			}
		}

		[McpTool(false, false)]
		public McpToolResponse GetAllAvailableAgents(string agentType = "Stateless")
		{
			try
			{
				AiTemplate[] templates;
				if (Session.IsDebugMode)
				{
					var fetcher = new ClientProjectTemplateFetcher(Session);
					// Waits synchronously for the fetch; GetAwaiter().GetResult() rethrows the
					// original exception rather than an AggregateException.
					templates = fetcher.Fetch().GetAwaiter().GetResult();
				}
				else
				{
					var loader = new AiTemplateLoader(Session.Host);
					templates = loader.GetStatelessAiAgentTemplates();
				}

				// Each template becomes a pair of its name and document description.
				return BuildSuccessResponse(templates.Select(template => new KeyValuePair<string, string>(
					template.Name, template.DocumentDescription
				)));
			}
			catch (Exception e)
			{
				return BuildErrorResponse(e);
			}
		}

		[McpTool(false, false)]
		public McpToolResponse SetAgentState(string key, string value)
		{
			var manager = new SinglePromptAgentStatePersister(Session.Host.DbInfo, true);

			using (var connection = Session.Host.DbInfo.CreateAndOpenConnection())
			using (var transaction = connection.BeginTransaction())
			{
				try
				{
					// Each call builds a new state with a fresh Guid and an empty embedding, tied
					// to the current session Id.
					var state = new SinglePromptAgentState
					{
						Id = Guid.NewGuid(),
						SessionId = Session.SessionId,
						Key = key,
						Value = value,
						Embedding = Array.Empty<float>()
					};

					manager.Save(state, connection, transaction);
					transaction.Commit();
					return BuildSuccessResponse("State saved successfully.");
				}
				catch (Exception e)
				{
					// Rolling back means a failed save leaves nothing committed for this call.
					transaction.Rollback();
					return BuildErrorResponse(e);
				}
			}
		}
		
		[McpTool(false, false)]
		public McpToolResponse GetAgentState()
		{
			var manager = new SinglePromptAgentStatePersister(Session.Host.DbInfo, true);

			using (var connection = Session.Host.DbInfo.CreateAndOpenConnection())
			using (var transaction = connection.BeginTransaction())
			{
				try
				{
					// State is loaded inside the open transaction on this connection.
					var result = manager.LockAndLoadMultiple(connection, transaction);
					return BuildSuccessResponse(result);
				}
				catch (Exception e)
				{
					transaction.Rollback();
					return BuildErrorResponse(e);
				}
			}
		}

		private AiTemplate GetTemplate(AgentInvocationRequest request)
		{
			var loader = new AiTemplateLoader(Session.Host);
			return loader.Load(request.AgentName);
		}
	}
}

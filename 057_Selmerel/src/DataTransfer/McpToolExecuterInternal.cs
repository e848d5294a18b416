/*
 * McpToolExecuterInternal is an abstract executer that stores the given assemblies in the
 * inherited Assemblies property. McpToolExecuterServer adds GetClientMcpFunctions, which builds a
 * function-list request from the session's client id and a new request id. It finds the server
 * host for the current tenant and sends the request through that host's communication manager. The
 * result is an empty array when the host or manager is missing or the reply has no functions.
 */
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer;
using McpToolResponse = Selmerel.Core.AI.MCP.McpToolResponse;

namespace Selmerel.DataTransfer;

public abstract class McpToolExecuterInternal : McpToolExecuter
{
	protected McpToolExecuterInternal(AiAgentSessionBase session, Assembly[] assemblies) : base(session)
	{
		// Replaces the empty default array set in McpToolExecuter.
		Assemblies = assemblies;
	}
}

class McpToolExecuterServer(AiAgentSessionBase session, Assembly[] assemblies) : McpToolExecuterInternal(session, assemblies)
{

	public async Task<FunctionDefinition[]> GetClientMcpFunctions()
	{
		try
		{
			// A new id is made on every call.
			var requestId = Guid.NewGuid();
			var request = new AiSupportedFunctionListRequest()
			{
				ClientId = _session.ClientId,
				RequestId = requestId
			};
			var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);

			// Matches only a non-null host with a non-null manager; if either is missing, an empty
			// array is returned.
			if (serverHost?.AiCommunicationManager is not { } aiCommunicationManager)
			{
				return [];
			}

			// A direct cast, so a manager of another type throws InvalidCastException.
			var communicationManager = (AiCommunicationManager)aiCommunicationManager;
			var response = await communicationManager.SendFunctionListRequest(request);

			return response.Functions == null ? [] : response.Functions.ToArray();
		}
		catch (Exception)
		{
			// Rethrows with the original stack, so every failure reaches the caller.
			throw;
		}
	}
}

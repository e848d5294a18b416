/*
 * Adds tools registered in McpMethodHandler.Instance to the base flow executer. Tool definitions
 * combine the registry's entries with the base ones, and Execute routes each call by name:
 * registered names go through ExecuteToolAsync, the rest fall back to the base executer.
 * ExecuteToolAsync looks up the method and its owning type, prepares arguments from the function
 * definition, creates a new instance for each call, fills in session values according to the
 * interfaces it implements, invokes it and lets the handler convert the result. Failures come back
 * as error responses or error strings rather than exceptions.
 */
using Selmerel.AI.Tools;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using McpToolResponse = Selmerel.Core.AI.MCP.McpToolResponse;
using McpToolRequest = Selmerel.Core.AI.MCP.McpToolRequest;

namespace Selmerel.DataTransfer;

public class McpToolExecuter : AiToolFlowExecuter
{

	protected Assembly[] Assemblies { get; set; } = Array.Empty<Assembly>();

	public McpToolExecuter(AiAgentSessionBase session) : base(session)
	{
	}

	/// <summary>
	/// Returns Guid.Empty unless a subclass overrides it.
	/// </summary>
	protected virtual Guid GetClientId() => Guid.Empty;

	public void RegisterToolClass(IMcpService instance)
	{
		// Registers on McpMethodHandler.Instance rather than on this executer's own state.
		McpMethodHandler.Instance.RegisterToolClass(instance);
	}
	public override IEnumerable<FunctionDefinition> GetToolDefinitions()
	{
		// Registry tools come first, then base definitions; Concat keeps any duplicate names.
		return McpMethodHandler.Instance.GetToolDefinitions().Concat(base.GetToolDefinitions());
	}

	/// <summary>
	/// Returns null for names the registry doesn't hold, including tools only the base executer
	/// knows.
	/// </summary>
	public MethodInfo? GetMethodInfo(FunctionDefinition definition)
	{
		// check if the function is in the tool registry
		if (McpMethodHandler.Instance.ToolExists(definition.Name))
			return McpMethodHandler.Instance.GetMethod(definition.Name)!.Method;

		return null;
	}

	public override async Task<string> Execute(FunctionDefinition function, string nodeName)
	{
		try
		{
			if (McpMethodHandler.Instance.ToolExists(function.Name))
			{
				var toolResponse = await ExecuteToolAsync(function);
				return FormatToolResponse(toolResponse);
			}
			else
			{
				return await base.Execute(function, nodeName);
			}
		}
		catch (Exception ex)
		{
			// Any exception, from either path, is turned into a string with message and stack
			// trace, so Execute itself does not throw.
			return $"Error executing MCP function: {ex.Message}\n{ex.StackTrace}";
		}
	}

	private McpToolRequest CreateToolRequest(FunctionDefinition function)
	{
		var request = new McpToolRequest
		{
			ToolName = function.Name,
			Parameters = new Dictionary<string, JsonElement>()
		};

		// Add function parameters to request
		foreach (var param in function.Parameters)
		{
			// Parameters with a null value are left out of the request.
			if (param.Value != null)
			{
				// The unboxing cast requires Value to hold a JsonElement; any other type throws
				// InvalidCastException.
				request.Parameters[param.Name] = (JsonElement)param.Value;
			}
		}

		return request;
	}

	private string FormatToolResponse(Selmerel.Core.AI.MCP.McpToolResponse response)
	{
		if (response.Success)
		{
			// Preserve writes $id/$ref metadata, so object graphs with cycles serialize instead of
			// throwing, at the cost of extra properties in the output.
			var jsonSerializerOptions = new JsonSerializerOptions
			{
				ReferenceHandler = ReferenceHandler.Preserve,
			};

			return JsonSerializer.Serialize(response.Result, jsonSerializerOptions);
		}
		else
		{
			// A failure is reported as text, e.g. "Error: Tool 'x' not found".
			return $"Error: {response.ErrorMessage}";
		}
	}

	public async Task<Selmerel.Core.AI.MCP.McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
	{
		var mcpMethodInfo = McpMethodHandler.Instance.GetMethod(function.Name);
		// An unknown name yields a failed response rather than an exception.
		if (mcpMethodInfo == null)
		{
			return CreateErrorResponse($"Tool '{function.Name}' not found");
		}

		try
		{
			var instanceType = McpMethodHandler.Instance.GetInstance(function.Name);
			var arguments = McpMethodHandler.Instance.PrepareMethodArguments(mcpMethodInfo.Method, function);

			// A null from PrepareMethodArguments means the arguments could not be built from the
			// definition.
			if (arguments == null)
			{
				return CreateErrorResponse($"Failed to prepare arguments for tool '{function.Name}'");
			}

			// Activator needs a public parameterless constructor on the tool's type; each call
			// gets a fresh instance.
			var instance = CreateInstance(instanceType);
			var result = InvokeMethod(mcpMethodInfo, instance, arguments);
			// Handle async methods
			return await McpMethodHandler.Instance.HandleMethodResult(result);
		}
		catch (Exception ex)
		{
			// Exceptions from instantiation, invocation or result handling become failed responses
			// carrying only the message.
			return CreateErrorResponse(ex.Message);
		}
	}

	private IMcpService CreateInstance(Type instanceType)
	{
		// Throws when the created object isn't an IMcpService; ExecuteToolAsync catches it.
		if (Activator.CreateInstance(instanceType) is not IMcpService instance)
		{
			throw new InvalidOperationException($"Unable to instantiate instance of type {instanceType.FullName}");
		}

		// The interface checks are independent, so an instance implementing several receives each
		// value.
		if (instance is IMcpClientService clientResolver) 
			clientResolver.ClientId = _session.ClientId;

		if (instance is IHasServerComponentHost serverComponentHost)
		{
			serverComponentHost.Host = _session.Host;
		}

		if (instance is IMcpInternalService internalService)
			internalService.Session = _session;

		// The as-cast leaves Session null when _session is not an AiAgentSession.
		if (instance is IMcpInternalSessionService mcpInternalSessionService)
			mcpInternalSessionService.Session = _session as AiAgentSession;

		return instance;
	}

	/// <summary>
	/// Virtual so subclasses can change how the tool method is invoked.
	/// </summary>
	protected virtual object InvokeMethod(McpMethodInfo method, object instance, object[] args)
	{
		var result = McpMethodHandler.Instance.InvokeMethod(method.Method, instance, args);
		return result;
	}


	private Selmerel.Core.AI.MCP.McpToolResponse CreateErrorResponse(string errorMessage) => new()
	{
		Success = false,
		ErrorMessage = errorMessage
	};
}

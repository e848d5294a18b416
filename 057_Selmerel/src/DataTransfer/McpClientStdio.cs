/*
 * Presents the same client interface as the HTTP client but does no transport work. Connect and
 * disconnect return completed tasks without using their arguments, and no shown member raises
 * ConnectionStateChanged. The request methods throw NotImplementedException inside try blocks
 * whose catch logs the error when a logger exists and rethrows it. Because those methods are
 * async, the exception is stored in the returned task and surfaces when the caller awaits it.
 */
using Selmerel.Core.AI.MCP.Models;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using McpToolResponse = Selmerel.Core.AI.MCP.McpToolResponse;
using Microsoft.Extensions.Logging;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
	/// <summary>
	/// Standard IO MCP client implementation
	/// </summary>
	public class McpClientStdio : IMcpClient
	{
		/// <summary>
		/// Null when the constructor gets no logger; each log call is null-conditional.
		/// </summary>
		private readonly ILogger<McpClientStdio> _logger;
		private bool _disposed;
		private readonly JsonSerializerOptions _jsonOptions;

		public McpClientStdio(ILogger<McpClientStdio>? logger = null)
		{
			_logger = logger;
			_jsonOptions = new JsonSerializerOptions
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
				WriteIndented = true
			};
		}

		/// <summary>
		/// Completes immediately; serverUrl and options are not stored.
		/// </summary>
		public Task ConnectAsync(string serverUrl, McpClientOptions? options = null)
		{
			try
			{
				return Task.CompletedTask;
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error connecting to MCP server at {ServerUrl}", serverUrl);
				throw;
			}
		}

		public Task DisconnectAsync()
		{
			try
			{
				return Task.CompletedTask;
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error disconnecting from MCP server");
				throw;
			}
		}


		public async Task<McpServerCapabilities> GetCapabilitiesAsync()
		{
			try
			{
				// Being inside an async method, this exception is logged by the catch below and
				// then carried by the returned task.
				throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error getting MCP server capabilities");
				throw;
			}
		}

		public async Task<McpContext> GetContextAsync()
		{
			try
			{
				throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error getting MCP server context");
				throw;
			}
		}

		public event EventHandler<McpConnectionStateEventArgs>? ConnectionStateChanged;

		public async Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
		{
			try
			{
				throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				// function.Name is read while logging, so a null function would throw here instead
				// of rethrowing the original exception.
				_logger?.LogError(ex, "Error executing MCP tool: {ToolName}", function.Name);
				throw;
			}
		}

		public async Task<McpProtocolResponse> SendProtocolRequestAsync(McpProtocolRequest request)
		{
			try
			{
				throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error sending MCP protocol request: {RequestType}", request.Type);
				throw;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Holds no resources, so disposing only sets the flag that makes later calls no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			_disposed = true;
		}
	}
}

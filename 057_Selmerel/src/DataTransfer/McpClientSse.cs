/*
 * Talks to an MCP server over HTTP. ConnectAsync stores the server URL and options, sets default
 * headers and the timeout on the shared HttpClient, and sends a GET whose status alone decides
 * whether Connected is raised. Later calls build their paths on the stored URL (/capabilities,
 * /context, /tools/{name}, /protocol), send a GET or a JSON POST, and deserialize camel-cased JSON
 * replies. Each failure is logged when a logger is present and then rethrown. DisconnectAsync
 * cancels the token source and pending requests, and Dispose releases both the client and the
 * token source.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Models;
using Selmerel.Core.AI.Tools;
using McpToolResponse = Selmerel.Core.AI.MCP.McpToolResponse;
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
	/// <summary>
	/// Server-Sent Events MCP client implementation
	/// </summary>
	public class McpClientSse : IMcpClient
	{
		/// <summary>
		/// Null when no logger is passed to the constructor, so every use goes through the
		/// null-conditional operator.
		/// </summary>
		private readonly ILogger<McpClientSse> _logger;
		private bool _disposed;
		/// <summary>
		/// Set by ConnectAsync; the other request methods build their URLs from it, so they rely on
		/// ConnectAsync having run first.
		/// </summary>
		private string? _serverUrl;
		private McpClientOptions? _options;
		/// <summary>
		/// The camel-case policy applies both when request bodies are written and when reply
		/// property names are matched.
		/// </summary>
		private readonly JsonSerializerOptions _jsonOptions;
		/// <summary>
		/// One client serves every request, so the headers and timeout set in ConnectAsync apply to
		/// all later calls.
		/// </summary>
		private readonly HttpClient _httpClient;
		/// <summary>
		/// Created once in the constructor; DisconnectAsync cancels it and Dispose releases it.
		/// </summary>
		private CancellationTokenSource _cts;

		public McpClientSse(ILogger<McpClientSse>? logger = null)
		{
			_logger = logger;
			_jsonOptions = new JsonSerializerOptions
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
				WriteIndented = true
			};

			_httpClient = new HttpClient();
			_cts = new CancellationTokenSource();
		}


		public async Task ConnectAsync(string serverUrl, McpClientOptions? options = null)
		{
			try
			{
				_serverUrl = serverUrl;
				_options = options;

				// Configure HttpClient
				_httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));

				// Add any custom headers
				if (options?.Headers != null)
				{
					foreach (var header in options.Headers)
					{
						_httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
					}
				}

				if (options?.RequestTimeout != null)
				{
					// RequestTimeout is taken as seconds, e.g. 30 becomes a 30-second timeout.
					_httpClient.Timeout = TimeSpan.FromSeconds((double)options.RequestTimeout);
				}

				// ResponseHeadersRead lets the call finish as soon as headers arrive, so an open
				// event stream doesn't hold it up; only the status code is checked.
				var response = await _httpClient.GetAsync(serverUrl, HttpCompletionOption.ResponseHeadersRead);
				response.EnsureSuccessStatusCode();

				// Subscribers hear Connected only after a success status.
				OnConnectionStateChanged(new McpConnectionStateEventArgs(McpConnectionState.Connected));
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error connecting to MCP server at {ServerUrl}", serverUrl);
				// On any failure, subscribers get Disconnected before the exception reaches the
				// caller.
				OnConnectionStateChanged(new McpConnectionStateEventArgs(McpConnectionState.Disconnected));
				throw;
			}
		}

		/// <summary>
		/// Disconnects from the server
		/// </summary>
		/// <returns></returns>
		public async Task DisconnectAsync()
		{
			try
			{
				// Cancel all tasks
				await _cts.CancelAsync();

				// Cleanup HTTP client
				_httpClient.CancelPendingRequests();

				// Disconnected is raised only if both cancellations succeed.
				OnConnectionStateChanged(new McpConnectionStateEventArgs(McpConnectionState.Disconnected));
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
				var response = await _httpClient.GetAsync($"{_serverUrl}/capabilities");
				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<McpServerCapabilities>(json, _jsonOptions);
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
				var response = await _httpClient.GetAsync($"{_serverUrl}/context");
				response.EnsureSuccessStatusCode();

				var json = await response.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<McpContext>(json, _jsonOptions);
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error getting MCP server context");
				throw;
			}
		}

		public event EventHandler<McpConnectionStateEventArgs>? ConnectionStateChanged;
		/// <summary>
		/// Virtual so subclasses can hook state changes; with no subscribers the invoke is skipped.
		/// </summary>
		protected virtual void OnConnectionStateChanged(McpConnectionStateEventArgs e)
		{
			ConnectionStateChanged?.Invoke(this, e);
		}

		public async Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
		{
			try
			{
				// Serialize the tool request
				var requestJson = JsonSerializer.Serialize(function, _jsonOptions);
				var content = new StringContent(requestJson, Encoding.UTF8, "application/json");

				// Send the request to the server
				var response = await _httpClient.PostAsync($"{_serverUrl}/tools/{function.Name}", content);
				response.EnsureSuccessStatusCode();

				// Deserialize the response
				var responseJson = await response.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<McpToolResponse>(responseJson, _jsonOptions);
			}
			catch (Exception ex)
			{
				_logger?.LogError(ex, "Error executing MCP tool: {ToolName}", function.Name);
				throw;
			}
		}

		public async Task<McpProtocolResponse> SendProtocolRequestAsync(McpProtocolRequest request)
		{
			try
			{
				// Serialize the request
				var requestJson = JsonSerializer.Serialize(request, _jsonOptions);
				var content = new StringContent(requestJson, Encoding.UTF8, "application/json");

				// Send the request to the server
				var response = await _httpClient.PostAsync($"{_serverUrl}/protocol", content);
				response.EnsureSuccessStatusCode();

				// Deserialize the response
				var responseJson = await response.Content.ReadAsStringAsync();
				return JsonSerializer.Deserialize<McpProtocolResponse>(responseJson, _jsonOptions);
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

		protected virtual void Dispose(bool disposing)
		{
			// Makes repeated Dispose calls no-ops.
			if (_disposed)
				return;

			// The client and token source are released only when disposing is true, as when called
			// from Dispose().
			if (disposing)
			{
				_httpClient?.Dispose();
				_cts?.Dispose();
			}

			_disposed = true;
		}
	}
}

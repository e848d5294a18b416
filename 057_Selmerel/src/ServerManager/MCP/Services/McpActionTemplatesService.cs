/*
 * Exposes semantic search over stored action templates as MCP tools. Each tool rejects blank query
 * text, resolves a server proxy, loads the vector database info through it and checks that the
 * database is configured. Only then does it hand the query to the VectorDbService built in the
 * constructor, project each hit into an anonymous object and wrap the result in a successful
 * McpToolResponse. Exceptions anywhere on that path become error responses instead of escaping.
 * The five category tools differ only in the category string they pass to one shared private
 * helper.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP.Services;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.ServerManager.VectorDb;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ServerManager.MCP.Services;

public class McpActionTemplatesService : McpServiceServer, IMcpActionTemplatesService
{
	/// <summary>
	/// VectorDbService keeps no connection state, so one instance can serve every call; each search
	/// receives the database info it should use.
	/// </summary>
	private IVectorDbService _vectorDbService;
	private AiAgentSessionBase _session;

	/// <summary>
	/// Takes the first non-null proxy in this order: the host's async proxy, the proxy of the
	/// context for the current tenant name, then the client's current server. Each tool reads this
	/// once into a local, so the info load and the configured check go through the same proxy.
	/// </summary>
	protected ITransferServerProxyAsync Proxy => Host?.ProxyAsync
		?? JaldaLinContext.GetInstance(TenantContext.TenantName)?.ProxyAsync
		?? JaldaLinContext.Client.Servers.CurrentAsync;
	
	public McpActionTemplatesService()
	{
		_vectorDbService = new VectorDbService();
	}
	
	/// <summary>
	/// ServiceName and Category are both the fixed string ActionTemplates, and the icon comes from
	/// the localizable image set.
	/// </summary>
	public override string ServiceName => "ActionTemplates";
	public override string Category => "ActionTemplates";
	public override string Icon => Localizable.Images.ActionTemplateToolIcon;
	
	public AiAgentSessionBase Session
	{
		get => _session;
		set => _session = value;
	}
	
	/// <summary>
	/// Returns the count best matches across all categories. Each item carries name, short and long
	/// description, category and schema, but no template type.
	/// </summary>
	[McpTool]
	public async Task<McpToolResponse> GetActionTemplatesAsync(string queryText, int count = 5)
	{
		try
		{
			// Blank or whitespace-only text is rejected before any server call, so nothing is
			// loaded for an empty query.
			if (string.IsNullOrWhiteSpace(queryText))
			{
				return BuildErrorResponse("Query text cannot be empty");
			}
			
			// Load database info
			var proxy = Proxy;
			var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync() 
			             ?? await proxy?.LoadVectorDatabaseInfoAsync();
			
			// The info is loaded before the configured check because the search itself needs it.
			// Without it the tool stops with an error.
			if (dbInfo == null)
			{
				return BuildErrorResponse("Unable to load vector database configuration");
			}
			
			// Check if database is configured
			var isConfigured = await proxy.IsVectorDbConfiguredAsync();
			if (!isConfigured)
			{
				return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
			}
			
			// Perform semantic search
			var results = await _vectorDbService.FindSimilarTemplatesAsync(dbInfo, queryText, count);
			// Select is deferred, so the projection runs only when the response result is
			// enumerated.
			var summaries = results.Select(t => new
				{
					TemplateName = t.TemplateName,
					ShortDescription = t.ShortDescription,
					LongDescription = t.LongDescription,
					Category = t.Category,
					Schema = t.Schema
				});
			
			return new McpToolResponse
			{
				Success = true,
				Result = summaries
			};
		}
		catch (Exception ex)
		{
			// Proxy and search failures end here as error responses, so the caller always gets an
			// McpToolResponse.
			return BuildErrorResponse(ex);
		}
	}
	
	/// <summary>
	/// Asks the search for a single result and returns the best match, including its TemplateType.
	/// </summary>
	[McpTool]
	public async Task<McpToolResponse> GetActionTemplateAsync(string queryText)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(queryText))
			{
				return BuildErrorResponse("Query text cannot be empty");
			}
			
			// Load database info
			var proxy = Proxy;
			var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();
			
			if (dbInfo == null)
			{
				return BuildErrorResponse("Unable to load vector database configuration");
			}
			
			// Check if database is configured
			var isConfigured = await proxy.IsVectorDbConfiguredAsync();
			if (!isConfigured)
			{
				return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
			}
			
			// Perform semantic search - limit to 1 best match
			var results = await _vectorDbService.FindSimilarTemplatesAsync(dbInfo, queryText, 1);
			var templateResult = results.FirstOrDefault();
			
			// Finding nothing is not an error: the call succeeds with a null result, so callers
			// can tell "no match" from a failure.
			if (templateResult == null)
			{
				return new McpToolResponse
				{
					Success = true,
					Result = null
				};
			}
			
			var result = new
			{
				TemplateName = templateResult.TemplateName,
				ShortDescription = templateResult.ShortDescription,
				LongDescription = templateResult.LongDescription,
				Category = templateResult.Category,
				TemplateType = templateResult.TemplateType,
				Schema = templateResult.Schema
			};
			
			return new McpToolResponse
			{
				Success = true,
				Result = result
			};
		}
		catch (Exception ex)
		{
			return BuildErrorResponse(ex);
		}
	}
	
	/// <summary>
	/// Each category tool forwards the query and count together with its own fixed category string
	/// to the shared helper.
	/// </summary>
	[McpTool]
	public async Task<McpToolResponse> GetDataflowActionTemplatesAsync(string queryText, int count = 5)
	{
		return await GetActionTemplatesByCategoryAsync(queryText, "Dataflow", count);
	}
	
	[McpTool]
	public async Task<McpToolResponse> GetAiFlowActionTemplatesAsync(string queryText, int count = 5)
	{
		return await GetActionTemplatesByCategoryAsync(queryText, "AiFlow", count);
	}
	
	[McpTool]
	public async Task<McpToolResponse> GetWorkflowActionTemplatesAsync(string queryText, int count = 5)
	{
		return await GetActionTemplatesByCategoryAsync(queryText, "Workflow", count);
	}
	
	[McpTool]
	public async Task<McpToolResponse> GetDataModelActionTemplatesAsync(string queryText, int count = 5)
	{
		return await GetActionTemplatesByCategoryAsync(queryText, "DataModel", count);
	}
	
	[McpTool]
	public async Task<McpToolResponse> GetDataprepActionTemplatesAsync(string queryText, int count = 5)
	{
		return await GetActionTemplatesByCategoryAsync(queryText, "Dataprep", count);
	}
	
	/// <summary>
	/// Follows the same validation, load and check steps as GetActionTemplatesAsync, but calls the
	/// category search with null as the template type. Its projection includes TemplateType.
	/// </summary>
	private async Task<McpToolResponse> GetActionTemplatesByCategoryAsync(string queryText, string category, int count)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(queryText))
			{
				return BuildErrorResponse("Query text cannot be empty");
			}
			
			// Load database info
			var proxy = Proxy;
			var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();
			
			if (dbInfo == null)
			{
				return BuildErrorResponse("Unable to load vector database configuration");
			}
			
			// Check if database is configured
			var isConfigured = await proxy.IsVectorDbConfiguredAsync();
			if (!isConfigured)
			{
				return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
			}
			
			// Perform semantic search by category
			var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, category, null, count);
			var summaries = results.Select(t => new
			{
				TemplateName = t.TemplateName,
				ShortDescription = t.ShortDescription,
				LongDescription = t.LongDescription,
				Category = t.Category,
				TemplateType = t.TemplateType,
				Schema = t.Schema
			});
			
			return new McpToolResponse
			{
				Success = true,
				Result = summaries
			};
		}
		catch (Exception ex)
		{
			return BuildErrorResponse(ex);
		}
	}
}

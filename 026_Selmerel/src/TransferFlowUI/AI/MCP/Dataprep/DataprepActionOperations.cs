/*
 * Exposes four MCP tools that search Dataprep action templates in a vector database by similarity
 * to a free-text query. Each tool takes the same steps: reject a blank query, load the vector
 * database settings through the inherited Proxy, stop with an error if the database is not
 * configured, search the "Dataprep" category, and map the hits to ActionTemplateDescriptor
 * objects. The tools differ only in the template type filter they pass: none, "Source", the string
 * "SetTransformation|SingleTransformation", or "Destination". Exceptions from any step are caught
 * and returned as error responses.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.TransferFlowUI.AI.MCP.Dataprep
{
    public class DataprepActionOperations : AiClientContext, IMcpDataprepAction
    {
        /// <summary>
        /// Created per instance and shared by all four tools. Only the search itself goes through
        /// it; the settings and the configured check come from Proxy.
        /// </summary>
        private readonly IVectorDbService _vectorDbService = new VectorDbService();

        /// <summary>
        /// ServiceName and Category override the AiClientContext base, and Category matches the
        /// category string that every search in this class passes.
        /// </summary>
        public override string ServiceName => "DataprepActionOperations";
        public override string Category => "Dataprep";

        /// <summary>
        ///     Search Dataprep action templates.
        /// </summary>
        [McpTool(true, true)]
        public async Task<McpToolResponse> SearchDataprepActionsAsync(string queryText, int count = 5)
        {
            try
            {
                // A null, empty or whitespace-only query returns an error before Proxy is touched,
                // so no database work happens for it.
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }
                
                var proxy = Proxy;
                // dbInfo is loaded before the configured check because the search needs it. A null
                // result and a null Proxy both end in an error response, the latter through the
                // catch block, because awaiting a null task throws.
                var dbInfo = await (proxy?.LoadVectorDatabaseInfoAsync());

                if(dbInfo == null)
                {
                    return BuildErrorResponse("Unable to load vector database configuration");
                }

                // proxy cannot be null here, since a null proxy would already have thrown on the
                // await above.
                var isConfigured = await proxy.IsVectorDbConfiguredAsync();
                
                if (!isConfigured)
                {
                    return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
                }

                // The type filter is null, so this is the only tool here that does not narrow by
                // template type; count is passed through unchanged and defaults to 5.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataprep", null, count);

                // Deferred projection that renames ShortDescription to TemplateDescription and
                // keeps name, category and type; no other field of a hit reaches the caller.
                var actionTemplates = results.Select(t => new ActionTemplateDescriptor()
                {
                    TemplateName = t.TemplateName, 
                    TemplateDescription = t.ShortDescription, 
                    Category = t.Category, 
                    TemplateType = t.TemplateType
                });
                
                return BuildSuccessResponse(actionTemplates);
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }
        
        /// <summary>
        ///     Search Dataprep Source action templates.
        /// </summary>
        [McpTool(true, true)]
        public async Task<McpToolResponse> SearchDataprepSourceActionsAsync(string queryText, int count = 5)
        {
            try
            {
                // Same checks and setup as SearchDataprepActionsAsync; only the type filter in the
                // search call differs.
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }
                
                var proxy = Proxy;
                var dbInfo = await (proxy?.LoadVectorDatabaseInfoAsync());

                if(dbInfo == null)
                {
                    return BuildErrorResponse("Unable to load vector database configuration");
                }

                var isConfigured = await proxy.IsVectorDbConfiguredAsync();
                
                if (!isConfigured)
                {
                    return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
                }

                // Narrows the Dataprep search to the "Source" template type.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataprep", "Source", count);

                var actionTemplates = results.Select(t => new ActionTemplateDescriptor()
                {
                    TemplateName = t.TemplateName, 
                    TemplateDescription = t.ShortDescription, 
                    Category = t.Category, 
                    TemplateType = t.TemplateType
                });
                
                return BuildSuccessResponse(actionTemplates);
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }
        
        /// <summary>
        ///     Search Dataprep Transformation action templates.
        /// </summary>
        [McpTool(true, true)]
        public async Task<McpToolResponse> SearchDataprepTransformationActionsAsync(string queryText, int count = 5)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }
                
                var proxy = Proxy;
                var dbInfo = await (proxy?.LoadVectorDatabaseInfoAsync());

                if(dbInfo == null)
                {
                    return BuildErrorResponse("Unable to load vector database configuration");
                }

                var isConfigured = await proxy.IsVectorDbConfiguredAsync();
                
                if (!isConfigured)
                {
                    return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
                }

                // Both transformation type names travel in one string joined by a pipe; how that
                // string is matched is decided inside FindSimilarTemplatesByCategoryAsync.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataprep", "SetTransformation|SingleTransformation", count);

                var actionTemplates = results.Select(t => new ActionTemplateDescriptor()
                {
                    TemplateName = t.TemplateName, 
                    TemplateDescription = t.ShortDescription, 
                    Category = t.Category, 
                    TemplateType = t.TemplateType
                });
                
                return BuildSuccessResponse(actionTemplates);
            }
            catch (Exception e)
            {
                return BuildErrorResponse(e);
            }
        }
        
        /// <summary>
        ///     Search Dataprep Destination action templates.
        /// </summary>
        [McpTool(true, true)]
        public async Task<McpToolResponse> SearchDataprepDestinationActionsAsync(string queryText, int count = 5)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }
                
                var proxy = Proxy;
                var dbInfo = await (proxy?.LoadVectorDatabaseInfoAsync());

                if(dbInfo == null)
                {
                    return BuildErrorResponse("Unable to load vector database configuration");
                }

                var isConfigured = await proxy.IsVectorDbConfiguredAsync();
                
                if (!isConfigured)
                {
                    return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");
                }

                // Narrows the search to the "Destination" template type; count defaults to 5, as
                // in the other tools.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataprep", "Destination", count);

                var actionTemplates = results.Select(t => new ActionTemplateDescriptor()
                {
                    TemplateName = t.TemplateName, 
                    TemplateDescription = t.ShortDescription, 
                    Category = t.Category, 
                    TemplateType = t.TemplateType
                });
                
                return BuildSuccessResponse(actionTemplates);
            }
            catch (Exception e)
            {
                // Any failure, including a search that throws, is returned as an error response
                // built from the exception and is not rethrown to the MCP caller.
                return BuildErrorResponse(e);
            }
        }
    }
}

/*
 * Exposes one MCP tool that takes a free-text query and returns the closest DataModel action
 * templates from a vector database. The tool checks the query, loads the vector database settings
 * through the inherited Proxy, confirms the database is configured, runs a similarity search
 * limited to one category, and maps the hits to ActionTemplateDescriptor objects. Any exception
 * becomes an error response and does not propagate.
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
using Selmerel.DataTransfer.AIFeatures.MCPs.Datamodel;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.TransferFlowUI.AI.MCP.DataModel
{
    public class McpDataModelActionOperations : AiClientContext, IMcpDataModelAction
    {
        /// <summary>
        /// Each instance creates its own VectorDbService. The settings it searches come from the
        /// proxy on every call, not from this field.
        /// </summary>
        private readonly IVectorDbService _vectorDbService = new VectorDbService();

        public override string ServiceName => "DataModelActionOperations";
        public override string Category => "DataModel";

        /// <summary>
        ///     Search Data Model action templates.
        /// </summary>
        [McpTool(true, true)]
        public async Task<McpToolResponse> SearchDataModelActionsAsync(string queryText, int count = 5)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(queryText))
                {
                    return BuildErrorResponse("Query text cannot be empty");
                }
                
                var proxy = Proxy;
                // If Proxy is null, the awaited expression is null and awaiting it throws, and the
                // catch block turns that into an error response.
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

                // Searches only the "DataModel" category with no template type, and passes count
                // straight through; nothing here rejects zero or negative counts.
                var results = await _vectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "DataModel", null, count);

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
    }
}

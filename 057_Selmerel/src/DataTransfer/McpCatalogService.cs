/*
 * Provides tools under the "Catalog" name that let an agent browse the resource catalog and
 * inspect the databases it references. The two listing tools filter the artifacts from
 * Host.ResourceCatalogAi by type and return their type, name, path and description. The path of a
 * DatabaseConnection artifact is then what the other tools take as artifactPath. Those tools
 * resolve the path through GetDbInfoByArtifactPath to a DatabaseInfo, then ask its provider for
 * tables, columns per table, or SQL built from natural language. Failures, including exceptions,
 * come back as Success = false with a message.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer 
{
public class McpCatalogService : McpServiceServer, IMcpService, IMcpCatalogService
{
    public override string ServiceName => "Catalog";
    public override string Category => "Catalog";
    public override string Icon => Localizable.Images.CatalogToolIcon;

    /// <summary>
    /// Lists tables, cloud storage and file folders; database connections are left to
    /// GetDatabaseConnection. An empty catalog still succeeds with an empty array.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetDataSourcesAsync()
    {
        try
        {
            var artifacts = Host.ResourceCatalogAi.GetArtifacts();

            var dataSources = artifacts
                .Where(a => a.ArtifactType == CatalogArtifactType.DatabaseTable ||
                            a.ArtifactType == CatalogArtifactType.CloudStorage    ||
                            a.ArtifactType == CatalogArtifactType.FileFolder)
                .Select(a => new
                {
                    Type        = a.ArtifactType,
                    Name        = a.Name,
                    Path        = a.ArtifactPath,
                    Description = a.Description
                })
                .ToArray();

            return await Task.FromResult(new McpToolResponse { Success = true, Result = dataSources });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    [McpTool]
    public async Task<McpToolResponse> GetDatabaseConnection()
    {
        try
        {
            var artifacts = Host.ResourceCatalogAi.GetArtifacts();

            // keep only database connections
            var dbConnections = artifacts
                .Where(a => a.ArtifactType == CatalogArtifactType.DatabaseConnection)
                .Select(a => new
                {
                    Type = a.ArtifactType,
                    Name = a.Name,
                    Path = a.ArtifactPath,
                    Description = a.Description
                })
                .ToArray();

            // Unlike GetDataSourcesAsync, finding nothing here counts as a failure, so the agent
            // learns that no connection path exists to pass to the other tools.
            if (dbConnections.Length == 0)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "No database connections found in the resource catalog."
                };
            }

            return await Task.FromResult(new McpToolResponse { Success = true, Result = dbConnections });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// artifactPath must name a DatabaseConnection artifact; a path of any other type resolves to
    /// null and gives the catalog error. naturalLanguage is not checked, and a null value
    /// concatenates to just "=".
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> ConvertNaturalLanguageToSql(string artifactPath, string naturalLanguage)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(artifactPath))
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Artifact Path must be provided." };
            }

            DatabaseInfo dbInfo = GetDbInfoByArtifactPath(artifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Database connection information not available in resource catalog." };
            }

            string prompt = "=" + naturalLanguage;
            var dbInfoProvider = JaldaLinContext.GetDbProviderManager(Host);
            string sql = dbInfoProvider.ConvertFromNaturalLanguageToSql(dbInfo, prompt, false);
            // A null or empty result from the provider is reported as a failure, not as an empty
            // query.
            if (string.IsNullOrEmpty(sql))
            {
                return new McpToolResponse { Success = false, ErrorMessage = "SQL generation failed. Ensure the database connection and natural language input are valid." };
            }

            return await Task.FromResult(new McpToolResponse { Success = true, Result = sql });
        }
        catch (Exception ex)
        {
            // The exception message is prefixed so the agent can tell it came from SQL generation.
            return new McpToolResponse { Success = false, ErrorMessage = $"An unexpected error occurred during SQL generation: {ex.Message}" };
        }
    }

    [McpTool]
    public async Task<McpToolResponse> GetDatabaseTables(string artifactPath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(artifactPath))
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Artifact Path must be provided." };
            }

            DatabaseInfo dbInfo = GetDbInfoByArtifactPath(artifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Database connection information not available in resource catalog." };
            }

            // The provider's table list for this connection; a null or empty list is reported as
            // an error that names the path.
            var tables = dbInfo.GetProvider().GetTables(dbInfo);
            if (tables == null || !tables.Any())
            {
                return new McpToolResponse { Success = false, ErrorMessage = $"No tables found for ArtifactPath '{artifactPath}'." };
            }

            // format response similar to other MCP services (simple string join)
            var sb = new System.Text.StringBuilder();
            // Each entry starts with "\n" and AppendLine adds a line break, so entries are
            // separated by empty lines; tables Orders and Customers give "Tables:", an empty line,
            // "Orders", an empty line, "Customers".
            sb.AppendLine($"\nDatabase Provider: {EnumProcessor.GetName(dbInfo.DataProvider)}");
            sb.AppendLine($"\nDatabase: {dbInfo.Database}");
            sb.AppendLine($"\nSchema: {dbInfo.Schema}");
            sb.AppendLine("\nTables:");
            foreach (TableInfo table in tables)
            {
                sb.AppendLine($"\n{table.Name}");
            }

            return await Task.FromResult(new McpToolResponse { Success = true, Result = sb.ToString() });
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Lists the columns of the named tables under the same provider, database and schema header
    /// that GetDatabaseTables writes.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetDatabaseTableColumns(string artifactPath, string[] tables)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(artifactPath))
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Artifact Path must be provided." };
            }

            if (tables == null || tables.Length == 0)
            {
                return new McpToolResponse { Success = false, ErrorMessage = "At least one table name must be provided." };
            }

            DatabaseInfo dbInfo = GetDbInfoByArtifactPath(artifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse { Success = false, ErrorMessage = "Database connection information not available in resource catalog." };
            }           

            var allTables = dbInfo.GetProvider().GetTables(dbInfo);
            // Names are compared with exact, case-sensitive equality, and names the provider does
            // not know are dropped without notice; ["Orders","Nope"] returns only Orders, and only
            // when none match is it an error.
            var filteredTables = allTables.Where(t => tables.Contains(t.Name)).ToList();
            
            if (!filteredTables.Any())
            {
                return new McpToolResponse { Success = false, ErrorMessage = $"None of the specified tables were found in the database." };
            }

            // format response with table names and column information
            var sb = new System.Text.StringBuilder();

            sb.AppendLine($"\nDatabase Provider: {EnumProcessor.GetName(dbInfo.DataProvider)}");
            sb.AppendLine($"\nDatabase: {dbInfo.Database}");
            sb.AppendLine($"\nSchema: {dbInfo.Schema}");

            
            foreach (var table in filteredTables)
            {
                sb.AppendLine($"\nTable: {table.Name}");

                // The provider is called once per matched table to get its columns, so the cost
                // grows with the number of tables asked for.
                var tableSchema = dbInfo.GetProvider().GetTableSchema(table, dbInfo);
                sb.AppendLine("\nColumns:");

                foreach (TableColumn col in tableSchema.Columns)
                {
                    sb.AppendLine($"\n{col.Name}");
                }
            }

            return new McpToolResponse { Success = true, Result = sb.ToString() };
        }
        catch (Exception ex)
        {
            return new McpToolResponse { Success = false, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Returns null when no artifact exists at the path or the artifact is not a
    /// DatabaseConnection; otherwise it loads the artifact's shared action and reads the
    /// DatabaseInfo from its item data. Every caller treats null as "not available in resource
    /// catalog".
    /// </summary>
    private DatabaseInfo GetDbInfoByArtifactPath(string artifactPath)
    {
        // A new persister is created on each call, bound to the current Host.
        var _persister = new ResourceCatalogArtifactPersister(Host);
        var artifact = _persister.GetArtifactByArtifactPath(artifactPath);
        DatabaseInfo dbInfo = null;
        if (artifact != null)
        {
            if (artifact.ArtifactType == CatalogArtifactType.DatabaseConnection)
            {
                SharedAction dbConnectionAction = CatalogSharedSourceHelpers.LoadSharedAction(artifact, Host);
                dbInfo = dbConnectionAction.ItemData.GetDatabaseInfo();
            }
        }
        return dbInfo;
    }
}
}

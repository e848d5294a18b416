/*
 * Defines tool services that share the IMcpService identity (name, category and icon) plus a
 * reflection hook, together with enums for aggregation and time grouping. The catalog, utility and
 * report-generation interfaces return Task<McpToolResponse> from every operation, so a caller
 * handles results the same way whichever service it calls.
 */
using System.Reflection;
using System.Text.Json.Serialization;

namespace Selmerel.Core.AI.MCP.Services;

/// <summary>
/// JsonStringEnumConverter writes members by name, so Average is serialized as "Average" rather
/// than 2. Renaming a member changes the JSON, but reordering members does not.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum AggregateFunction { None, Sum, Average, Count, Min, Max, GroupBy,
    First }
public interface IMcpCatalogService : IMcpService
{
    Task<McpToolResponse> GetDataSourcesAsync();
    Task<McpToolResponse> GetDatabaseConnection();
    Task<McpToolResponse> ConvertNaturalLanguageToSql(string connectionName, string naturalLanguage);
    Task<McpToolResponse> GetDatabaseTables(string connectionName);
    Task<McpToolResponse> GetDatabaseTableColumns(string connectionName, string[] tables);
}

public interface IMcpService
{
    string ServiceName { get; }
    string Category { get; }
    string Icon { get; }

    /// <summary>
    /// Returns MethodInfo objects, so a caller can enumerate a service's operations through
    /// reflection instead of through the typed members of the derived interfaces.
    /// </summary>
    MethodInfo[] GetMethods();
}

public interface IMcpUtilityService : IMcpService
{
    Task<McpToolResponse> SendOutputToUser(string message);
    Task<McpToolResponse> GetUserInput(string message);
    Task<McpToolResponse> GetAvailableLlms();
    Task<McpToolResponse> SendLlmRequest(string llmName, string prompt);
}

public interface IReportGeneration : IMcpService
{
    Task<McpToolResponse> CreateListReport(CreateListReportRequest request);
    Task<McpToolResponse> CreateCrossTabReport(CreateCrossTabReportRequest request);
    Task<McpToolResponse> CreateSummaryReport(CreateSummaryReportRequest request);
    Task<McpToolResponse> CreateLineChart(CreateLineChartRequest request);
    Task<McpToolResponse> CreateBarChart(CreateBarChartRequest request);
    Task<McpToolResponse> CreatePieChart(CreatePieChartRequest request);
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum TimeUnit { Year, Quarter, Month, Week, Day, Hour, Minute, Second }

/*
 * MCP tools that turn a database query into a list, cross-tab or summary report, or into a line,
 * bar or pie chart, and have it rendered for the user. Each tool resolves connection info from a
 * resource-catalog artifact path and runs the request's query. It shapes the result, wraps it in
 * an AiAgentReport or AiAgentGraph stamped with the session's client, job and session ids, and
 * hands it with DashboardItemMetadata to an AI communication manager. Session and Host must both
 * be set first. Failures, thrown or checked, come back as McpToolResponse with Success false.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer.Server.Chat;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataContracts.Interfaces;

namespace Selmerel.DataTransfer;

public class McpVisualizationService : McpServiceServer, IReportGeneration, IMcpInternalSessionService
{
    /// <summary>
    /// Read at the start of every tool; if it is unset, the first access throws and the caller gets
    /// a generation error response.
    /// </summary>
    public AiAgentSession Session { get; set; }
    public override string ServiceName => "Visualization";

    public override string Category => "Visualization";

    /// <summary>
    /// The list report hands the whole query result to the builder together with the request,
    /// whereas cross-tab and summary reports use only the first table.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreateListReport(CreateListReportRequest request)
    {
        try
        {
            // Reading the client id first means a missing Session or Context fails before any
            // database work.
            var clientId = Session.Context.ClientId;
            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            var dataBuilder = new ReportDataBuilder();
            // The executor is built before the null check below, but no query runs until dbInfo is
            // known to be present.
            var queryExecutor = new ReportQueryExecutor(dbInfo);
            ReportData reportData = null;

            // Null covers both a missing artifact and an artifact that is not a shared action.
            if (dbInfo == null)
            {
                return new McpToolResponse
                
                {
                    Success      = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }

            // The query text comes straight from the request and runs against the resolved
            // database.
            var data = queryExecutor.Execute(request.Query);
            reportData = dataBuilder.BuildListReportData(data, request);
                
            // The ids tie the rendered report to this client, agent job and session.
            var aiReport = new AiAgentReport
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                ReportType = ReportType.List,
                Data = reportData
            };

            // The metadata pairs the report kind with the original request object.
            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.List,
                Request = request
            };

            // The manager is looked up only after the query has run, so a missing manager still
            // costs a full query.
            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            // Any failure while rendering is caught below and prefixed with "Report generation
            // error: ".
            await comms.RenderReports(aiReport, metadata);

            // This text goes back to the agent as the tool result.
            var response = new McpToolResponse
            {
                Success = true,
                Result  = "List Report successfully shown to user."
            };
            return response;
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success      = false,
                ErrorMessage = "Report generation error: " + e.Message
            };
        }
    }

    /// <summary>
    /// Same flow as the list report, except that ReportDataProcessor first turns the rows into
    /// cross-tab records according to the request, and the generic BuildReportData packages them.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreateCrossTabReport(CreateCrossTabReportRequest request)
    {
        try
        {
            var clientId = Session.Context.ClientId;
            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            var dataBuilder = new ReportDataBuilder();
            var queryExecutor = new ReportQueryExecutor(dbInfo);
            // ReportDataProcessor is needed only by the cross-tab and summary reports, which
            // reshape the table before BuildReportData.
            var processor = new ReportDataProcessor();
            ReportData reportData = null;

            if (dbInfo == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }

            var data = queryExecutor.Execute(request.Query);
            // Only the first table of the result is used; a result with no tables throws here and
            // becomes an error response.
            var dataTable = data.Tables[0];
            var recordList = processor.BuildCrossTabRecords(dataTable, request);
            reportData = dataBuilder.BuildReportData(recordList);

            // The report type here and the request type in the metadata are both set to the
            // cross-tab values.
            var aiReport = new AiAgentReport
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                ReportType = ReportType.CrossTab,
                Data = reportData
            };

            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.CrossTab,
                Request = request
            };

            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            await comms.RenderReports(aiReport, metadata);

            var response = new McpToolResponse
            {
                Success = true,
                Result = "Cross Tab Report successfully shown to user."
            };
            return response;
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = "Report generation error: " + e.Message
            };
        }
    }

    /// <summary>
    /// Same flow as the cross-tab report, with summary records built from the first result table.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreateSummaryReport(CreateSummaryReportRequest request)
    {
        try
        {
            var clientId = Session.Context.ClientId;
            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            var dataBuilder = new ReportDataBuilder();
            var queryExecutor = new ReportQueryExecutor(dbInfo);
            var processor = new ReportDataProcessor();
            ReportData reportData = null;

            if (dbInfo == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }

            var data = queryExecutor.Execute(request.Query);
            var dataTable = data.Tables[0];
            // The processor builds the records from the request's settings; BuildReportData then
            // packages them just as for cross-tab.
            var recordList = processor.BuildSummaryRecords(dataTable, request);
            reportData = dataBuilder.BuildReportData(recordList);

            var aiReport = new AiAgentReport
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                ReportType = ReportType.Summary,
                Data = reportData
            };

            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.Summary,
                Request = request
            };

            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            await comms.RenderReports(aiReport, metadata);

            var response = new McpToolResponse
            {
                Success = true,
                Result = "Summary Report successfully shown to user."
            };
            return response;
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = "Report generation error: " + e.Message
            };
        }
    }

    /// <summary>
    /// Charts check dbInfo before creating the executor, and render through RenderGraph instead of
    /// RenderReports.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreateLineChart(CreateLineChartRequest request)

    {
        try
        {
            var clientId = Session.Context.ClientId;

            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }

            var queryExecutor = new ReportQueryExecutor(dbInfo);
            var graphBuilder = new ReportDataBuilder();
            GraphData graph = null;

            var data = queryExecutor.Execute(request.Query);
            // Line charts take one x-axis field, several y-axis fields and a series field, all
            // passed unchanged from the request.
            graph = graphBuilder.BuildLineChartGraphData(data,
                                           request.XAxisField,
                                           request.YAxisFields,
                                           request.SeriesField);

            // Unlike the bar chart, the line chart result is not checked for an empty point list
            // before rendering.
            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.Line,
                Request = request
            };

            // The graph is stamped with the same session ids as the reports.
            var aiGraph = new AiAgentGraph
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                GraphType = GraphType.Line,
                Data = graph
            };

            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            await comms.RenderGraph(aiGraph, metadata);

            return new McpToolResponse
            {
                Success = true,
                Result = "Line Chart successfully shown to user."
            };
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = "Line Chart generation error: " + e.Message
            };
        }
    }

    /// <summary>
    /// Bar charts use one category field and one value field, optionally split by the request's
    /// series field.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreateBarChart(CreateBarChartRequest request)
    {
        
        try
        {
            var clientId = Session.Context.ClientId;
            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }
            var queryExecutor = new ReportQueryExecutor(dbInfo);
            var graphBuilder = new ReportDataBuilder();
            GraphData graph = null;

            var data = queryExecutor.Execute(request.Query);
            graph = graphBuilder.BuildGraphData(data,
                                    request.CategoryField,
                                    request.ValueField,
                                    request.SeriesField);
            
            // An empty but non-null point list is treated as failure, and the builder's Text
            // becomes the error message; a null list passes on to rendering.
            if (graph.DataPoints != null && graph.DataPoints.Count == 0)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = graph.Text
                };
            }

            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.Bar,
                Request = request
            };

            var aiGraph = new AiAgentGraph
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                GraphType = GraphType.Bar,
                Data = graph
            };

            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            // Reaching this point means the graph has points or a null point list.
            await comms.RenderGraph(aiGraph, metadata);

            return new McpToolResponse
            {
                Success = true,
                Result = "Bar Chart successfully shown to user."
            };
        }
        catch (Exception e)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = "Bar Chart generation error: " + e.Message
            };
        }
    }


    /// <summary>
    /// Pie charts reuse the bar-chart builder with no series field, so there is one value per
    /// category. Unlike bar charts, an empty point list is not rejected.
    /// </summary>
    [McpTool(false, true)]
    public async Task<McpToolResponse> CreatePieChart(CreatePieChartRequest request)
    {
        try
        {
            var clientId = Session.Context.ClientId;
            var dbInfo = GetDbInfoByArtifactPath(request.ArtifactPath);
            if (dbInfo == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Database connection information not available in resource catalog"
                };
            }
            var queryExecutor = new ReportQueryExecutor(dbInfo);
            var graphBuilder = new ReportDataBuilder();
            GraphData graph = null;

            var data = queryExecutor.Execute(request.Query);
            graph = graphBuilder.BuildGraphData(data,
                request.CategoryField,
                request.ValueField,
                null);

            var metadata = new DashboardItemMetadata
            {
                ReportRequestType = ReportRequestType.Pie,
                Request = request
            };

            var aiGraph = new AiAgentGraph
            {
                ClientId = clientId,
                AiAgentJobId = Session.AgentJobId,
                SessionId = Session.SessionId,
                GraphType = GraphType.Pie,
                Data = graph
            };

            var comms = GetAiCommunicationManager();
            if (comms == null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Unable to proceed: the communication service is currently unavailable."
                };
            }
            await comms.RenderGraph(aiGraph, metadata);

            return new McpToolResponse
            {
                Success = true,
                Result = "Pie Chart successfully shown to user."
            };
        }
        catch (Exception e)
        {
            // Errors carry a chart-specific prefix, here "Pie Chart generation error: ".
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = "Pie Chart generation error: " + e.Message
            };
        }
    }

    /// <summary>
    /// Creates a persister on the host for each call. Only SharedAction artifacts yield database
    /// info, taken from the loaded shared action's item data. Every other artifact type, like a
    /// missing artifact, gives null, which the tools report as missing connection information.
    /// </summary>
    private DatabaseInfo GetDbInfoByArtifactPath(string artifactPath)
    {
        var artifactPersister = new ResourceCatalogArtifactPersister(Host);
        var artifact = artifactPersister.GetArtifactByArtifactPath(artifactPath);
        if (artifact == null) return null;

        if (artifact.ArtifactType == CatalogArtifactType.SharedAction)
        {
            var sharedAction = CatalogSharedSourceHelpers.LoadSharedAction(artifact, Host);
            return sharedAction.ItemData.GetDatabaseInfo();
        }

        return null;
    }

    /// <summary>
    /// Prefers the host's manager and falls back to the one on the tenant's context instance. The
    /// tenant instance is looked up even when the host already has a manager. Null is returned when
    /// the host has no manager and the tenant has no instance, or when that instance's own manager
    /// is null.
    /// </summary>
    private IAiCommunicationManager GetAiCommunicationManager()
    {
        // The tenant is identified by TenantContext.TenantName.
        var tenantClient = JaldaLinContext.GetInstance(TenantContext.TenantName);
        var comms = Host.AiCommunicationManager;
        if (comms == null)
        {
            if (tenantClient == null)
            {
                return null;
            }

            comms = tenantClient.AiCommunicationManager;
        }

        return comms;
    }
}

/*
 * Data contracts for chat bots and the AI agent. Bot and web messages carry client, session and
 * conversation ids, and agent results come back either as a graph of keyed point series or as a
 * report of columns and rows. DashboardItemMetadata routes its request through a custom
 * System.Text.Json converter.
 */
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Transfer.AiAgent;
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts.Chat;

public class BotDTO
{
    public Guid ClientId { get; set; }
    public string ConversationId { get; set; }
    public string Message { get; set; }
    public string AppId { get; set; }
    public Guid SessionId { get; set; }
    public string ArtifactPath { get; set; }
    public string UserId { get; set; }
    public string ServiceUrl { get; set; }
    public string RecipientId { get; set; }
    public BotChannel Channel { get; set; }
}

public class BotAssistantDTO
{
    public string ArtifactPath { get; set; } = string.Empty;
    public string AppId { get; set; } = string.Empty;
    public BotType BotType { get; set; }
    public BotChannelEnum BotChannel { get; set; }
}

public class WebMessageDTO
{
    public Guid MessageId { get; set; }
    public long AiAgentJobId { get; set; }
    public Guid SessionId { get; set; }
    /// <summary>
    /// Defaults to the name of the Text content type as a string, so unset messages carry that
    /// name.
    /// </summary>
    public string ContentType { get; set; } = AiMessageContentType.Text.ToString();
    public string Payload { get; set; }
    public bool IsHandshake { get; set; }
    public Guid ClientId { get; set; }
}

public class DashboardItemMetadata
{
    /// <summary>
    /// BaseReportRequest is read and written through BaseReportRequestConverter when
    /// System.Text.Json serializes this type.
    /// </summary>
    [JsonConverter(typeof(BaseReportRequestConverter))]
    public BaseReportRequest Request { get; set; }
    public ReportRequestType ReportRequestType { get; set;}
}

/// <summary>
/// Graph and report results both implement IAiAgentReportResult and carry the same client, job and
/// session ids; they differ only in their kind and data.
/// </summary>
public class AiAgentGraph : IAiAgentReportResult
{
    public Guid ClientId { get; set; }
    public long AiAgentJobId { get; set; }
    public Guid SessionId { get; set; }
    public GraphType GraphType { get; set; }
    public GraphData Data { get; set; }
}

public class AiAgentReport : IAiAgentReportResult
{
    public Guid ClientId { get; set; }
    public long AiAgentJobId { get; set; }
    public Guid SessionId { get; set; }
    public ReportType ReportType { get; set; }
    public ReportData Data { get; set; }
}

public class AiAgentReportMessage
{
    public ReportRequestType ReportRequestType { get; set; }
    public GraphData GraphData { get; set; }
    public ReportData ReportData { get; set; }
}

public class GraphDataPoint
{
    public double Yvalue { get; set; }
    /// <summary>
    /// X is typed object, so a point can carry any value on that axis, while Y is always a double.
    /// </summary>
    public object Xvalue { get; set; }
}

public class GraphData
{
    /// <summary>
    /// Each key maps to its own list of points.
    /// </summary>
    public Dictionary<string, List<GraphDataPoint>> DataPoints { get; set; }
    public string Text { get; set; }
}

public class ReportData
{
    public IList<string> Columns { get; set; }
    /// <summary>
    /// Each row maps column names to values.
    /// </summary>
    public IList<IDictionary<string, object>> Rows { get; set; }
}

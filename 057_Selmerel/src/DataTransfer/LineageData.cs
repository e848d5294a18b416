/*
 * Holds the shape of a lineage graph as sent to a client. A GraphViewDTO collects node and edge
 * DTOs, and each edge names its two ends with Source and Target strings plus handle strings. Node
 * DTOs carry an action's path, template type, id, columns and per-column expressions.
 * LineageGraphNode pairs a LineageItem with a display name and its expression list. Every property
 * except LineageJobDTO's starts non-null, as an empty string or an empty list.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class GraphViewDTO
{
    public List<LineageGraphNodeDTO> Nodes { get; set; } = new List<LineageGraphNodeDTO>();

    public List<LineageGraphEdgeDTO> Edges { get; set; } = new List<LineageGraphEdgeDTO>();
}

public class LineageGraphEdgeDTO
{
    public string Source { get; set; } = string.Empty;

    public string Target { get; set; } = string.Empty;

    public string SourceHandle { get; set; } = string.Empty;

    public string TargetHandle { get; set; } = string.Empty;
}

public class LineageGraphNode
{
    public string Name { get; set; }

    public LineageItem Node { get; set; }

    public List<string> Expressions { get; set; } = new List<string>();

    public LineageGraphNode(LineageItem node, string name)
    {
        Node = node;
        Name = name;
    }
}

public class LineageGraphNodeDTO
{
    public string Name { get; set; } = string.Empty;

    public string Type { get; set; } = string.Empty;

    public string DocumentPath { get; set; } = string.Empty;

    public string ActionPath { get; set; } = string.Empty;
    public string TemplateType { get; set; } = string.Empty;
    /// <summary>
    /// Stays Guid.Empty when no action id is assigned.
    /// </summary>
    public Guid ActionId { get; set; } = Guid.Empty;

    public List<LineageColumnExpression> Expressions { get; set; } = new List<LineageColumnExpression>();

    public List<string>  Columns { get; set; } = new List<string>();
}

public class LineageColumnExpression
{
    public string ColumnName { get; set; } = string.Empty;

    public List<string> Expressions { get; set; } = new List<string>();
}

public class LineageJobDTO
{
    public string? JobId { get; set; }

    public string? JobName { get; set; }
}

/*
 * Return shapes for lineage requests: the graph, grid rows and root path of a view, and the
 * lineage servers together with the graph's last update time.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class LineageVisualizer
{
    public GraphViewDTO Graph { get; set; } = new GraphViewDTO();

    public List<GridViewDTO> Grid { get; set; } = new List<GridViewDTO>();

    public string RootPath { get; set; } = string.Empty;
}


public class LineageServerAndLastRunDTO
{
    public DateTime? LastRun { get; set; } 

    public List<LineageServerInfo> ServerInfo { get; set; } = new List<LineageServerInfo>();
}

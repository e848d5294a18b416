namespace Selmerel.DataTransfer;

/// <summary>
/// Interface for managing lineage data.   
/// </summary>
public interface ILineageManager
{ 
    /// <summary>
    /// Both flags false leaves nothing to show; both true matches LineageGraphMode.Both.
    /// </summary>
    LineageVisualizer GetGraphAndGrid(bool showLineage, bool showImpact);
}

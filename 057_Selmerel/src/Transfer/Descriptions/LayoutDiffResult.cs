namespace Selmerel.Transfer.Descriptions;

/// <summary>
/// Represents layout differences (implemented changes) from a description-driven action
/// </summary>
public class LayoutDiffResult
{
    /// <summary>
    /// Source field to target field mappings that were implemented
    /// </summary>
    public string[] Mappings { get; set; }

    /// <summary>
    /// Source fields that were NOT mapped (candidates for new derived fields)
    /// </summary>
    public string[] UnmappedSourceFields { get; set; }

    /// <summary>
    /// New target fields that were created for these mappings (if any)
    /// </summary>
    public string[] NewTargetFields { get; set; }
}

/// <summary>
/// Represents the full resulting layout of an action plus implemented changes
/// </summary>
public class ActionLayoutDescription
{
    /// <summary>
    /// Name of the action (transform/dataflow) that was executed
    /// </summary>
    public string ActionName { get; set; }

    /// <summary>
    /// Type of action (e.g., "Transform", "DataFlow")
    /// </summary>
    public string ActionType { get; set; }

    /// <summary>
    /// Human-readable description of the complete resulting layout
    /// </summary>
    public string FullLayout { get; set; }

    /// <summary>
    /// Human-readable description of the changes actually implemented (diff)
    /// </summary>
    public string DiffDescription { get; set; }
}

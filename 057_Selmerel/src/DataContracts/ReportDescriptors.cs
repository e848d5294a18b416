namespace Selmerel.DataContracts;

/// <summary>
/// Snapshot of report state for the assistant. The region counts and paths are plain values, and
/// nothing here checks that they agree.
/// </summary>
public record ReportModelStateDescriptor
{
    /// <summary>
    /// When false, the other members may be unset.
    /// </summary>
    public bool IsDocumentLoaded { get; set; }
    public string ModelStatus { get; set; }
    public int DocumentLineCount { get; set; }
    public int TotalRegions { get; set; }
    public int TotalFields { get; set; }
    public int TabularRegions { get; set; }
    public int KeyValueRegions { get; set; }
    /// <summary>
    /// Paths of regions that have no fields yet. Null unless filled.
    /// </summary>
    public string[] EmptyRegionPaths { get; set; }
    public string[] AllRegionPaths { get; set; }
    public string CurrentRegionPath { get; set; }
    public ReportOptionsDescriptor ReportOptions { get; set; }
    /// <summary>
    /// Next steps offered to the assistant, and null unless set.
    /// </summary>
    public string[] SuggestedActions { get; set; }
}


/// <summary>
/// Lightweight descriptor containing current region and report options information
/// </summary>
public record ReportInfoDescriptor
{
    /// <summary>
    /// Path identifier for the current active report region
    /// </summary>
    public string CurrentRegionPath { get; set; }
    
    /// <summary>
    /// Current report layout options and configuration
    /// </summary>
    public ReportOptionsDescriptor Options { get; set; }
    
    /// <summary>
    /// Detailed information about the current report region
    /// </summary>
    public ReportRegionDescriptor Region { get; set; }
}

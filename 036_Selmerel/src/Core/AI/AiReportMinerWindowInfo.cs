namespace Selmerel.Core.AI;

/// <summary>
/// Contains information about a report miner window in the Selmerel Data Integrator IDE.
/// </summary>
public class AiReportMinerWindowInfo : AiDocumentWindowInfo
{
    /// <summary>
    /// The path to the document model.
    /// </summary>
    public string DocumentPath { get; set; }
    
    /// <summary>
    /// The entire document text.
    /// </summary>
    public string DocumentText { get; set; }

    /// <summary>
    /// The lines of the document text.
    /// </summary>
    public string[] DocumentLines { get; set; } = [];
    
    /// <summary>
    /// The first visible line in the report miner.
    /// </summary>
    public int FirstVisibleLine { get; set; }
    
    /// <summary>
    /// The last visible line in the report miner.
    /// </summary>
    public int LastVisibleLine { get; set; }

    /// <summary>
    /// Indicates the selected line in the report miner.
    /// </summary>
    public int SelectedLineStart { get; set; }
    
    /// <summary>
    /// Indicates the selected line in the report miner.
    /// </summary>
    public int SelectedLineEnd { get; set; }
    
    /// <summary>
    /// The top level region in the report miner.
    /// </summary>
    public AiReportRegion TopRegion { get; set; }= new AiReportRegion();
}

public class AiReportRegion
{
    /// <summary>
    /// The name of the region.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Specifies whether the region is the current region.
    /// </summary>
    public bool IsCurrentRegion { get; set; }

    /// <summary>
    /// Specifies whether the region is a collection region.
    /// </summary>
    public bool IsCollectionRegion { get; set; }

    /// <summary>
    /// Specifies whether the region is a table region.
    /// </summary>
    public bool IsTableRegion { get; set; }

    /// <summary>
    /// The number of lines in the region.
    /// </summary>
    public int LineCount { get; set; }

    /// <summary>
    /// The pattern text in the pattern.
    /// </summary>
    public string PatternText { get; set; }
    
    /// <summary>
    /// The end type of the region.
    /// </summary>
    public string RegionEndType { get; set; }

    /// <summary>
    /// Collection of subregions in this region.
    /// </summary>
    public List<AiReportRegion> Regions { get; set; } = [];
    
    /// <summary>
    /// Collection of fields in the region.
    /// </summary>
    public List<AiReportField> Fields { get; set; } = [];
}

public class AiReportField
{
    /// <summary>
    /// The name of the field.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The data type of the field.
    /// </summary>
    public string DataType { get; set; }
    
    /// <summary>
    /// The value of the field.
    /// </summary>
    public string Value { get; set; }
    
    /// <summary>
    /// Specifies whether the field is selected/highlighted or not.
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// The start column/character position of the field's highlighted area.
    /// </summary>
    public int StartColumn { get; set; }
    
    /// <summary>
    /// The end column/character position of the field's highlighted area.
    /// </summary>
    public long EndColumn { get; set; }
    
    /// <summary>
    /// The start row the field's highlighted area.
    /// </summary>
    public int StartRow { get; set; }
    
    /// <summary>
    /// The end row the field's highlighted area.
    /// </summary>
    public int EndRow { get; set; }
    
    /// <summary>
    /// The end type of the field's corresponding region.
    /// </summary>
    public string EndType { get; set; }
    
    /// <summary>
    /// If the field ends on a string, specifies the string.
    /// </summary>
    public string FollowsString { get; set; }

    /// <summary>
    /// If the field ends on a string, specifies the string.
    /// </summary>
    public string PrecedesString { get; set; }
    
    /// <summary>
    /// Specifies whether the field is the current field (the one the user is working on in the report miner).
    /// </summary>
    public bool IsCurrentField { get; set; }
}

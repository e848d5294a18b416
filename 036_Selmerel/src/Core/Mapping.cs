/*
 * Describes a mapping from source file types to a target flow for one entity, with the mapping
 * text, XML data and per-column lookup tables.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

[PersistableTable]
public class Mapping : PersistableBase
{
    public FileType SourceFileTypes { get; set; }
    public long TargetFlowId { get; set; }
    public string MappingText{ get; set; }
    public bool IsActive { get; set; }
    public long EntityId { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public string XmlData { get; set; }
    
    /// <summary>
    /// Each entry lists the source-to-target value pairs for one target column; the list starts
    /// empty rather than null.
    /// </summary>
    public List<MappingLookupTable> LookupTableMappings = new List<MappingLookupTable>();
}

/// <summary>
/// Ties one target column to the value substitutions that apply to it.
/// </summary>
public class MappingLookupTable
{
    public string TargetColumn { get; set; }
    public List<MappingLookupPair> LookupPairs = new List<MappingLookupPair>();
}

public class MappingLookupPair
{
    public string SourceValue { get; set; }
    public string TargetValue { get; set; }
}

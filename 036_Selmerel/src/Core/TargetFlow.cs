/*
 * Describes a target flow owned by a user, holding flow text and XML data and listing lookup
 * tables that give each target field its allowed codes.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

[PersistableTable]
public class TargetFlow : PersistableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public string FlowText { get; set; }
    public bool IsActive { get; set; }
    
    /// <summary>
    /// This id and SourceFileTypes carry the ignore attribute, unlike the other properties.
    /// </summary>
    [PersistableColumnIgnore]
    public long SubmissionProcessId { get; set; }
    public long UserId { get; set; }
    
    [PersistableColumnIgnore]
    public FileType SourceFileTypes { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public string XmlData { get; set; }
    public List<LookupTable> LookupTables = new List<LookupTable>();
}

public class LookupTargetField()
{
    public string Code { get; set; }
    public string Description { get; set; }
}

/// <summary>
/// Maps one target field to its list of code and description pairs, which starts empty.
/// </summary>
public class LookupTable()
{
    public string TargetField { get; set; }
    public List<LookupTargetField> TargetValues = new List<LookupTargetField>();
}

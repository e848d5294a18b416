/*
 * Defines a file submission by a user against a mapping, the actions recorded for it, and the
 * status and operation descriptors an entity uses. SubmissionFilter carries query criteria whose
 * attributes tie each property to a column and comparison operator.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

[PersistableTable]
public class Submission : PersistableBase
{
    public FileType FileType { get; set; }
    public string FileName { get; set; }
    public long UserId { get; set; }
    public long MappingId { get; set; }
    
    /// <summary>
    /// Length is capped at 15, so status codes must fit within that.
    /// </summary>
    [PersistableColumn(Length = 15)]
    public string Status { get; set; }
    public DateTime LastActionDtTm { get; set; }
    /// <summary>
    /// A public field starting as an empty list; each action links back through SubmissionId.
    /// </summary>
    public List<SubmissionAction> Actions = new List<SubmissionAction>();
}

[PersistableTable]
public class SubmissionAction : PersistableBase
{
    public long SubmissionId { get; set; }
    public string FilePath { get; set; }
		
    public string Action { get; set; }
		
    public string Errors { get; set; }

    public string OutputFile { get; set; }

    public string Status { get; set; }
}

/// <summary>
/// A parameterless primary constructor, so this behaves like a plain class with settable
/// properties.
/// </summary>
public class UserOperation ()
{
    public string Operation { get; set; }
    public string Description { get; set; }
}

/// <summary>
/// UserOperationsAllowed holds operation names, presumably matching UserOperation.Operation values,
/// and starts empty.
/// </summary>
public class SubmissionStatus()
{
    
    public string Status { get; set; }
    public string Description { get; set; }
    public List<string> UserOperationsAllowed { get; set; } = new List<string>();
}

public class SubmissionFilter: PersistableFilterBase
{
    /// <summary>
    /// Maps to the Id column with greater-than, so it selects only submissions whose id exceeds
    /// this value.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "Id",Operator = FilterOperator.GreaterThan )]
    public long SubmissionId { get; set; }
    public long UserId { get; set; }
    public long EntityId { get; set; }
    /// <summary>
    /// FromDate uses greater-than, making the lower bound exclusive, while ToDate uses
    /// less-than-or-equal, making the upper bound inclusive.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.GreaterThan)]
    public DateTime? FromDate { get; set; }
    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.LessThanEqual)]
    public DateTime? ToDate { get; set; }
    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.DateRange)]
    public DateRangeType DataRange { get; set; }
    /// <summary>
    /// Matches the Status column against every code in the list; the list starts empty rather than
    /// null.
    /// </summary>
    [PersistableColumn(ColumnName = "Status")]
    [PersistableFilterColumn( Operator = FilterOperator.InList)]
    public List<string> StatusCodes = new();
}

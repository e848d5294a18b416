namespace Selmerel.FullTextSearch;

/// <summary>
/// Kinds of rows in the full-text index; the Type column holds a member's name ("FlowDocument" for
/// a file's own row, "Field" for a field row).
/// </summary>
public enum ObjectTreeSearchType
{
    FlowDocument,
    Field
}

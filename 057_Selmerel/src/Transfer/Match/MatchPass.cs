/*
 * Defines a named match pass by its engine fields and minimum score; GetFieldNames lists those
 * fields in order.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Match;

public class MatchPassItem
{
    public string FieldName { get; set; }
}

public class MatchPass : NamedBase
{
    public readonly List<MatchPassItem> EngineFieldNames = new();
    public int MinScore { get; set; }

    public List<string> GetFieldNames() => EngineFieldNames.Select(item => item.FieldName).ToList();
}

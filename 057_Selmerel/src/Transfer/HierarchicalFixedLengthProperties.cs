/*
 * Hierarchical fixed-length node values: match value, its start index, case sensitivity.
 */
namespace Selmerel.Transfer;

public class HierarchicalFixedLengthProperties : NodeLevelValuesBase
{
    public bool IsCaseSensitive { get; set; }
    public string MatchValue { get; set; }
    public int MatchStartIndex { get; set; }
}

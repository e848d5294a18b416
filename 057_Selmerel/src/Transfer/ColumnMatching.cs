/*
 * Ways to match columns: exact match, by header, by sequence, or smart map with a synonym
 * dictionary.
 */
namespace Selmerel.Transfer;

public enum ColumnMatching
{
    ExactMatch, 
    UseFieldHeaders,
    UseFieldSequence,
    UseSmartMapWithSynonymDictionary,
}

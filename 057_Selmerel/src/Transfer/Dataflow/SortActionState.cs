/*
 * Settable options for a sort step. SortFields starts empty rather than null.
 */
namespace Selmerel.Transfer.Dataflow;

public class SortActionState
{
    public string SortFields { get; set; } = string.Empty;
    public bool IsCaseSensitive { get; set; }
    public bool IsNullHighest { get; set; }
    public bool DistinctValuesOnly { get; set; }
    public bool UseInMemorySort { get; set; }
}

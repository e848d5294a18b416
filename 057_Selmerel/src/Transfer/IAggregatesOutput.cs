namespace Selmerel.Transfer;

/// <summary>
/// Marks a processor that holds its output records and releases them together at end of input.
/// </summary>
internal interface IAggregatesOutput
{
}

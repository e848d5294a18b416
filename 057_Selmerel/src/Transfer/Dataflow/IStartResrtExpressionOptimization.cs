/*
 * Internal interface exposing an action name, plus the pagination pattern choices None, Link and
 * StartAndCount.
 */
namespace Selmerel.Transfer.Dataflow;

internal interface IStartRestExpressionOptimization
{
    string ActionName { get; }
}

public enum PaginationPattern
{
    None,
    Link,
    StartAndCount
}

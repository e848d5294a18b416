/*
 * Query filter for persisted items: a where clause, ordering, a start offset and a maximum count.
 */
namespace Selmerel.Core;

public interface IPersistableFilter
{
    string WhereClause { get; }
    List<OrderBy> OrderByList { get; }
    int StartAt { get; }
    int MaxItems { get; }
}

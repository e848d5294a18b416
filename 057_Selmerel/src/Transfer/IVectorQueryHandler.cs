/*
 * Applies a vector search field and its options to an SQL query.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IVectorQueryHandler
    {
        void HandleQuery(SqlQuery sql, VectorSearchField vectorField, VectorSearchOptions searchOptions);
    }
}

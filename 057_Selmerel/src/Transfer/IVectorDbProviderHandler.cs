/*
 * Prepares a vector search environment and adjusts SQL for a search field.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IVectorDbProviderHandler
    {
        void SetupSearchEnvironment();

        string AdjustSearchQuery(VectorSearchField currentField, string sql);
    }
}

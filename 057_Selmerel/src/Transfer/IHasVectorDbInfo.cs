/*
 * Carries settable vector database info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasVectorDbInfo
    {
        VectorDatabaseInfo VectorDatabaseInfo { get; set; }
    }
}

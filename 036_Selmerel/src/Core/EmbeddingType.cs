/*
 * Names the storage formats an embedding value can take.
 */
namespace Selmerel.Core;

public enum EmbeddingType
{
    Vector,
    SparseVector,
    VectorVec16,
    BVector,
    ByteArray

}

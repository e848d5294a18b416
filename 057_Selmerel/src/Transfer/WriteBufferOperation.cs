/*
 * Internal buffered write operations; Insert is the zero default.
 */
namespace Selmerel.Transfer
{
    internal enum WriteBufferOperation
    {
        Insert,
        Upsert,
        Delete
    }
}

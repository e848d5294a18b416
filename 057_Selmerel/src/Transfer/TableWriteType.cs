/*
 * Table write methods; Bulk is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum TableWriteType
    {
        Bulk,
        Array,
        Single,
        SQLLoader
    }
}

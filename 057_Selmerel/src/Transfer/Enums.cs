/*
 * Where a REST field is placed, in the body or a header, and which pagination pattern is used,
 * with None for no pagination.
 */
namespace Selmerel.Transfer
{
    public enum FieldLocation
    {
        Body,
        Header
    }

    public enum RestPaginationPattern
    {
        Offset,
        Keyset,
        Seek,
        NextUrl,
        Cursor,
        None
    }
}

/*
 * Response paging settings, defaulting to ten items per page and no pagination pattern.
 */
namespace Selmerel.Core;

[Serializable]
public class RestResponseOptions : ISupportsCursorPagination, ISupportsPagination
{
    public int PageSize { get; set; } = 10;
    public RestPaginationPattern PaginationPattern { get; set; } = RestPaginationPattern.None;
}

/*
 * Settings for paging a REST read: how many pages to request or whether to read to the end, a
 * limit, and the limit parameter's name and location.
 */
namespace Selmerel.Core;

public interface IPaginationInfo
{
    long TotalPagesToRequest { get; set; }
    bool ReadTillEnd { get; set; }
    long Limit { get; set; }
    string LimitParameterName { get; set; }
    FieldLocation FieldLocation { get; set; }
    RestPaginationPattern RestPaginationPattern { get; }
}

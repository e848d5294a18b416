/*
 * Carries a REST pagination pattern that callers can read and set.
 */
using System.Text.Json;
using Selmerel.DataContracts;

namespace Selmerel.Core;

public interface ISupportsPagination
{
    RestPaginationPattern PaginationPattern { get; set; }
}

/*
 * Extends the pagination pattern contract with a settable page size.
 */
using System.Text.Json;
using Selmerel.DataContracts;

namespace Selmerel.Core;

public interface ISupportsCursorPagination : ISupportsPagination
{
    int PageSize { get; set; }
}

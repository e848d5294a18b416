/*
 * Exposes a read-only sequence of DataProviderType values used as provider filters.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasDbProviderFilter
    {
        IEnumerable<DataProviderType> ProviderFilters { get; }
    }
}

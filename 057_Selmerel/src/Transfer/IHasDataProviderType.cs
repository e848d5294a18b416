/*
 * Exposes a settable data provider type.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasDataProviderType
    {
        DataProviderType DataProviderType { get; set; }
    }
}

/*
 * Exposes a query URI as a read-only string.
 */
namespace Selmerel.Core;

public interface IHasQueryUri
{
    string QueryUri { get; }
}

/*
 * Exposes inbound and outbound meta elements as read-only sequences.
 */
using Selmerel.Core;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public interface ILookupElementProvider
    {
        IEnumerable<IMetaElement> InboundElements { get; }
        IEnumerable<IMetaElement> OutboundElements { get; }
    }
}

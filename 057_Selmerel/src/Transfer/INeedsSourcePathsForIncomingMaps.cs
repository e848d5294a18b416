/*
 * Accepts the source ObjectPath values for incoming maps.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public interface INeedsSourcePathsForIncomingMaps
{
    void ProcessSourcePathsForMaps(IEnumerable<ObjectPath> paths);
}

/*
 * Accepts source ObjectPath values for processing, together with a flag saying whether the run is
 * a preview.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface INeedsSourcePaths
    {
        void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing);
    }
}

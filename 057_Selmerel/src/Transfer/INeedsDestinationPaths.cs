/*
 * Accepts a sequence of destination ObjectPath values for processing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface INeedsDestinationPaths
    {
        void ProcessDestinationPaths(IEnumerable<ObjectPath> paths);
    }
}

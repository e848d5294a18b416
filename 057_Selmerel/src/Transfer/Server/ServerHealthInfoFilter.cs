using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Selects server health rows; with no condition set it selects every server of the cluster.
/// </summary>
[Serializable]
public class ServerHealthInfoFilter : PersistableFilterBase
{
    public ServerHealthInfoFilter()
    {
    }

    public ServerHealthInfoFilter(ServerHealthInfoFilter filter)
        : base(filter)
    {
    }
}

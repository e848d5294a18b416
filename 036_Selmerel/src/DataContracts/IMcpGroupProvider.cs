/*
 * Resolves MCP tool groups for a host, either all of them or by name, plus a default group.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public interface IMcpGroupProvider
{
    IEnumerable<IMcpGroup> GetAllMcpGroups(IServerComponentHost host);
    IMcpGroup GetMcpGroup(string groupName, IServerComponentHost host);
    IMcpGroup GetDefaultGroup();
}

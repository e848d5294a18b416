using Selmerel.DataContracts;

namespace Selmerel.Core;

public interface IRoleResourceBuilder
{
    /// <summary>
    /// Builds child nodes and data for all resource types(adds them to rootnode and it's grouping nodes)
    /// </summary>
    void Build();

    /// <summary>
    /// Builds child nodes and data for specified resource
    /// </summary>
    void Build(ServerBrowserResource resource);

    /// <summary>
    /// Clears the tree node control of all nodes
    /// </summary>
    void Clear();
}

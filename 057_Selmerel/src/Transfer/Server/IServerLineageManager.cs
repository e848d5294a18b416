/*
 * Contract for requesting a lineage graph and for triggering its generation.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public interface IServerLineageManager
{
    Response<LineageGraphResponse> GetLineageGraph(LineageGraphReqeust requestInfo);
    void GenerateLineageGraph();
}

/*
 * Holds the route conditions for a dataflow route step.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataContracts
{
    public class RouteConfiguration
    {
        public DataflowRouteCondition[] Conditions { get; set; }
    }
}

/*
 * Configures the XML persister for LineageGraph. CreateObject returns a fresh, empty LineageGraph
 * whenever the base class needs an instance.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer
{
    public class LineageGraphPersister : ObjectPersister<LineageGraph>
    {
        public LineageGraphPersister()
            : base("LineageGraph", "LineageGraph")
        {
        }

        protected override LineageGraph CreateObject(CPTopObject cpo)
        {
            return new LineageGraph();
        }
    }
}

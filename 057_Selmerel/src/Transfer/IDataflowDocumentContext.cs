/*
 * Dataflow document context that gives the source meta object, the maps for a named action, and
 * the set paths an element path depends on.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IDataflowDocumentContext : IFlowContext
    {
        IMetaObject SourceMeta { get; }
		IEnumerable<FlowDocumentItemMap> GetMapsForAction(string actionName);
		IEnumerable<ObjectPath> GetDependsOnSetPaths(ObjectPath elementPath);
    }
}

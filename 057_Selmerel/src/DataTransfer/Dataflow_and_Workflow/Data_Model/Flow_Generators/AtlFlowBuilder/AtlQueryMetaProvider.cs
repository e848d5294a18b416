/*
 * Supplies one fixed meta object as the query meta tree: GetMetaObjectTree ignores the requested
 * name and returns the object given to the constructor.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Flow_Generators.AtlFlowBuilder;

public class AtlQueryMetaProvider : IQueryMetaProvider
{
    private IMetaObject Meta { get; set; }

    public AtlQueryMetaProvider(IMetaObject meta)
    {
        Meta = meta;
    }

    public IMetaObject GetMetaObjectTree(string name)
    {
        return Meta;
    }
}

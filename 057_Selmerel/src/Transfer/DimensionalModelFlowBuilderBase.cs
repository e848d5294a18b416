/*
 * Adds the name of the model entity being loaded and its meta-object tree, both fixed when the
 * builder is constructed.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public abstract class DimensionalModelFlowBuilderBase : DataModelFlowBuilderBase
{
    protected string ActionName;
    protected IMetaObject Tree;

    protected DimensionalModelFlowBuilderBase(
        DataModelSyncGeneratorContext context,
        DataModelInfo modelInfo,
        string actionName) :
        base(context, modelInfo)
    {
        ActionName = actionName;
        Tree = ModelInfo.GetMetaObjectTree(ActionName);
    }
}

/*
 * Base for task items that share one meta object for inbound, outbound and display, built lazily
 * by the subclass's BuildMetaWithDefaults. Renaming or modifying the action clears the cache, so
 * the next access rebuilds it with current values.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class DataflowItemDataTaskBase : DataflowItemDataWithDualMeta
{
    private MetaObject _Meta;

    protected abstract MetaObject BuildMetaWithDefaults();

    public override IMetaObject InboundMeta
        => Meta;

    public override IMetaObject OutboundMeta
        => Meta;

    public override IMetaObject DisplayMeta
        => Meta;

    private MetaObject Meta
        => _Meta ??= BuildMetaWithDefaults();

    public override FlowActionTemplateType TemplateType
        => FlowActionTemplateType.SingleTransformation;

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        _Meta = null;
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        _Meta = null;
    }
}

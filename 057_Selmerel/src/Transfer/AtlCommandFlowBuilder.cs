using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

public abstract class AtlCommandFlowBuilder
{
    protected AtlCommandFlowBuilder(AtlCommand command)
    {
        Command = command;
    }

    public FlowDocumentItemAction Build(AtlFlowBuilderContext context)
    {
        var action = OnBuild(context);
        return action;
    }

    protected AtlCommand Command { get; }

    /// <summary>
    /// Override this to provide what document item will be created
    /// </summary>
    /// <param name="context">The context in which the item in creation.</param>
    protected abstract FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context);

    protected virtual bool CreatesNewAction => true;

    /// <summary>
    /// Builds a read command as a side source and then restores the dataset that was current
    /// before, so the main chain carries on from where it was.
    /// </summary>
    protected static FlowDocumentItemAction? GetDatasource(
        AtlFlowBuilderContext context,
        AtlRead command)
    {
        var ps = context.CurrentDataset;
        var ds = AtlCommandBuilderFactory.Create(command).Build(context);
        context.SetCurrentDataset(ps.Name);
        return ds;
    }
}

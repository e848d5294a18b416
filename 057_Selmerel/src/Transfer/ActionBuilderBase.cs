namespace Selmerel.Transfer;

/// <summary>
/// Used to create <see cref="PushdownAction"/> instances for a given pushdown bundle.
/// </summary>
internal abstract class ActionBuilderBase
{
    /// <summary>
    /// Each derived builder turns one bundle's pdInfo into the action to run.
    /// </summary>
    public abstract FlowDocumentItemAction Build(PushdownActionInfo pdInfo);
}

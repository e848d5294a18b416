/*
 * Extension methods that look up a shared connection or shared source action by relative path.
 * Each one casts the provider to SharedItemsManager, which throws for any other implementation,
 * and passes a new DependencyTracker built over the same provider.
 */
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.Transfer;

public static class AtlSharedItemsProviderExtensionMethods
{
    public static FlowDocumentItemAction GetSharedConnectionActionByRelativePath(this IAtlSharedItemsProvider provider, string name, EditorTextRange textRange = null)
        => ((SharedItemsManager)provider).GetSharedConnectionActionByRelativePath(name, 
            new DependencyTracker(provider as ISharedItemsProvider), 
            textRange);

    public static FlowDocumentItemAction GetSharedSourceActionByRelativePath(this IAtlSharedItemsProvider provider, string name, EditorTextRange textRange = null)
        => ((SharedItemsManager)provider).GetSharedSourceActionByRelativePath(name, 
            new DependencyTracker(provider as ISharedItemsProvider), 
            textRange);
}

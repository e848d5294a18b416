/*
 * Extension methods that forward shared-item queries to SharedItemsManager by casting the
 * provider, so every call throws for any other ISharedItemsProvider implementation.
 */
using Selmerel.RulesEngine;
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public static class SharedItemsProviderExtensionMethods
{
    public static IEnumerable<FlowDocumentItemAction> GetDetachedTransformations(this ISharedItemsProvider provider) =>
        ((SharedItemsManager)provider).GetDetachedTransformations();

    /// <summary>
    /// Looks up a shared action by name only, with no tracker or text range.
    /// </summary>
    public static FlowDocumentItemAction GetSharedAction(this ISharedItemsProvider provider, string name) =>
       ((SharedItemsManager)provider).GetSharedAction(name);

    public static void RenameFile(this ISharedItemsProvider provider, ProjectItemFile itemFile, string oldName) => 
        ((SharedItemsManager)provider).RenameFile(itemFile, oldName);

    /// <summary>
    /// Each call passes a new DependencyTracker over the same provider.
    /// </summary>
    public static FlowDocumentItemAction GetSharedConnectionAction(this ISharedItemsProvider provider, string name, EditorTextRange textRange = null) 
        => ((SharedItemsManager)provider).GetSharedConnectionAction(name, new DependencyTracker(provider), textRange);

    public static FlowDocumentItemAction GetSharedSourceAction(this ISharedItemsProvider provider, string name, EditorTextRange textRange = null) 
        => ((SharedItemsManager)provider).GetSharedSourceAction(name, new DependencyTracker(provider), textRange);

    /// <summary>
    /// Lookup actions are resolved without a DependencyTracker, unlike connection and source
    /// actions.
    /// </summary>
    public static FlowDocumentItemAction GetSharedLookupAction(this ISharedItemsProvider provider, string name, EditorTextRange textRange = null) 
        => ((SharedItemsManager)provider).GetSharedLookupAction(name, textRange);

    public static ISourceLayoutProvider GetSourceLayoutProvider(this ISharedItemsProvider provider)
        => ((SharedItemsManager)provider).SourceLayoutProvider;
}

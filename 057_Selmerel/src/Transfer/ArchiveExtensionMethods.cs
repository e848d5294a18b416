using Selmerel.Core;

namespace Selmerel.Transfer;

public static class ArchiveExtensionMethods
{
    /// <summary>
    /// This method is mainly to support the sample app until it is refactored out.
    /// This will return a SharedItemsProvider but may return null if IProjectContext is null.
    /// </summary>
    public static ISharedItemsProvider GetSharedItemsProviderEvenIfNull(this IArchive archive)
    {
        return archive?.SharedItemsProvider;
    }

    /// <summary>
    /// Same body as GetSharedItemsProviderEvenIfNull: a null archive yields null rather than
    /// throwing.
    /// </summary>
    public static ISharedItemsProvider GetSharedItemsProvider(this IArchive archive)
    {
        return archive?.SharedItemsProvider;
    }

    /// <summary>
    /// Currently project holds all information that needs to be shared among flows. 
    ///  this method is here to fascilitate access to project off from IArchive interface.
    /// </summary>
    public static ISharedItemsProvider GetSharedItemsProvider(this IProjectController controller)
    {
        // Throws if the controller itself is null; only a null archive is tolerated.
        return controller.GetArchive().GetSharedItemsProvider();
    }

    public static IProjectContext GetProjectContext(this IProjectController controller)
    {
        // Direct cast: throws InvalidCastException if the archive does not also implement
        // IProjectContext.
        return (IProjectContext)controller.GetArchive();
    }

    public static IProjectContext GetProjectContext(this IArchive archive)
    {
        return (IProjectContext)archive;
    }

    /// <summary>
    /// Throws if the shared items provider is not a SharedItemsManager, if no action matches the
    /// path, or if its item data is not a shared VM connection.
    /// </summary>
    public static VMConnectInfo GetVMConnectInfo(this IArchive context, string VmInstance)
    {
        var sharedItemsManager = (SharedItemsManager)context.SharedItemsProvider;
        var action = sharedItemsManager.GetSharedConnectionActionByRelativePath(VmInstance, null);
        return ((DataflowItemDataSharedVMConnection)action.ItemData).VMConnectInfo;
    }
}

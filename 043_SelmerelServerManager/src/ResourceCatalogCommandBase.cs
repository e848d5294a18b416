/*
 * Base for resource catalog commands. It sets their category, uses the concrete class's type name
 * as Name, and gives each command its own ResourceCatalogServerBrowserManager bound to the same
 * control.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;



namespace Selmerel.ServerManager
{
    public abstract class ResourceCatalogCommandBase : DeploymentBrowserCommandBase
    {
        protected readonly ResourceCatalogServerBrowserManager _CatalogManager;

        protected ResourceCatalogCommandBase(ServerBrowserControlWPF control) : base(control)
        {
            Category = "ResourceCatalog";
            // GetType returns the runtime type, so every subclass gets its own name without
            // setting it.
            Name = GetType().Name;
            _CatalogManager = new ResourceCatalogServerBrowserManager(control);
        }
    }
}

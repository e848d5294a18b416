using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

/// <summary>
/// Manages Catalog Details Managers
/// </summary>
internal class ResourceCatalogDetailManagers
{
    private readonly List<ResourceCatalogDetailsManagerBase> _DetailManagers;

    public ResourceCatalogDetailManagers()
    {
        // Starts empty; managers are added only through Register.
        _DetailManagers = Enumerable.Empty<ResourceCatalogDetailsManagerBase>().ToList();
    }

    /// <summary>
    /// Gets a read-only collection of ResourceCatalogDetailsManagerBase objects.
    /// </summary>
    public ReadOnlyCollection<ResourceCatalogDetailsManagerBase> DetailManagers => _DetailManagers.AsReadOnly();

    /// <summary>
    /// A null manager is ignored instead of throwing.
    /// </summary>
    public void Register(ResourceCatalogDetailsManagerBase catalogDetailManager)
    {
        if (catalogDetailManager == null)
        {
            return;
        }

        _DetailManagers.Add(catalogDetailManager);
    }

    /// <summary>
    /// Returns the manager which is suitable/handles the particular file type
    /// </summary>
    /// <returns>Suitable Dtail Manager</returns>
    public IEnumerable<ResourceCatalogDetailsManagerBase> GetSuitableManager(FilePath filePath)
    {
        return DetailManagers.Where(manager => manager.DoesFileTypeMatch(filePath.Path));
    }

    /// <summary>
    /// Managers run in parallel, so the action must be safe to call on several managers at once.
    /// </summary>
    public void PerformForEachDetailManager(System.Action<ResourceCatalogDetailsManagerBase> action)
    {
        System.Threading.Tasks.Parallel.ForEach(DetailManagers, action);
    }
}

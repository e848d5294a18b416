/*
 * Persists virtual data model documents and resolves their stored paths once a document has
 * loaded.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DataModelDocumentVirtualPersister : FlowPersister<DataModelDocumentVirtual>
{
    public DataModelDocumentVirtualPersister(IProjectContext repository = null, bool isRuntime = false)
        : base (null, nameof(DataModelDocumentVirtual), nameof(DataModelDocumentVirtual), repository)
    {
        IsRuntime = isRuntime;
    }

    protected override void PerformPostLoad(DataModelDocumentVirtual obj, string filePath)
    {
        base.PerformPostLoad(obj, filePath);
        // Paths are resolved against the loaded file's path, after the base post-load step has
        // run.
        obj.SetAbsolutePaths(filePath, (IProjectContext) Archive);
    }
}

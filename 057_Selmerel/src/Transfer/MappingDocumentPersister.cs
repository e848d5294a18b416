/*
 * Persists mapping documents through the generic object persister. It passes "Mapping" for both
 * base constructor arguments and stores the runtime flag, plus the optional project context as
 * Archive, which stays null when no context is given.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.UiSupport;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents an object to persist a DataModelMappingDocument.
    /// </summary>
    public class MappingDocumentPersister : ObjectPersister<DataModelMappingDocument>
    {
        public MappingDocumentPersister(IProjectContext repository = null, bool isRuntime = false)
            : base("Mapping", "Mapping")
        {
            IsRuntime = isRuntime;
            Archive = repository;
        }
    }
}

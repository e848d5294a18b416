/*
 * Adds a conversion that loads the catalog document associated with an artifact's file path,
 * passing the project context, or null when no project controller is set.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public static class ResourceCatalogArtifactExtensionMethods
    {
        public static CatalogDocument ToCatalogDocument(this ResourceCatalogArtifact resourceCatalogArtifact)
        {
            var projectFilePath = resourceCatalogArtifact.FilePath.Path;
            return CatalogDocument.LoadAssociatedCatalogFile(projectFilePath, JaldaLinContext.ProjectController?.GetProjectContext());
        }
    }
}

/*
 * Marks project files as catalog artifacts by keeping a companion catalog document for each
 * allowed file. Enabling either turns on the publish flag in an existing catalog file or creates a
 * new one with defaults. The new file's path and directory are returned so that
 * CreateCatalogFileAndAddToProject can register it in the project. Disabling only turns the flag
 * off in an existing file. The flag lives in the first PublishToCatalog entry. Project operations
 * go through the project controller taken from the application context on each access.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    public class ResourceCatalogClientController
    {
        /// <summary>
        /// Read from the context on every access, so it always reflects the currently active
        /// controller.
        /// </summary>
        private static IProjectController _ProjectController => JaldaLinContext.ProjectController;

        public ResourceCatalogClientController()
        {
            _CatalogPathHandler = new ResourceCatalogPathHandler(null);
        }

        private ResourceCatalogPathHandler _CatalogPathHandler;
        
        /// <summary>
        /// Disables the file as a contributed catalog artifact.
        /// </summary>
        public void DisableFileAsCatalogItem(string filePath)
        {
            if (!CheckFileIsFlowDocument(filePath))
            {
                return;
            }
            UnMarkFileAsCatalogItem(filePath);
        }

        /// <summary>
        /// Enables the file as a contributed catalog artifact.
        /// </summary>
        public KeyValuePair<string, string> EnableFileAsCatalogItem(string filePath)
        {
            if (!CheckFileIsFlowDocument(filePath))
            {
                // An empty pair tells callers there is nothing to add to the project.
                return new KeyValuePair<string, string>("", "");
            }
            return MarkFileAsCatalogItem(filePath);
        }


        public bool CheckFileIsFlowDocument(string filePath)
        {
            return filePath.IsAllowedCatalogDocument();
        }

        public void AddCatalogFileInProject(string catalogFilePath, string directory, bool refresh = false)
        {
            // The project expects the directory relative to the project.
            var relativeCatalogDir = _ProjectController.GetRelativePath(directory);

            _ProjectController.AddFile(catalogFilePath, relativeCatalogDir, false, refreshBrowser: refresh);
        }

        /// <summary>
        /// When the catalog file already exists, its flag is set to true and an empty pair is
        /// returned, because it is presumably already in the project. Otherwise the file is created
        /// and the pair is (catalog path, directory).
        /// </summary>
        public KeyValuePair<string, string> MarkFileAsCatalogItem(string filePath)
        {
            var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);

            var fileDir = GetFileDirectory(filePath);

            if (FilePath.FileExists(catalogFilePath, null))
            {
                ChangeCatalogFileFlag(catalogFilePath, true);
                return new KeyValuePair<string, string>("", "");
            }

            CreateCatalogFile(filePath, catalogFilePath);
            return new KeyValuePair<string, string>(catalogFilePath, fileDir);
        }

        private string GetFileDirectory(string filePath)
        {
            var fileDir = FilePath.GetDirectoryName(filePath);

            // A file at the project root gets an empty directory instead of its absolute folder.
            if (_ProjectController.IsFileAtProjectRoot(filePath))
            {
                fileDir = string.Empty;
            }

            return fileDir;
        }

        public void UnMarkFileAsCatalogItem(string filePath)
        {
            var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);

            if (FilePath.FileExists(catalogFilePath, null))
            {
                ChangeCatalogFileFlag(catalogFilePath, false);
            }
        }

        private void ChangeCatalogFileFlag(string catalogFilePath, bool flag)
        {
            // Precondition: the loaded document has at least one PublishToCatalog entry, because
            // only index 0 is read and written.
            var catalogDoc =
                (CatalogDocument)ObservedDocument.Load(catalogFilePath, _ProjectController.GetProjectContext());
            // When the flag already matches, the file is not saved again.
            if (catalogDoc.PublishToCatalog[0].Value == flag)
            {
                return;
            }

            // The entry is replaced with a new pair that keeps its key and carries the new flag.
            catalogDoc.PublishToCatalog[0] = new SerialKeyValuePair<string, bool>(catalogDoc.PublishToCatalog[0].Key,
                flag);
            catalogDoc.Save(catalogFilePath, _ProjectController.GetProjectContext());
        }

        private string CreateCatalogFile(string filePath, string catalogFilePath)
        {
            // An empty file is created and closed first, and the defaults are then saved into it.
            FilePath.Create(catalogFilePath).Close();
            var catalogDoc = GetCatalogDocumentWithDefaults(catalogFilePath, filePath);
            catalogDoc.Save(catalogFilePath, _ProjectController.GetProjectContext());

            return catalogFilePath;
        }

        public CatalogDocument GetCatalogDocumentWithDefaults(string catalogFilePath, string filePath)
        {
            var catalogDoc = CatalogDocument.Create();
            // The name comes from the catalog file name without its extension, and the namespace
            // from its path within the current project.
            catalogDoc.Name =
                _CatalogPathHandler.GetValidArtifactName(FilePath.GetFileNameWithoutExtension(catalogFilePath));
            catalogDoc.Namespace =
                _CatalogPathHandler.GetValidArtifactNamespace(catalogFilePath, _ProjectController.CurrentProjectPath);

            // The file type comes from the artifact itself, not from the catalog file.
            catalogDoc.ArtifactFileType = FilePath.GetFileType(filePath);
            // A single entry keyed by the artifact name is published by default, which is the
            // entry ChangeCatalogFileFlag later toggles.
            catalogDoc.PublishToCatalog.Add(new SerialKeyValuePair<string, bool>(catalogDoc.Name, true));
            return catalogDoc;
        }



        /// <summary>
        /// When enabling returns empty strings (not a flow document or the file already exists),
        /// nothing is added to the project.
        /// </summary>
        public void CreateCatalogFileAndAddToProject(string filePath)
        {
            var kvp = EnableFileAsCatalogItem(filePath);
            if (string.IsNullOrEmpty(kvp.Key))
            {
                return;
            }
            // The project browser is refreshed so the new catalog file becomes visible.
            AddCatalogFileInProject(kvp.Key, kvp.Value, true);
        }
    }
}

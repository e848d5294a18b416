/*
 * Loads and saves deployment versions for project files, using the catalog document kept with each
 * file and the version list of the current transfer server. GetProjectNamespaces fills the shared
 * namespace-to-files dictionary from the project controller. It then loads each listed file's
 * catalog namespace and moves the file under that key. When that key is missing, it creates one
 * and records an error entry. The private helpers only work on that dictionary after
 * GetProjectNamespaces has set it, and AddVersionToNamespace later writes a version into every
 * catalog listed under one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public class DeploymentVersionBuilder
    {
        /// <summary>
        /// Collects "namespace,filePath" entries across every GetProjectNamespaces call; it is
        /// never cleared and GetErroneousNamespaces returns this same list.
        /// </summary>
        private List<string> NamespacesInError;
        private KeyedListDictionary ProjectNSAndFilesDict;

        /// <summary>
        /// Resolved on each access, so calls follow whichever server is current at the time.
        /// </summary>
        private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

        public DeploymentVersionBuilder()
        {
            NamespacesInError = new List<string>();
        }

        public string[] GetDeploymentVersions(string namespaceName)
        {
            // Duplicate version names are dropped; a null or empty result falls back to the single
            // default "v1".
            var versions = Server.LoadDeploymentVersions(namespaceName)?.Distinct().ToArray();

            if (versions == null || versions.Length == 0)
                return new string[] { "v1" };

            return versions;
        }

        /// <summary>
        /// Returns true only when the version is listed for the namespace and an endpoint for the
        /// flow exists in its catalog; blank input or any exception, including a null flow, yields
        /// false.
        /// </summary>
        public bool IsVersionAlreadyPresent(string namespaceName, string version, RDataflowDocument associatedFlow)
        {
            if (string.IsNullOrWhiteSpace(namespaceName) || string.IsNullOrWhiteSpace(version))
                return false;

            try
            {
                var versions = Server
                    .LoadDeploymentVersions(namespaceName)?.Distinct();

                if (versions == null || !versions.Contains(version))
                    return false;

                // The flow's Name is used as the file path for loading its catalog.
                var catalogDocument = new DeploymentVersionBuilder().GetCatalogDocument(associatedFlow.Name);
                return new ExistingDeploymentRetriever().EndpointExists(catalogDocument, associatedFlow);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// An empty path falls back to the selected IDE document, which must be a
        /// DocumentWindowFileWPF or the cast throws.
        /// </summary>
        public string GetSelectedDocumentNamespace(string docPath = "")
        {
            var filePath = string.IsNullOrEmpty(docPath)
                ? ((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).FilePath
                : docPath;
            
            return GetSelectedProjectNodeNamespace(filePath);
        }

        private string GetSelectedProjectNodeNamespace(string filePath)
        {
            return GetCatalogDocument(filePath).Namespace.ToDepNamespace();
        }

        public CatalogDocument GetCatalogDocument(string filePath)
        {
            return CatalogDocument.LoadAssociatedCatalogFile(
                filePath, JaldaLinContext.ProjectController?.GetProjectContext());
        }

        public KeyedListDictionary GetProjectNamespaces(string startAtFolderName = null)
        {
            ProjectNSAndFilesDict = JaldaLinContext.ProjectController
                ?.GetProjectNamespaces(startAtFolderName);

            if (ProjectNSAndFilesDict == null)
                return null;

            // Keys are copied first because the pass adds and removes keys; keys added during the
            // pass are not visited.
            ProjectNSAndFilesDict.Keys
                .ToList()
                .ForEach(ValidateNamespaceAndFiles);

            return ProjectNSAndFilesDict;
        }

        private void ValidateNamespaceAndFiles(string currNamespace)
        {
            if (ProjectNSAndFilesDict == null)
                return;

            ProjectNSAndFilesDict.TryGetValue(currNamespace, out var currNamespaceFilePath);
            // The list is copied because moving a file removes it from this same list.
            currNamespaceFilePath?.ToList()
                                 .ForEach(filePath =>
                                  {
                                      PutFileInItsAppropriateNamespace(currNamespace, filePath);
                                  });
        }

        private void PutFileInItsAppropriateNamespace(string currNamespace, string currNamespaceFilePath)
        {
            var fileNamespace = GetSelectedProjectNodeNamespace(currNamespaceFilePath);

            if (string.IsNullOrWhiteSpace(fileNamespace) || ProjectNSAndFilesDict == null)
                return;

            ProjectNSAndFilesDict.TryGetValue(fileNamespace, out var filesList);
            // The file's catalog names a namespace the project did not report.
            if (filesList == null)
            {
                HandleInvalidNamespace(fileNamespace, currNamespace, currNamespaceFilePath);
                return;
            }

            SyncProjectAndFilesNamespaces(fileNamespace, currNamespace, currNamespaceFilePath, filesList);
        }

        private void SyncProjectAndFilesNamespaces(string fileNamespace, string currNamespace,
                                                   string currNamespaceFilePath, List<string> filesList)
        {
            // A file already in the target list stays put, which covers a catalog namespace equal
            // to its current one; an empty target list also leaves it where it is.
            if (!filesList.Any() || filesList.Contains(currNamespaceFilePath) || ProjectNSAndFilesDict == null)
                return;

            // Example: a.x listed under A whose catalog says B is added to B and removed from A,
            // and A is deleted if that leaves it empty.
            ProjectNSAndFilesDict[fileNamespace].Add(currNamespaceFilePath);
            ProjectNSAndFilesDict[currNamespace].Remove(currNamespaceFilePath);
            RemoveEmptyNamespaces(currNamespace);
        }

        private void HandleInvalidNamespace(string fileNamespace,
                                            string currNamespace, string currNamespaceFilePath)
        {
            if (ProjectNSAndFilesDict == null)
                return;

            // Entry form is "B,a.x" for namespace B and file a.x.
            var file = $"{fileNamespace},{currNamespaceFilePath}";
            NamespacesInError.Add(file);
            ProjectNSAndFilesDict.Add(fileNamespace, new List<string>() { currNamespaceFilePath });
            // Unlike the move in SyncProjectAndFilesNamespaces, an emptied source key is kept
            // here.
            ProjectNSAndFilesDict[currNamespace].Remove(currNamespaceFilePath);
        }

        private void RemoveEmptyNamespaces(string currNamespace)
        {
            if (ProjectNSAndFilesDict == null)
                return;

            if (ProjectNSAndFilesDict[currNamespace].Count <= 0)
                ProjectNSAndFilesDict.Remove(currNamespace);
        }

        private void SaveCatalogDocument(string filePath, CatalogDocument resourceCatalogDoc)
        {
            // A catalog with no Name is not written.
            if (string.IsNullOrEmpty(resourceCatalogDoc.Name))
            {
                return;
            }
            var catalogFile= ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
            // File monitoring is paused for the write, and the finally block turns it back on even
            // if Save throws.
            IdeManager.Instance.FileMonitor.DisableAll();
            try
            {
                resourceCatalogDoc.Save(catalogFile, JaldaLinContext.ProjectController?.GetProjectContext());
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
            }
        }

        public void AddVersionToNamespace(KeyedListDictionary namespaceVersionDict, 
                                          string namespaceValue, string versionValue)
        {
            if (namespaceVersionDict == null)
                return;

            namespaceVersionDict.TryGetValue(namespaceValue, out var projFiles);
            // The first failing file ends the loop; files before it keep the new version, and the
            // error is shown rather than rethrown.
            try
            {
                projFiles?.ForEach(filePath =>
                                   {
                                       AddVersionToCatalog(filePath, versionValue);
                                   });
            }
            catch (Exception e)
            {
                MessageBoxWPF.Show(e.Message);
            }
        }

        /// <summary>
        /// Loads the file's catalog, sets its Version and saves it; the save is skipped when the
        /// catalog has no Name.
        /// </summary>
        public void AddVersionToCatalog(string filePath, string version)
        {
            var catalogDocument = GetCatalogDocument(filePath);
            catalogDocument.Version = version;
            
            SaveCatalogDocument(filePath, catalogDocument);
        }

        public List<string> GetErroneousNamespaces()
        {
            return NamespacesInError;
        }
    }
}

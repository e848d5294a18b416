/*
 * Runs the pre-deployment checks on a flow file: the file must belong to the open project and be
 * saved, and for catalog deployment a resource catalog file must exist next to it. Blocking
 * conditions throw Exception with a localized message. Conditions the user can resolve show a
 * Yes/No box and return a bool. Document and project state come from IdeManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls
{
    public class DeploymentCommandsHandler : DeploymentBase
    {
        /// <summary>
        /// The project check runs first. IsInProject is false for a null or empty path, so such
        /// paths throw before the empty check is reached. The result is true when the document is
        /// clean or was just saved.
        /// </summary>
        public bool IsDocumentSaved(string filePath)
        {
            ThrowIfProjectIsNotOpen(filePath);

            return !string.IsNullOrEmpty(filePath) && RequireSaving(filePath);
        }

        /// <summary>
        /// Returns false when no window is found or the user declines to save. A dirty document is
        /// saved only after the user answers Yes, and then the method returns true. A clean
        /// document returns true with no prompt.
        /// </summary>
        protected virtual bool RequireSaving(string filePath)
        {
            DocumentWindowDiagramWpf documentWindow = GetDocumentWindow(filePath);
            if (documentWindow == null)
            {
                return false;
            }
            if (documentWindow.IsDirty)
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.AreYouSureYouWantToSaveTheDocument.Text) == MessageBoxResult.Yes)
                {
                    documentWindow.Save();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first open document whose FileName equals filePath exactly and is a
        /// DocumentWindowDiagramWpf. Otherwise the file is opened. The direct cast throws
        /// InvalidCastException if the opened window is of another type.
        /// </summary>
        private DocumentWindowDiagramWpf GetDocumentWindow(string filePath)
        {
            var documents = IdeManager.Instance.GetDocuments();
            var found = false;
            foreach (var doc in documents)
            {
                if (doc.FileName == filePath)
                {
                    if (doc is DocumentWindowDiagramWpf document)
                    {
                        found = true;
                        return document;
                    }
                }
            }
            if (found) return null;

            return (DocumentWindowDiagramWpf)IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
        }

        public virtual void ThrowIfProjectIsNotOpen(string filePath)
        {
            if (!IsInProject(filePath))
            {
                ThrowProjectNotOpenError();
            }
        }

        protected virtual void ThrowProjectNotOpenError()
        {
            throw new Exception(Localizable.Strings.PleaseAddTheFlowToAProjectAndReopenItBeforeDeploying);
        }

        /// <summary>
        /// The check needs an open project controller, a non-empty path, and a project that
        /// contains the file.
        /// </summary>
        public static bool IsInProject(string filePath)
        {
            return IdeManager.Instance.ProjectController != null &&
                !string.IsNullOrEmpty(filePath) &&
                IdeManager.Instance.ProjectController.FileExists(filePath);
        }

		/// <summary>
		/// Throws unless at least one path in the list has a catalog file, so an empty list also
		/// throws.
		/// </summary>
		public void CheckEnabledForCatalog(List<string> selectedFilesPathList)
        {
            bool isPublishable = selectedFilesPathList.Any(IsDocumentPublishableToCatalog);

            if (!isPublishable)
            {
                throw new Exception(Localizable.Strings.NoApiCatalogsSelectedToDeploy);
            }
        }
        
        /// <summary>
        /// Returns true only when the flow has no catalog file and the user declines to create one.
        /// Choosing Yes creates the catalog file and returns false once it is created.
        /// </summary>
        public bool CheckEnabledForCatalog(string filePath)
        {
            return !IsDocumentPublishableToCatalog(filePath) && CreateNewCatalogOrThrow(filePath);
        }

        /// <summary>
        /// Yes creates the catalog file and returns false; No or a closed dialog returns true.
        /// </summary>
        private bool CreateNewCatalogOrThrow(string filePath)
        {
            var result = InfoBoxWPF.ShowWarningYesNo(Localizable.Strings.FlowNotEnabledForCatalogEnableAndDeploy);
            if (result == MessageBoxResult.Yes)
            {
                EnableForCatalog(filePath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A flow counts as publishable when the catalog file path derived from the flow path
        /// exists on disk.
        /// </summary>
        public bool IsDocumentPublishableToCatalog(string filePath)
        {
			return FilePath.FileExists(ResourceCatalogPathHandler.GetCatalogFilePath(filePath));
        }

        public void EnableForCatalog(string flowFilePath)
        {
            new ResourceCatalogClientController().CreateCatalogFileAndAddToProject(flowFilePath);
        }
    }
}

/*
 * Shows UI automation regression results in a results document. Perform reuses the selected
 * document when it is already a UI regression results window, and otherwise creates a new one. It
 * then titles the window with the project name and calls LoadTestResultsDirectory. That method
 * loads the fixed results folder and records the selected files first.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.IDE;
using System.IO;
using Selmerel.QueryEditor;
using Selmerel.Versioning;
using System.Linq;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUIAutomationResults : ProjectExplorerFolderCommandBase
    {
        /// <summary>
        /// Set in Perform and read by LoadTestResultsDirectory, so Perform must assign it before
        /// that call.
        /// </summary>
        private DocumentWindowUiRegressionResultsWpf _documentWindowUIRegressionResults;

        public ProjectExplorerCommandUIAutomationResults()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandUIAutomationResults;
            MenuImage = IconManager.GetImage(Localizable.Images.TraceOutput16);
            ToolbarImage = MenuImage;
        }

        protected override void Perform()
        {
            if(IdeManager.Instance.SelectedDocument is DocumentWindowUiRegressionResultsWpf document)
            {
                _documentWindowUIRegressionResults = document;
            }
            else
            {
                _documentWindowUIRegressionResults = (DocumentWindowUiRegressionResultsWpf)IdeManager.Instance.CreateDocument("DocumentWindowUiRegressionResultsWpf",
                    true);
            }
				
			_documentWindowUIRegressionResults.Text = string.Format(Localizable.Strings.UIAutomationRegressionResultsP0,Controller.Project.Name);

			LoadTestResultsDirectory();			
        }

		private void LoadTestResultsDirectory()
		{
			var path = @"C:\temp\UITestResults\";

            // With no results folder, the window stays open with its title set but nothing is
            // loaded.
            if (!Directory.Exists(path))
            {
                return;
            }
            
			// SelectedFilePaths is static, so every results window shares these paths. The
			// selected file takes precedence and the selected folder is used when no file is
			// selected.
			DocumentWindowUiRegressionResultsWpf.SelectedFilePaths = GetFilePaths(SelectedFile ?? (ProjectItem)SelectedFolder).ToList();

            _documentWindowUIRegressionResults.LoadResultsFromDirectory(path);
		}
	}
}

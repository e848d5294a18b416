/*
 * Lets the user open an existing integration project or create a new one through a file dialog,
 * then passes the chosen path to the project controller. SelectAndOpenProject is the entry point
 * used when a project is required. It skips the prompt if a project is already open; otherwise it
 * asks through IReturnDialogBoxResults and reports whether a project is open afterwards.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl;

public class ProjectOpener : CommandBaseWPF
{
	private static IProjectController ProjectController => JaldaLinContext.ProjectController;

	public void OpenProject(string description, string tagForNextTimeDefault)
	{
		string filePath;

		// Both branches assign the captured filePath; with the in-app browser, a cancelled dialog
		// or a null path leaves it empty.
		void ShowExplorerDialog()
		{
			if (JaldaLinContext.Client.UseSelmerelFileBrowser)
			{
				var dialog = new FormFilePathBrowserControlWPF
				{
					FilePathBrowserControl =
					{
						FileTypes = [FileType.IntegrationProject],
						SelectedFileType = [FileType.IntegrationProject]
					},
					WindowStartupLocation = WindowStartupLocation.CenterScreen
				};

				filePath = string.Empty;

				if (dialog.ShowDialog() ?? false)
				{
					filePath = dialog.FilePathString ?? string.Empty;
				}
			}
			else
			{
				filePath = GetFileToRead(description, FileType.IntegrationProject, tagForNextTimeDefault);
			}
		}

		ShowExplorerDialog();

		// An empty or whitespace path means no file was chosen, so nothing is opened.
		if (string.IsNullOrWhiteSpace(filePath))
		{
			return;
		}

		ProjectController.OpenProject(filePath, JaldaLinContext.Client.ResourceCatalogContext, true, true);
	}

	public void CreateNewProject()
	{
		var filePath = GetFileToWrite(Localizable.Strings.NewProjectFile, FileType.IntegrationProject, "ProjectFile", null);

		if (string.IsNullOrWhiteSpace(filePath))
		{
			return;
		}

		ProjectController.CreateNewIntegrationProject(filePath, false);
	}

	public bool SelectAndOpenProject(IReturnDialogBoxResults dialogBoxResults)
	{
		// Short-circuits: if a project path is already set, no dialog is shown.
		return !string.IsNullOrWhiteSpace(ProjectController.CurrentProjectPath) || OpenExistingOrNewProjectPopUp(dialogBoxResults);
	}

	private bool OpenExistingOrNewProjectPopUp(IReturnDialogBoxResults dialogBoxResults)
	{
		// OK opens an existing project and Yes creates a new one; any other result does nothing,
		// so the method returns false unless a project path is set.
		switch (dialogBoxResults.GetDialogBoxResult())
		{
			case MessageBoxResult.OK:
				OpenProject(Localizable.Strings.ProjectFile, "Project");
				break;
			case MessageBoxResult.Yes:
				CreateNewProject();
				break;
		}

		return !string.IsNullOrEmpty(ProjectController.CurrentProjectPath);
	}
}

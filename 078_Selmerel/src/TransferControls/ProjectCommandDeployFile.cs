/*
 * Deploys the single selected catalog-capable file to the server. Perform first checks whether the
 * file's catalog entry would overwrite an existing server artifact and lets the user back out. It
 * then shows the deploy dialog and builds a deployment from the entered name and config file. The
 * deployment runs on a worker thread, and the server and data-source browsers are refreshed
 * afterwards. Exceptions from the dialog, the deployment or the refresh are shown in an error box.
 */
using System;
using Selmerel.IDE;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using System.Linq;
using Selmerel.TransferFlowUI;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandDeployFile : ProjectCommandDeployBase
	{
		#region Constructors (1)

		public ProjectCommandDeployFile()
		{
			Descriptor = Localizable.Commands.ProjectCommandDeployFile;
		}

		#endregion Constructors

		#region Overriden Methods (1)

		protected override bool CanEnable()
		{
			var file = CurrentItem as ProjectItemFile;
			if (file == null)
				return false;
			if (!file.Name.IsAllowedCatalogDocument())
				return false;
			return true;
		}

		/// <summary>
		/// This method is async void, so callers cannot await it, and exceptions are seen only by
		/// the catch below.
		/// </summary>
		protected override async void Perform()
		{
			try
			{
				if (CheckArtifactIfAlreadyExists() == System.Windows.MessageBoxResult.No)
				{
					return;
				}

              
				var frm = new FormDeployProjectWPF()
				{
					Title = Localizable.Commands.ProjectCommandDeployFile.MenuItemText,
					Width = 600,
					Height = 220
				};
                var result = frm.ShowDialog();
                // ShowDialog returns a nullable bool, so only an explicit false cancels; a null
                // result carries on to deploy.
                if (result == false)
					return;

                var orchestrator = new DeploymentOrchestrator();
				var deployment = orchestrator.SetDeploymentInitialInfo(frm.DeploymentName);
				deployment.UserConfigFilePath = frm.DeploymentConfigFile;

				var file = Project.Current.GetPath(SelectedFile);
				await Task.Run(() => orchestrator.DeployArtifact(deployment, new[] { file }, true, VerifyDeployment));
                RefreshServerAndDataSourceBrowsers(deployment);
                
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion Overriden Methods

		/// <summary>
		/// Returns Yes, meaning go ahead, in most cases: when the file type is not supported, when
		/// PublishToCatalog is empty or its first value is false, when no server artifact matches
		/// the computed path, and when any exception is thrown. Only a matching artifact asks the
		/// user whether to overwrite it.
		/// </summary>
		private System.Windows.MessageBoxResult CheckArtifactIfAlreadyExists()
		{
			try
			{
				if (!IsCatalogFileSupportedForArtifact())
					return System.Windows.MessageBoxResult.Yes;

				var catalogPathHandler = new ResourceCatalogPathHandler();
				var document = GetCatalogDocument();
				var publishToCatalog = document.PublishToCatalog;
				if (publishToCatalog.Count < 1 || !publishToCatalog[0].Value)
				{
					return System.Windows.MessageBoxResult.Yes;
				}
				var artifactName = document.Name;
				var artifactNamespace = document.Namespace;
				var existingArtifact = Server.GetArtifacts().FirstOrDefault(item => item.ArtifactPath == catalogPathHandler.GetArtifactPath(
					artifactName, artifactNamespace));
				if (existingArtifact != null)
				{
					return InfoBoxWPF.ShowWarningYesNo(string.Format(Localizable.Messages.DoYouWantToOverwriteTheArtifact.Text, existingArtifact.Name));
				}
				return System.Windows.MessageBoxResult.Yes;
			}
			catch (Exception)
			{
				return System.Windows.MessageBoxResult.Yes;
			}
			
		}
		#region Methods (2)

		private CatalogDocument GetCatalogDocument()
		{
			var fileContext = Controller.GetProjectContext();
			var path = ResourceCatalogPathHandler.GetCatalogFilePath(Project.Current.GetPath(SelectedFile));
			return (CatalogDocument)ObservedDocument.Load(path, fileContext, false);
		}

		private bool IsCatalogFileSupportedForArtifact()
		{
			return SelectedFile.Name.IsAllowedCatalogDocument();
		}

		#endregion Methods

		private ProjectItemFile SelectedFile => (ProjectItemFile)CurrentItem;
	}
}

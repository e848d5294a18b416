/*
 * Lets the user pick one or more deployment files and passes the whole set to the deployment
 * control for import. The import is awaited, and any exception is shown in an error box. IsAsync
 * is set alongside the PerformAsync override.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentCommandImportDeployment : DeploymentCommandBase
	{
		public DeploymentCommandImportDeployment()
		{
			Descriptor = Localizable.Commands.DeploymentCommandImportDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Import);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				return DeploymentControl != null;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override async Task PerformAsync()
		{
			var fileType = FileType.Deploy;

			var fileNames =
				GetFilesToRead(Localizable.Strings.DeploymentFiles, fileType, "_FileOpenDefaltTag");

			// A null or empty file selection ends the command without importing.
			if (fileNames == null || fileNames.Length == 0)
			{
				return;
			}

			try
			{
				// Awaiting here keeps exceptions from the import inside this try block, so they
				// reach the error box.
				await DeploymentControl.ImportDeployments(fileNames);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}

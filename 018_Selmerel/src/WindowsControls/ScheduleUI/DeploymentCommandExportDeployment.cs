/*
 * Exports the selected deployments into a directory the user picks, then shows a success message.
 * Any exception from the export is shown in an error box instead. The command is enabled only
 * while at least one deployment is selected.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentCommandExportDeployment : DeploymentCommandBase
	{
		public DeploymentCommandExportDeployment()
		{
			Descriptor = Localizable.Commands.DeploymentCommandExportDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Export);
		}

		public override bool PopupEnabled
		{
			get
			{
				return DeploymentControl != null && DeploymentControl.SelectedDeploymentCount > 0;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override void Perform()
		{
			var directory = GetDirectory(null);

			// A null or empty directory ends the command before any export or message.
			if (string.IsNullOrEmpty(directory))
			{
				return;
			}

			try
			{
				DeploymentControl.ExportDeployments(directory);
				// The success message is reached only if ExportDeployments returned without
				// throwing.
				InfoBoxWPF.ShowMessage(Localizable.Strings.FileExportedSuccessfully);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}

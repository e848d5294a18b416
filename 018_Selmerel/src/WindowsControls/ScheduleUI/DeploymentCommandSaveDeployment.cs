/*
 * Saves the deployment control's current deployment asynchronously and shows any exception in an
 * error box owned by the command's form.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentCommandSaveDeployment : DeploymentCommandBase
	{
		public DeploymentCommandSaveDeployment()
		{
			Descriptor = Localizable.Commands.DeploymentCommandSaveDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				// Enabled only when a control is attached and it holds a current deployment, so
				// PerformAsync always has something to save.
				if (DeploymentControl == null || DeploymentControl._CurrentDeployment == null)
				{
					return false;
				}

				return true;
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
			try
			{
				await DeploymentControl.SaveCurrentDeployment();
			}
			catch (Exception ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}

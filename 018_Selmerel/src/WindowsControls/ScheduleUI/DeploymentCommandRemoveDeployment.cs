/*
 * Deletes the deployment control's current deployment, awaiting the delete and reporting any
 * exception through an error box owned by the command's form. Whether the command is enabled
 * depends on the control's CanDeleteCurrentDeployment result.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentCommandRemoveDeployment : DeploymentCommandBase
	{
		public DeploymentCommandRemoveDeployment()
		{
			Name = "RemoveSelectedTask";
			Descriptor = Localizable.Commands.DeploymentCommandRemoveDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				return DeploymentControl != null && DeploymentControl.CanDeleteCurrentDeployment();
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
				await DeploymentControl.DeleteCurrentDeployment();
			}
			catch (Exception ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}

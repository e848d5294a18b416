/*
 * Toolbar command that asks the deployment control to add a new deployment. It is enabled whenever
 * it is attached to a deployment control, with no selection needed.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class DeploymentCommandAddDeployment : DeploymentCommandBase
	{
		public DeploymentCommandAddDeployment()
		{
			Descriptor = Localizable.Commands.DeploymentCommandAddDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Task16, ImageMode.Toolbar);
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
				// Enabled mirrors PopupEnabled, so the toolbar and the popup menu agree.
				return PopupEnabled;
			}
		}

		protected override void Perform()
		{
			DeploymentControl.AddNewDeployment();
		}
	}
}

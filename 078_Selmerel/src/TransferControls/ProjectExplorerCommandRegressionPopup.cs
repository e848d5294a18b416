/*
 * Regression popup command with a resized run icon; its Perform has no body.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandRegressionPopup : ProjectExplorerRegressionCommandBase
	{
		public ProjectExplorerCommandRegressionPopup()
		{
			Descriptor = Commands.ProjectExplorerCommandRegression;
			var image = ResizeToStandardPopupIcon(IconManager.GetImage(Images.Run16));
			MenuImage = image;
			ToolbarImage = image;
		}

		protected override void Perform()
		{
		}
	}
}

/*
 * Test-flow command whose Enabled returns PopupEnabled, which always returns true. Its Perform has
 * no body, so invoking it does nothing itself.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandGenerateTestFlowFile : ProjectExplorerCommandBase
	{
		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
                return true;
			}
		}

		public ProjectExplorerCommandGenerateTestFlowFile()
		{
			Descriptor = Commands.DeploymentCommandGenerateTestFlow;
			var image = IconManager.GetImage(Images.GenerateTestFlow);
			MenuImage = image;
			ToolbarImage = image;
		}
        protected override void Perform()
        {
        }
    }
}

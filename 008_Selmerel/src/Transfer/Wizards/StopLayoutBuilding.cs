/*
 * Stops layout building on the page; the command is enabled exactly while the setting's working
 * variables report that the setting is locked.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	public class StopLayoutBuilding : PageLayoutCommand
	{
		public StopLayoutBuilding()
		{
			Name = "StopLayoutBuilding";
			Descriptor = Localizable.Commands.StopLayoutBuilding;
			
			ToolbarImage = MenuImage = IconManager.GetImage(
											Localizable.Images.Stop16);
		}

        public override bool Enabled => this.LayoutPage.Setting.WorkingVariables.IsSettingLocked;

        protected override void Perform()
		{
			LayoutPage.StopLayoutBuilding();
		}
	}
}

/*
 * Deselects all tables on the multiple-table pick page. The command is enabled only when the page
 * is set and no add is running, and Perform repeats that check before it calls DeselectAll.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class PickTableCommandDeselectAll : PickTableCommandBase
	{
        public PickTableCommandDeselectAll()
		{
			Descriptor = Localizable.Commands.PickTableCommandDeselectAll;

			ToolbarImage = MenuImage = IconManager.GetImage(
									  Localizable.Images.DeselectAll16);
		}

        public override bool Enabled => PickTablesControl != null && !PickTablesControl.IsRunning;
        
        protected override void Perform()
        {
            if (PickTablesControl != null && !PickTablesControl.IsRunning)
            {
                PickTablesControl.DeselectAll();
            }
        }
	}
}

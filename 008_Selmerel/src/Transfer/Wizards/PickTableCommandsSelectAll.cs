/*
 * Selects all tables on the multiple-table pick page. The command is enabled only when the page is
 * set and no add is running, and Perform repeats that check before it calls SelectAll.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class PickTableCommandsSelectAll : PickTableCommandBase
	{
		public PickTableCommandsSelectAll()
		{
			Descriptor = Localizable.Commands.PickTableCommandsSelectAll;

			ToolbarImage = MenuImage = IconManager.GetImage(
									  Localizable.Images.SelectAll16);
		}

        public override bool Enabled => PickTablesControl != null && !PickTablesControl.IsRunning;

        protected override void Perform()
        {
            if (PickTablesControl != null && !PickTablesControl.IsRunning)
            {
                PickTablesControl.SelectAll();
            }
        }
	}
}

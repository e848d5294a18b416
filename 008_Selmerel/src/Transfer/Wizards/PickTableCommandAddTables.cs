/*
 * Starts adding tables on the multiple-table pick page. The command is enabled only when the page
 * is set and no add is running, and Perform checks the same condition again before it calls
 * StartAdd.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class PickTableCommandAddTables : PickTableCommandBase
	{
		public PickTableCommandAddTables()
		{
			Descriptor = Localizable.Commands.PickTableCommandAddTables;

			ToolbarImage = MenuImage = IconManager.GetImage(
									  Localizable.Images.MultipleTables16, ImageMode.NotifyOverlayStyle);
		}

        public override bool Enabled => PickTablesControl != null && !PickTablesControl.IsRunning;
        
        protected override void Perform()
        {
            if (PickTablesControl != null && !PickTablesControl.IsRunning)
            {
                PickTablesControl.StartAdd();
            }
          }
	}
}

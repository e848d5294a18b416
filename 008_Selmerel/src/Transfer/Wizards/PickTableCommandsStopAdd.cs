/*
 * Stops a running table add on the pick page. Unlike the other pick commands, it is enabled only
 * while an add is running, and Perform checks that again before it calls StopTableAdd.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public class PickTableCommandsStopAdd : PickTableCommandBase
	{
		public PickTableCommandsStopAdd()
		{
			Descriptor = Localizable.Commands.PickTableCommandsStopAdd;

			ToolbarImage = MenuImage = IconManager.GetImage(
									  Localizable.Images.Stop16);
		}

        public override bool Enabled => PickTablesControl != null && PickTablesControl.IsRunning;

        protected override void Perform()
        {
            if (PickTablesControl != null && PickTablesControl.IsRunning)
            {
                PickTablesControl.StopTableAdd();
            }            
        }
	}
}

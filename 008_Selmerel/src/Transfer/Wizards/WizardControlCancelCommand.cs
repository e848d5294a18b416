/*
 * Wizard command that cancels the wizard it belongs to. It is always enabled and shows a Cancel
 * icon and text.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public class WizardControlCancelCommand : WizardCommandBase
    {
        private readonly int _PageIndex;

        public WizardControlCancelCommand()
        {
            Name = "WizardControlCancelCommand";

            Descriptor = new Localization.LocalizableCommand
            {
                MenuItemText = "Cancel",
                TooltipText = "Cancel"
            };

            MenuImage = ToolbarImage = IconManager.GetImage(Images.Cancel16);
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            // Hands the whole cancellation to the wizard's own Cancel.
            Wizard.Cancel();
        }
    }
}

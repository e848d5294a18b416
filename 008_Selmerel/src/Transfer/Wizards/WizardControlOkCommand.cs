/*
 * Wizard command that confirms the wizard it belongs to through Wizard.Confirm, shown with an OK
 * icon and text.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public class WizardControlOkCommand : WizardCommandBase
    {
        private readonly int _PageIndex;

        public WizardControlOkCommand()
        {
            Name = "WizardControlOkCommand";

            Descriptor = new Localization.LocalizableCommand
            {
                MenuItemText = "Ok",
                TooltipText = "Ok"
            };

            MenuImage = ToolbarImage = IconManager.GetImage(Images.OK16);
        }

        /// <summary>
        /// Disabled while the wizard reports it is loading, so confirmation cannot happen in the
        /// middle of a load.
        /// </summary>
        public override bool Enabled => !Wizard.IsLoading;

        protected override void Perform()
        {
            Wizard.Confirm();
        }
    }
}

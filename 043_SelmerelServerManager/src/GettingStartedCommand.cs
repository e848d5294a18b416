/*
 * A toolbar button that brings up the dockable Getting Started browser window through IdeManager.
 * A private nested command supplies its category, name, image, descriptor and action.
 */
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.ServerManager
{
    public class GettingStartedCommand : ToolBarButtonCommand
    {
        private readonly GettingStartedActivationCommand _gettingStartedCommand;

        public GettingStartedCommand(string category, string name)
            : base(category, name, new GettingStartedActivationCommand())
        {
            // A second instance is created and stored, and it replaces the one passed to the base
            // constructor as the button's Command.
            _gettingStartedCommand = new GettingStartedActivationCommand();

            Command = _gettingStartedCommand;
        }

        private class GettingStartedActivationCommand : CommandBaseWPF
        {
            public GettingStartedActivationCommand()
            {
                Category = "GettingStarted";
                Name = "GettingStarted";
                ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GettingStarted);
                Descriptor = Localizable.Commands.GettingStarted;
            }

            /// <summary>
            /// The command is always enabled.
            /// </summary>
            public override bool Enabled => true;

            protected override void Perform()
            {
                try
                {
                    // A failure to activate the window is reported in a message box rather than
                    // thrown.
                    IdeManager.Instance.ActivateDockableWindow("GettingStartedBrowser", true);
                }
                catch (System.Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                }
            }
        }
    }
}

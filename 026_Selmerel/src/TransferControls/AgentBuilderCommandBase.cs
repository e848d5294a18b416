/*
 * Defines the command that opens the agent creation wizard, on top of a base class that puts all
 * agent builder commands into one shared category. The command's constructor sets its name,
 * localized descriptor, one icon for both menu and toolbar, and the Ctrl+Q shortcut. Perform then
 * shows the wizard as a modal dialog.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    public abstract class AgentBuilderCommandBase : FlowCommandBase
    {
        public AgentBuilderCommandBase()
        {
            Category = "AgentBuilder";
        }
    }

    public class AgentBuilderCommandNew : AgentBuilderCommandBase
    {
        public AgentBuilderCommandNew()
        {
            Name = "NewAgentBuilder";
            Descriptor = Localization.Localizable.Commands.AgentBuilderCommandNew;
            var image = IconManager.GetImage(Localization.Localizable.Images.NewQuery16);
            ImageSource menuImage = image;
            ToolbarImage = image;
            MenuImage = menuImage;

            ShortcutKeys.Add(AKeys.Control | AKeys.Q);
        }

        /// <summary>
        /// Returns if Command is Enabled or Not
        /// </summary>
        public override bool Enabled
        {
            // Always enabled, so the wizard can be opened no matter which document is selected.
            get { return true; }
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            var agentCreationWizard = new Selmerel.TransferFlowUI.AI.AgentCreation.AgentCreationWizard();
            agentCreationWizard.ShowDialog();
        }
    }
}

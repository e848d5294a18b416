using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Shows a message naming the action set in ActionName; a null name is passed to the message
	/// format unchanged.
	/// </summary>
	public class FlowCommandGotoAction : DataflowCommandBase
    {
        public string ActionName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandGotoAction"/> class.
        /// </summary>
        public FlowCommandGotoAction()
        {
            // The command name is shared with another command and is left as it stands.
            Name = "ChangeCurrentServer";
            Descriptor = Localizable.Commands.FlowCommandGotoAction;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.GoToActionP0.Text, ActionName);
        }
    }
}

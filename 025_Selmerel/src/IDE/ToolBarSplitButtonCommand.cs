/*
 * A WPF split toolbar button that runs its command when clicked. Constructors that take a command
 * label the button with its menu text, set Command, which applies a 20 by 20 toolbar image and the
 * tooltip, and hook Click. The category-and-name constructor does neither, so its clicks run
 * nothing here. SetEnabled and SetChecked override the base to follow IsAllowed and the command's
 * checked state.
 */
using System.Diagnostics;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ToolBarSplitButtonCommand : WPFBarSplitButtonCommand, IToolBarButton
    {
        private ICommand _Command;
        public ToolBarSplitButtonCommand(string category, string name, ICommand command)
               : base(category, name, command.MenuItemText)
        {
           
            Command = command;
            Click+= ToolBarSplitButtonCommand_Click;
        }

        public ToolBarSplitButtonCommand(ICommand command)
               : base(command.Category, command.Name, command.MenuItemText)
        {

            Command = command;
            Click += ToolBarSplitButtonCommand_Click;
        }

        public ToolBarSplitButtonCommand(string category, string name)
                : base(category, name, name)
        {
        }

        public void Clean()
        {
            // Removes the handler so the button stops running its command on click.
            Click-= ToolBarSplitButtonCommand_Click;
        }

        private async void ToolBarSplitButtonCommand_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            // The event's command must be a ToolBarSplitButtonCommand or the cast throws. That
            // button's own attached command is the one run, so a null or disallowed command is
            // ignored.
            var command = ((ToolBarSplitButtonCommand)e.Command).Command;
            if (command is not null)
            {
                if (command.IsAllowed)
                {
                    if (command.IsAsync)
                    {
                        await command.RunCommandAsync();
                    }
                    else
                    {
                        command.RunCommand();
                    }
                }
            }
        }

        private void SetButtonProperties(ICommand command)
        {
            // There is no fallback to the menu image here, unlike the popup buttons.
            Image = IconManager.ResizeImage((ImageSource)command.ToolbarImage, 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }

        public override void SetEnabled()
        {
            if (Command is not null)
            {
                Enabled = Command.IsAllowed;
            }
            else
            {
                Enabled = false;
            }
        }

        public override void SetChecked()
        {
            // A command that is not checkable leaves Checked unchanged.
            if (Command is { IsCheckable: true })
            {
                Checked = Command.Checked;
            }
        }

        public override ICommand Command
        {
            get { return _Command; }
            set
            {
                // Null is stored without touching the image or tooltip.
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }
    }
}

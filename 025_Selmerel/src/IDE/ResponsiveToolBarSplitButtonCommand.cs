/*
 * A split toolbar button built on the UI split-button wrapper that runs an attached command when
 * clicked. The constructors that take a command use its menu text as the label and set Command,
 * which applies a 20 by 20 toolbar image and the tooltip. The category-and-name constructor leaves
 * the command null and attaches no click handler. Enabled follows IsAllowed, Checked follows a
 * checkable command, and Clean detaches the handler.
 */
using System.Diagnostics;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WrapperContainers.Commands;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ResponsiveToolBarSplitButtonCommand : UiBarSplitButtonCommand, IToolBarButton
    {
        private ICommand _Command;
        public ResponsiveToolBarSplitButtonCommand(string category, string name, ICommand command)
                : base(category, name, command.MenuItemText, -1)
        {
            Command = command;
            Click += ToolBarSplitButtonCommand_Click;
        }

        public ResponsiveToolBarSplitButtonCommand(ICommand command)
                : base(command.Category, command.Name, command.MenuItemText, -1)
        {
            Command = command;
            Click += ToolBarSplitButtonCommand_Click;
        }

        public ResponsiveToolBarSplitButtonCommand(string category, string name)
                : base(category, name, name, -1)
        { }

        public void Clean()
        {
            Click-= ToolBarSplitButtonCommand_Click;
        }
       
        /// <summary>
        /// The event's command is cast to this class to obtain the attached command.
        /// </summary>
        private async void ToolBarSplitButtonCommand_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            // The cast throws InvalidCastException if the event's command is some other type. A
            // null attached command does nothing.
            var command = ((ResponsiveToolBarSplitButtonCommand)e.Command).Command;

            if (command is not null)
            {
                // A command that is not allowed at click time is skipped silently, even if the
                // button is still shown enabled.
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
            // Only ToolbarImage is used, with no fallback to the menu image. A value that is not
            // an ImageSource throws on the cast.
            Image = IconManager.ResizeImage((ImageSource)command.ToolbarImage, 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }

        public void SetEnabled()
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

        public void SetChecked()
        {
            // A non-checkable or missing command leaves Checked as it was.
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
                // Assigning null clears the command but keeps the image and tooltip from the
                // previous one.
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }
    }
}

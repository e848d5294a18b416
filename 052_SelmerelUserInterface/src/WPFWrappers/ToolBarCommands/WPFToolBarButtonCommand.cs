/*
 * A toolbar button that runs an ICommand when clicked and refreshes its enabled and checked state
 * from that command. Constructors that take a command give its MenuItemText to the base as both
 * text and menu text, and subscribe the click handler. Buttons with singlecheckable set behave
 * like a radio group through the static previous field. Clicking one unchecks whichever
 * single-checkable button was clicked last, across all instances.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WPFWrappers.Commands;


namespace Selmerel.UserInterface.WPFWrappers.ToolBarCommands
{
    public class WPFToolBarButtonCommand : WPFBarButtonCommand
    {
        /// <summary>
        /// Holds the last single-checkable button clicked and is shared by every instance.
        /// </summary>
        public static WPFToolBarButtonCommand previous;
        public bool singlecheckable = false;

        public WPFToolBarButtonCommand()
        {
        }

        public WPFToolBarButtonCommand(string category, string name, ICommand command) : base(category,
            name, command.MenuItemText)
        {
            Click += ToolBarButtonCommand_Click;
            Command = command;
        }

        public WPFToolBarButtonCommand(ICommand command) : base(command.Category, command.Name, command.MenuItemText)
        {
            Click += ToolBarButtonCommand_Click;
            Command = command;
        }

        public WPFToolBarButtonCommand(string category, string name) : base(category, name, name)
        {
            Click += ToolBarButtonCommand_Click;
        }

        public string ToolTipText
        {
            // The command's TooltipText wins whenever Command is set. A value assigned through the
            // setter is seen only when there is no command.
            get => Command == null ? base.ToolTipText : Command.TooltipText;
            set => base.ToolTipText = value;
        }

        /// <summary>
        /// Skips a null command and any command whose IsAllowed is false. Asynchronous commands are
        /// awaited, so their exceptions surface in the awaiting click handler.
        /// </summary>
        protected virtual async Task RunCommandAsync(ICommand command)
        {
            if (command != null && command.IsAllowed)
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

        private async void ToolBarButtonCommand_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            // A single-checkable click unchecks the previous button, if any, and checks this one.
            if (this.singlecheckable)
            {
                if (previous != null)
                {
                    previous.Checked = false;
                }
                this.Checked = true;

                previous = this;
            }
            // The command that runs comes from the event's Command cast to IToolBarButton, not
            // from this button's own Command.
            if (((IToolBarButton)e.Command).Command != null)
            {
                await RunCommandAsync(((IToolBarButton)e.Command).Command);
            }
        }

        public virtual void SetEnabled()
        {
            try
            {
                // No command means disabled. A COMException thrown while evaluating IsAllowed also
                // leaves the button disabled instead of propagating.
                Enabled = Command?.IsAllowed ?? false;
            }
            catch (COMException)
            {
                Enabled = false;
            }
        }

        public virtual void SetChecked()
        {
            // A non-checkable command leaves Checked untouched, including any state set by
            // single-checkable clicks.
            if (Command != null && Command.IsCheckable)
            {
                Checked = Command.Checked;
            }
        }
    }
}

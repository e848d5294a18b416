/*
 * The general toolbar button that binds a command to a bar button. Setting Command copies the
 * command's text, image, tooltip, checkability, check group and, for CommandBaseWPF commands,
 * keyboard shortcuts onto the button. A click can first make this the single checked button among
 * those flagged singlecheckable. It then passes the clicked button's command to the virtual
 * RunCommandAsync, which subclasses may replace.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Factory;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ToolBarButtonCommand : UiBarButtonCommand, IToolBarButton
    {
        /// <summary>
        /// Shared by every instance with singlecheckable set, so clicks leave at most one of them
        /// checked.
        /// </summary>
        public static ToolBarButtonCommand previous;
        private ICommand _Command;
        /// <summary>
        /// When true, a click checks this button and unchecks the previously clicked flagged
        /// button.
        /// </summary>
        public bool singlecheckable = false;
        public ToolBarButtonCommand(string category, string name, ICommand command)
                : base(category,name,command.MenuItemText, -1)
        {
            Click += ToolBarButtonCommand_Click;
            Command = command;
        }
        public ToolBarButtonCommand(ICommand command) : base(command)
        {
            Click += ToolBarButtonCommand_Click;
            Command = command;
        }
        /// <summary>
        /// Leaves Command null, so clicks update the check state but run nothing.
        /// </summary>
        public ToolBarButtonCommand(string category, string name) : base(category, name, name, -1)
        {
            Click += ToolBarButtonCommand_Click;
        }

        public override string ToolTipText
        {
            // Reads the tooltip live from the command when one is attached. A value set through
            // the setter therefore shows only while Command is null.
            get { return Command is not null ? Command.TooltipText : base.ToolTipText; }
            set => base.ToolTipText = value;
        }

        private void SetButtonProperties(ICommand command)
        {
            // A command with null or empty menu text throws CPException naming its type. By then
            // the setter has already stored the command in _Command.
            if (string.IsNullOrEmpty(command.MenuItemText))
            {
                throw new CPException(string.Format(Localizable.Messages.CommandTextIsNullForP0.Text, command.GetType().FullName));
            }
            // A null toolbar image keeps whatever Image the button already had.
            if (command.ToolbarImage is not null)
            {
                Image = (ImageSource)command.ToolbarImage;
            }

            Text = command.MenuItemText;
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
            Checkable = command.IsCheckable;

            if (!string.IsNullOrEmpty(command.CheckGroupName))
            {
                CheckGroupName = command.CheckGroupName;
            }

            if (command is CommandBaseWPF _cmd)
            {
                // Existing shortcuts are replaced only when the command defines some; an empty
                // list keeps them.
                if (_cmd.ShortcutKeys.Count > 0)
                {
                    KeyboardShortcuts.Clear();
                    foreach (var shortCutKeys in _cmd.ShortcutKeys)
                    {
                        KeyboardShortcuts.Add(BaseControlFactory.CreateKeyboardShortcut(null, AKeys.None, shortCutKeys).Wrapper);
                    }
                }
            }
        }

        /// <summary>
        /// Runs nothing for a null or disallowed command. Otherwise it awaits RunCommandAsync for
        /// async commands or calls RunCommand directly.
        /// </summary>
        protected virtual async Task RunCommandAsync(ICommand command)
        {
            if (command != null)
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

        private async void ToolBarButtonCommand_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            // On the first click previous is null, so nothing is unchecked, but the button is
            // still checked and recorded as previous.
            if (singlecheckable == true)
            {
                if (previous != null)
                {
                    previous.Checked = false;
                }
                Checked = true;
                previous = this;
            }
            // Uses the command of the button carried by the event, which must implement
            // IToolBarButton or the cast throws.
            if (((IToolBarButton)e.Command).Command != null)
            {
                await RunCommandAsync(((IToolBarButton)e.Command).Command);
            }
        }

        public virtual void SetEnabled()
        {
            try
            {
                // Reading IsAllowed may throw COMException, which disables the button instead of
                // propagating.
                Enabled = Command is { IsAllowed: true };
            }
            catch (COMException)
            {
                Enabled = false;
            }
        }

        public virtual void SetChecked()
        {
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
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }
    }
}

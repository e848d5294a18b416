/*
 * Menu item that wraps a command. Its label comes from the command's menu text, and a click runs
 * the command only when one is set and it reports itself allowed, awaiting it when it is
 * asynchronous.
 */
using QuaneniaSoftware.WinUICore;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.IDE
{
    public class ContextMenuItem : OwnerDrawMenuItem, IToolbarButtonBase
    {
        public ContextMenuItem(ICommand command) : base(command.MenuItemText)
        {
            this.Command = command;
            this.Click += ToolStripMenuItemCustom_Click;
        }
        public ICommand Command { get; }

        /// <summary>
        /// Detaches the click handler added in the constructor, so a click on this item no longer
        /// runs the command.
        /// </summary>
        public void Clean()
        {
            this.Click -= ToolStripMenuItemCustom_Click;
        }

        private async void ToolStripMenuItemCustom_Click(object sender, System.EventArgs e)
        {
            if (Command == null || !Command.IsAllowed)
            {
                return;
            }

            if (Command.IsAsync)
            {
                await Command.RunCommandAsync();
            }
            else
            {
                Command.RunCommand();
            }
        }
    }
}

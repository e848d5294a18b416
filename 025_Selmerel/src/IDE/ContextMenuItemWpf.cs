/*
 * Wraps a command as a WPF context-menu item whose header is the command's menu text. Each click
 * runs the command only while it reports IsAllowed, and awaits it when the command is async.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.IDE
{
    public class ContextMenuItemWpf : MenuItem, IToolbarButtonBase
    {
        public ContextMenuItemWpf(ICommand command)
        {
            Command = command;
            Click += ToolStripMenuItemCustom_Click;
            Header = command.MenuItemText;
        }

        public ICommand Command { get; }

        public void Clean()
        {
            // After Clean, clicks no longer run the command.
            Click-= ToolStripMenuItemCustom_Click;
        }


        private async void ToolStripMenuItemCustom_Click(object sender, System.EventArgs e)
        {
            if (Command is not { IsAllowed: true })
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

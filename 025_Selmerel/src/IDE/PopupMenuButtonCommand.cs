/*
 * A toolbar button that runs its command's popup action instead of its normal one. It is enabled
 * from IsPopupAllowed and disabled when there is no command. When run, it calls the async or the
 * synchronous popup method depending on IsAsync.
 */
using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WPFWrappers.Commands;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    public class PopupMenuButtonCommand : ToolBarButtonCommand
    {
        public PopupMenuButtonCommand(ICommand command)
            : base(command.Category, command.Name)
        {
            Command = command;
        }

        public override void SetEnabled()
        {
            if (Command != null)
            {
                Enabled = Command.IsPopupAllowed;
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Overrides the base run path, so clicks handled by ToolBarButtonCommand reach this popup
        /// variant. A null command, or one without popup permission, does nothing.
        /// </summary>
        protected override async Task RunCommandAsync(ICommand command)
        {
            if (command != null)
            {
                if (command.IsPopupAllowed)
                {
                    if (command.IsAsync)
                    {
                        await command.RunPopupCommandAsync();
                    }
                    else
                    {
                        Command.RunPopupCommand();
                    }
                }
            }
        }
    }
}
